/*
 * Drives a settings screen. Start finds the "Chooses" object, gives every listed button the same
 * click handler, and sets the sound-effect and music sprites from Facade's flags. It also shows
 * the current language name. On a click, ShowInfomations matches the event system's selected
 * object by name against the button list and acts on the matching list index: it opens popups or
 * the language panel, toggles music or sound, or opens an external page. Reordering the buttons
 * list therefore changes what each button does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingManager : MonoBehaviour
{
    public GameObject SoundControl;
    public GameObject BGMControl;
    GameObject chooses;

    public Text NowLanguage;
    public GameObject LanguagesPanel;

    public List<GameObject> buttons = new List<GameObject>();

    void Start()
    {
        // isOn is true, so each else-if branch runs exactly when its flag is on. One of the two
        // sprite sets is always applied.
        bool isOn = true;
        // GameObject.Find searches active scene objects by name, so "Chooses" must be active when
        // Start runs. Several menu actions hide it later.
        chooses = GameObject.Find("Chooses");
        foreach (var button in buttons)
        {
            button.GetComponent<Button>().onClick.AddListener(ShowInfomations);
        }
        if (!Facade.Instance.SoundEffect)
        {
            // In each control, child 2 holds the icon and child 1 holds the on/off indicator. The
            // same sprite pairs are used for both the sound control and the music control.
            SoundControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se02@2x");
            SoundControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_off");
        }
        else
            if (Facade.Instance.SoundEffect == isOn)
        {
            SoundControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se");
            SoundControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_ON");
        }
        if (!Facade.Instance.BGM)
        {
            BGMControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se02@2x");
            BGMControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_off");
        }
        else if (Facade.Instance.BGM == isOn)
        {
            BGMControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se");
            BGMControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_ON");
        }

        // The current language's name is used both as the localization key and as the text to look
        // up.
        NowLanguage.GetComponent<LocalizationText>().key = SimpleLocalization.Instance.Language.ToString();
        NowLanguage.text = SimpleLocalization.Instance.GetText(SimpleLocalization.Instance.Language.ToString());

    }

    /// <summary>
    /// Popups are children of the first child, offset by one, so i = 0 opens child 1 and i = 9
    /// opens child 10. The clicked button's label text is copied into the Text three levels below
    /// the popup.
    /// </summary>
    void ShowPoPWindow(int i)
    {
        gameObject.transform.GetChild(0).GetChild(i + 1).gameObject.SetActive(true);
        gameObject.transform.GetChild(0).GetChild(i + 1).gameObject.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Text>().text;

    }

    /// <summary>
    /// This relies on currentSelectedGameObject being the button just clicked. Every list entry
    /// whose name matches runs its case.
    /// </summary>
    void ShowInfomations()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (EventSystem.current.currentSelectedGameObject.name == buttons[i].name)
            {
                // The index is the button's position in the buttons list, not anything read from
                // the button itself.
                switch (i)

                {
                    // Cases 0, 1 and 5 hide "Chooses" while their window is open.
                    case 0:
                        ShowPoPWindow(0);
                        chooses.SetActive(false);
                        break;
                    case 1:
                        ShowPoPWindow(1);
                        gameObject.transform.GetChild(0).GetChild(i + 1).gameObject.SetActive(true);
                        gameObject.transform.GetChild(0).GetChild(i + 1).gameObject.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Text>().text;
                        chooses.SetActive(false);
                        break;
                    case 2:
                        // Cases 2 and 7 do nothing.
                        break;
                    case 3:
                        // The sprites show the state the music is switching to, and the music is
                        // started or stopped to match. Only then is the stored flag flipped.
                        if (!Facade.Instance.BGM)
                        {
                            BGMControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se");
                            BGMControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_ON");
                            Facade.Instance.PlayMenuSceneBGM(null, 0, -1, true);
                        }
                        else
                        {
                            BGMControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se02@2x");
                            BGMControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_off");
                            Facade.Instance.StopMenuSceneBGM();
                        }
                        Facade.Instance.BGM = !Facade.Instance.BGM;
                        break;
                    case 4:
                        // Works like the music toggle, but only the sprites and the flag change;
                        // no sound is started or stopped.
                        if (!Facade.Instance.SoundEffect)
                        {
                            SoundControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se");
                            SoundControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_ON");
                        }
                        else
                        {
                            SoundControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se02@2x");
                            SoundControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_off");

                        }
                        Facade.Instance.SoundEffect = !Facade.Instance.SoundEffect;
                        break;
                    case 5:

                        // Opens the language panel and fills its tip text with the localized
                        // "Language" string.
                        transform.Find("Bg/Language").gameObject.SetActive(true);
                        transform.Find("Bg/Language/View/Bg/Image/Tips").GetComponent<Text>().text = SimpleLocalization.Instance.GetText("Language");

                        chooses.SetActive(false);

                        break;
                    case 6:
                        // Opens an external page in the system browser.
                        Application.OpenURL("https://www.facebook.com/example-rhythm-game");
                        break;
                    case 7:
                        break;
                    case 8:
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.rhythmgame");
                        break;
                    case 9:
                        ShowPoPWindow(9);
                        break;
                    default:
                        break;
                }

            }

        }

    }
}
