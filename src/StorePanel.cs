/*
 * Builds the skin store UI from skin config and player data. InitShowSkinButton lays out one
 * button per skin under skinParentNode, registers it with the facade and sets its owned, equipped,
 * price or free state. InitSkinItem builds rows from three prefabs by buy type and wires diamond
 * purchases through the facade. UnlockSkinUI finds a row by skin name and removes its lock and buy
 * button, and UpdateReviveConisText shows the revive count out of 40.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorePanel : MonoBehaviour
{
    public Transform skinParentNode;
    public Button ToBuyItemPanel;
    public Text ReviveNum;

    private void Start()
    {
        // The button opens the energy purchase panel.
        ToBuyItemPanel.onClick.AddListener(Facade.Instance.ShowBuyEnergyPanel);
    }
    /// <summary>
    /// 展示主菜单上的皮肤选项
    /// </summary>
    /// <param name="playerData"></param>
    /// <param name="skinConfig"></param>
    public void InitShowSkinButton(PlayerData playerData, SkinConfig.Data[] skinConfig)
    {
        // Resources.Load returns the prefab asset itself, so the edits below to its name text,
        // position and stage image change the asset before each Instantiate copies it.
        GameObject SkinButton = Resources.Load<GameObject>("pfb_SkinButton");
        for (int i = 0; i < skinConfig.Length; i++)
        {
            SkinButton.transform.Find("Name").GetComponent<LocalizationText>().key = skinConfig[i].name;
            SkinButton.transform.Find("Name").GetComponent<Text>().text = SimpleLocalization.Instance.GetText(skinConfig[i].name);
            (SkinButton.transform as RectTransform).anchoredPosition3D = new Vector3(24, 270 * ((skinConfig.Length + 1) - i), 0);
            SkinConfig.Data skin = skinConfig[i];
            skin.transform = Instantiate(SkinButton, skinParentNode).transform;
            GameObject Diamondhub = skin.transform.Find("NoHaving/Diamond").gameObject;
            GameObject Free = skin.transform.Find("Free").gameObject;
            GameObject Money = skin.transform.Find("NoHaving/Money").gameObject;
            
            Image EquipiImage = skin.transform.Find("Having/Equipped").GetComponent<Image>();            
            Text EquipText = skin.transform.Find("Having/Equipped").transform.GetChild(0).GetComponent<Text>();

            // The new button is looked up as child i + 4, so skinParentNode must hold four other
            // children ahead of the buttons; it is renamed Skin plus its index for the Find
            // further down.
            skinParentNode.GetChild(i + 4).gameObject.name = "Skin" + i;
            Facade.Instance.Skins.Add(skinParentNode.GetChild(i + 4).gameObject);

            // The facade's icon for this index is instantiated under the button's mask layer.
            GameObject icon = Facade.Instance.Skin(i);

            Instantiate(icon, skinParentNode.GetChild(i + 4).Find("bg/Mask Layer"));

            if (i == 0)
            {
                SkinButton.transform.Find("bg/StageImage/Image").gameObject.SetActive(true);
            }
            // A value of 1 from GetSkin marks the skin as owned.
            if (playerData.GetSkin(skinConfig[i].name) == 1)
            {
                Debug.Log(i);
                skin.transform.Find("NoHaving").gameObject.SetActive(false);
                skin.transform.Find("Having").gameObject.SetActive(true);
                skin.transform.Find("Free").gameObject.SetActive(false);
                
                // The equipped skin shows Equipped with light text; other owned skins show Equip
                // with dark text.
                if (Facade.Instance.GetSeleSkin() == skinConfig[i].name)
                {
                    skinParentNode.transform.Find("Skin" + i).transform.Find("Having").gameObject.SetActive(true);
                    EquipiImage.sprite = Facade.Instance.GetSprite("Rectangle 8");
                    
                    EquipText.GetComponent<LocalizationText>().key = "Equipped";
                    EquipText.text = SimpleLocalization.Instance.GetText("Equipped");
                    EquipText.color = new Color(236 / 255f, 231 / 255f, 238 / 255f, 1);
                }
                else
                {
                    EquipiImage.sprite = Facade.Instance.GetSprite("icon_btn_bg");
                    
                    EquipText.GetComponent<LocalizationText>().key = "Equip";
                    EquipText.text = SimpleLocalization.Instance.GetText("Equip");
                    EquipText.color = new Color(19 / 255f, 16 / 255f, 78 / 255f, 1);
                }
            }
            else
            {
                skin.transform.Find("Having").gameObject.SetActive(false);
                skin.transform.Find("NoHaving").gameObject.SetActive(true);
                // Unowned skins show the NoHaving group, and the buy type picks what is inside it.
                int skinPrice = skinConfig[i].value;

                EquipText.GetComponent<LocalizationText>().key = "Equip";
                EquipText.text = SimpleLocalization.Instance.GetText("Equip");

                switch (skinConfig[i].buyType)
                {
                    // The diamond price is shown, and the listener on the hidden Free button opens
                    // a reward ad for this skin.
                    case SkinConfig.SkinBuyType.Diamond:
                        {
                            Diamondhub.SetActive(true);
                            Free.SetActive(false);
                            Money.SetActive(false);
                            Diamondhub.transform.Find("Diamond/Image/Num").GetComponent<Text>().text = skinPrice.ToString();
                            skin.transform.Find("Free").GetComponent<Button>().onClick.AddListener(() =>
                            {
                                AdsEvent.ShowReward_SkinPanel_FreeSkin(skin.name, PushEventButton.AdButton.AD202_505_, skin.id.ToString());
                            });
                        }
                        break;
                    // Only the Free group is shown, and clicking it opens a reward ad with the
                    // skin's name and id.
                    case SkinConfig.SkinBuyType.Free:
                        {
                            skin.transform.Find("NoHaving").gameObject.SetActive(false);
                            skin.transform.Find("Having").gameObject.SetActive(false);
                            skin.transform.Find("Free").gameObject.SetActive(true);
                            skin.transform.Find("Free").GetComponent<Button>().onClick.AddListener(() =>
                            {                                
                                AdsEvent.ShowReward_SkinPanel_FreeSkin(skin.name, PushEventButton.AdButton.AD202_505_, skin.id.ToString());
                            });
                        }
                        break;
                    // Money skins keep the NoHaving group with no further changes.
                    case SkinConfig.SkinBuyType.Money:
                        break;
                }
            }
        }
        (skinParentNode as RectTransform).sizeDelta = new Vector2(1080, (270 * (skinConfig.Length + 3.5f)) + 183);
    }
    /// <summary>
    /// 初始化商店界面并根据数据判断玩家是否拥有皮肤
    /// </summary>
    /// <param name="dataList"></param>
    /// <param name="playerData"></param>
    public void InitSkinItem(SkinConfig.Data[] dataList, PlayerData playerData)
    {
        // One prefab per buy type, chosen for each row below.
        GameObject ItemWithDiamondPfb = Facade.Instance.ResourcesLoad<GameObject>("pfb_StroeSkinItemWithDiamond");
        GameObject ItemWithFreePfb = Facade.Instance.ResourcesLoad<GameObject>("pfb_StroeSkinFreeItem");
        GameObject ItemWithMoneyPfb = Facade.Instance.ResourcesLoad<GameObject>("pfb_StroeSkinItemWithMoney");

        foreach (SkinConfig.Data skinData in dataList)
        {
            Transform item = null;
            switch (skinData.buyType)
            {
                case SkinConfig.SkinBuyType.Diamond:
                    item = Instantiate(ItemWithDiamondPfb, skinParentNode).transform;
                    item.name = skinData.name;//记录名字便于解锁时查询

                    // The lock and buy button remain only when the player lacks the skin and its
                    // price is non-zero; otherwise UnlockSkinUI finds this row by the name just
                    // set and removes them.
                    if (playerData.GetSkin(skinData.name) == 0 && skinData.value != 0)
                    {
                        item.Find("BuyButton/Price").GetComponent<Text>().text = "X " + skinData.value;
                        // price and skinName are locals declared inside the loop, so each listener
                        // keeps its own row's values.
                        int price = skinData.value;
                        string skinName = item.name;
                        item.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            // With enough diamonds the click logs an event, deducts the price and
                            // unlocks the skin; otherwise the diamond purchase panel opens.
                            if (Facade.Instance.CheckBuyWithDiamond(price))
                            {
                                PushEventButton.PushEvent("202_" + item.name, "410", string.Empty, "UnlockSkin");
                                Facade.Instance.DiamondUP(-price);
                                Facade.Instance.UnlockSkin(skinName);
                                
                            }
                            else
                            {
                                Facade.Instance.ShowBuyDiamondPanel();
                            }
                        });
                    }
                    else
                    {
                        UnlockSkinUI(skinData.name);
                    }
                    break;
                case SkinConfig.SkinBuyType.Free:
                    item = Instantiate(ItemWithFreePfb, skinParentNode).transform;
                    // Free rows lose their lock when owned or priced at zero.
                    if (playerData.GetSkin(skinData.name) != 0 || skinData.value == 0)
                    {
                        Destroy(item.Find("LockedIcon").gameObject);
                        Destroy(item.Find("BuyButton").gameObject);
                    }
                    break;
                case SkinConfig.SkinBuyType.Money:
                    
                    break;
            }
            // Every built row then gets its icon sprite and name text.
            item.Find("Icon").GetComponent<Image>().sprite = skinData.sprite;
            item.Find("Name").GetComponent<Text>().text = skinData.name;
        }
    }
    /// <summary>
    /// 商店提示接口。更新复活币数值
    /// </summary>
    /// <param name="value"></param>
    public void UpdateReviveConisText(int value)
    {
        // Shows e.g. 12/40 for a value of 12.
        this.ReviveNum.text = value + "/40";
    }

    
    /// <summary>
    ///  更新解锁皮肤的UI
    /// </summary>
    /// <param name="skinname"></param>
    public void UnlockSkinUI(string skinname)
    {
        //查找商店面板下对应的物体
        Transform item = skinParentNode.Find(skinname);
        Destroy(item.Find("LockedIcon").gameObject);
        Destroy(item.Find("BuyButton").gameObject);
    }

}
