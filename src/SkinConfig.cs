/*
 * Asset listing the available skins; each entry's id is set to its array index whenever the asset
 * is enabled.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="SkinConfig")]
public class SkinConfig : ScriptableObject
{
  
    public Data[] dataList;

    private void OnEnable()
    {
        for (int i = 0; i < dataList.Length; i++)
        {
            // Overwrites any id set in the Inspector, so reordering the list changes the ids.
            dataList[i].id = i;
        }
    }

    /// <summary>
    /// Linear search returning the first exact, case-sensitive name match, or null if none matches.
    /// </summary>
    public Data GetSkinDataByName(string skinname)
    {
        foreach (var item in dataList)
        {
            if (item.name == skinname)
            {
                return item;
            }
        }
        return null;
    }

    public enum SkinBuyType
    {
        Diamond,
        Free,
        Money//内购
    }

    [System.Serializable]
    public class Data
    {
        public string name;
        public Sprite sprite;
        public int value;
        public SkinBuyType buyType;
        public GameObject pfb;
        public int id;
        public Transform transform;
    }

}
