/*
 * Shows a reward popup for a granted item. Awake finds child objects by name and wires the button
 * to close the panel. Show fills the large image, title, small icon and count according to the
 * item type, and Update recolours the button label every frame from Facade.BGColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class CongratulationPanel : MonoBehaviour
{
    private Image image;
    private Text congratulationText;
    private Button button;
    private Image icon;
    private Text GetNum;
    [SerializeField]
    ItemGetData data;
    void Awake()
    {
        // These child names must match the hierarchy exactly; if Find returns null, the
        // GetComponent call throws.
        image = transform.Find("GetIconBig").GetComponent<Image>();
        congratulationText = transform.Find("CongratulationText").GetComponent<Text>();
        icon = transform.Find("GetIconSmall").GetComponent<Image>();
        GetNum = transform.Find("GetNum").GetComponent<Text>();
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(close);

    }

    bool canShowDoubleReward = true;
    
    public void Show(ItemGetData data, bool canShowDoubleReward)
    {
        this.canShowDoubleReward = canShowDoubleReward;
        gameObject.SetActive(true);
        this.data = data;
        // For a type outside the three cases, the panel still turns on but keeps whatever images
        // and text it last showed.
        switch (data.type)
        {
            case ItemType.Diamond:
                image.sprite = Facade.Instance.GetSprite("Group 6");
                congratulationText.text = "DIAMOND";
                icon.sprite = Facade.Instance.GetSprite("Icon_Diamond");
                GetNum.text = data.value.ToString();
                break;
            case ItemType.Energy:
                image.sprite = Facade.Instance.GetSprite("Group 3(2)");
                congratulationText.text = "ENERGY";
                icon.sprite = Facade.Instance.GetSprite("icon_topbar_hearts");
                GetNum.text = data.value.ToString();
                break;
            case ItemType.Revive:
                image.sprite = Facade.Instance.GetSprite("Group 3(1)");
                congratulationText.text = "REVIVE";
                icon.sprite = Facade.Instance.GetSprite("icon_topbar_hearts 1");
                GetNum.text = data.value.ToString();
                break;
            default:
                break;
        }
    }
    public void close()
    {
        gameObject.SetActive(false);
    }
    void Update()
    {
        // The lookup path is resolved again every frame, so the label follows BGColor whenever it
        // changes.
        transform.Find("Button/Button/Text").GetComponent<Text>().color = Facade.Instance.BGColor();
    }
}
