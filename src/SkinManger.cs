/*
 * Controls one skin entry in a store list. Start looks up the entry's id from the first child's
 * localization key. ChanggePlayer equips the clicked skin and resets every other entry in
 * Facade.Skins back to the "Equip" state. The two buy methods unlock an entry by showing its
 * "Having" group and hiding the clicked button's parent. Update shows or hides the entry's mask
 * layer based on scroll position and whether the store panel is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkinManger : MonoBehaviour
{
    /// <summary>
    /// Every instance sets this in Awake, so it points to whichever entry awoke last.
    /// </summary>
    public static SkinManger ins;
    private int id;
    private void Awake()
    {
        ins = this;
    }
    // Use this for initialization
    void Start()
    {

        id = Facade.Instance.SkinId(transform.GetChild(0).GetComponent<LocalizationText>().key);


    }


    /// <summary>
    /// Compares each skin in Facade.Skins by name with this object. The match updates the clicked
    /// button to show "Equipped" and disables its Toggle so it cannot be clicked again. Every other
    /// skin is reset to "Equip" with its Toggle enabled.
    /// </summary>
    public void ChanggePlayer(bool changged)
    {
        for (int i = 0; i < Facade.Instance.Skins.Count; i++)
        {

            if (this.gameObject.name == Facade.Instance.Skins[i].name)
            {
                changged = !EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>().isOn;
                Image btn = EventSystem.current.currentSelectedGameObject.GetComponent<Image>();
                Text btnText = EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Text>();
                btn.sprite = Facade.Instance.GetSprite("Rectangle 8");
                EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<LocalizationText>().key = "Equipped";
                btnText.text = SimpleLocalization.Instance.GetText("Equipped");
                btnText.color = new Color(0.9254902f, 0.9058824f, 0.9333333f, 1);

                // The selection is recorded using the Name child's localization key.
                Facade.Instance.SetSelectSkin(transform.Find("Name").GetComponent<LocalizationText>().key);
                EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>().enabled = false;

            }
            else if (this.gameObject.name != Facade.Instance.Skins[i].name)
            {
                Facade.Instance.Skins[i].transform.Find("Having/Equipped").GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_btn_bg");
                Facade.Instance.Skins[i].transform.Find("Having/Equipped").GetChild(0).GetComponent<LocalizationText>().key = "Equip";
                Facade.Instance.Skins[i].transform.Find("Having/Equipped").GetChild(0).GetComponent<Text>().text = SimpleLocalization.Instance.GetText("Equip");
                Facade.Instance.Skins[i].transform.Find("Having/Equipped").GetChild(0).GetComponent<Text>().color = new Color(0.07450981f, 0.0627451f, 0.3058824f, 1);
                Facade.Instance.Skins[i].transform.Find("Having/Equipped").GetComponent<Toggle>().enabled = true;

            }

        }
    }
    /// <summary>
    /// If the player can afford it, the price is taken off by passing its negative; for example,
    /// 300 becomes DiamondUP(-300). The clicked button's grandparent is the entry root. Otherwise
    /// the diamond shop opens.
    /// </summary>
    public void BuySkinByDiamond(int price)
    {
        if (Facade.Instance.CheckBuyWithDiamond(price))
        {
            Facade.Instance.DiamondUP(-price);

            Transform btn = EventSystem.current.currentSelectedGameObject.transform.parent.parent;
            EventSystem.current.currentSelectedGameObject.transform.parent.parent.Find("Having").gameObject.SetActive(true);

            btn.Find("Having/Equipped/Text").GetComponent<Text>().color = new Color(0.07450981f, 0.0627451f, 0.3058824f, 1);
            btn.Find("Having/Equipped").GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_btn_bg");
            EventSystem.current.currentSelectedGameObject.transform.parent.gameObject.SetActive(false);
            Facade.Instance.BuySkinSuccess(transform.Find("Name").GetComponent<LocalizationText>().key);

        }
        else
        {
            Facade.Instance.ShowBuyDiamondPanel();
        }

    }
    /// <summary>
    /// Unlocks without a price check. It reports the Name child's displayed text rather than its
    /// localization key, and sets the label to the literal "Equip" without a localization lookup.
    /// </summary>
    public void BuySkinByAD()
    {
        Transform btn = EventSystem.current.currentSelectedGameObject.transform.parent.parent;
        string tmp = btn.transform.Find("Name").GetComponent<Text>().text;
        Facade.Instance.BuySkinSuccess(tmp);
        EventSystem.current.currentSelectedGameObject.transform.parent.parent.Find("Having").gameObject.SetActive(true);

        btn.Find("Having/Equipped").GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_btn_bg");
        btn.Find("Having/Equipped/Text").GetComponent<Text>().text = "Equip";
        btn.Find("Having/Equipped/Text").GetComponent<Text>().color = new Color(0.07450981f, 0.0627451f, 0.3058824f, 1);
        EventSystem.current.currentSelectedGameObject.transform.parent.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

        // The mask is hidden once the parent's anchored y passes 920 + 270 × id, or while the
        // store panel is showing. For example, id 2 gives a threshold of 1460. The Find call runs
        // every frame.
        if ((transform.parent as RectTransform).anchoredPosition.y > 920f + 270 * id || Facade.Instance.IsShowStorePanel())
        {
            transform.Find("bg/Mask Layer").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("bg/Mask Layer").gameObject.SetActive(true);

        }
    }

}
