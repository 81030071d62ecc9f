/*
 * Runs an information sub-panel. On start it hides the first sibling of its parent and keeps it in
 * parents, and it wires a close button that shows that sibling again. For the object named
 * Language it also binds each listed entry's button to a language change through Facade. CloseThis
 * swaps the two panels back. The two public methods open external pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InformationManager : MonoBehaviour
{
	private string Tips;

	public Transform parents;

	private Transform AllChooses;

	public Text NowLanguage;

	private List<GameObject> buttons = new List<GameObject>();

	private List<GameObject> toggles = new List<GameObject>();

	private void Start()
	{
		// Whatever parents held before is replaced by the parent's first child.
		parents = base.transform.parent.GetChild(0);
		base.transform.parent.GetChild(0).gameObject.SetActive(value: false);
		if (base.transform.childCount > 0)
		{
			// Runs only when this object has children; the lookup searches the scene by path.
			GameObject.Find("Close/Close").GetComponent<Button>().onClick.AddListener(CloseThis);
		}
		if (this.gameObject.name == "Language")
		{
			LanguagesManagers();
		}
	}

	private void LanguagesManagers()
	{
		AllChooses = base.transform.Find("View");
		// The bound is childCount - 1, so the last child under View gets no handler.
		for (int i = 0; i < AllChooses.childCount - 1; i++)
		{
			GameObject toggle = AllChooses.GetChild(i).gameObject;
			// Each entry's Text must hold an exact SystemLanguage name such as English, or
			// Enum.Parse throws. toggle and language are locals of each loop pass, so each closure
			// keeps its own entry.
			SystemLanguage language = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), toggle.transform.Find("Text").GetComponent<Text>().text);
			toggles.Add(toggle);
			toggle.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate
			{
				Facade.Instance.ChangeLanguage(language, toggle);
			});
		}
	}

	public void ToPolicy()
	{
		Application.OpenURL("https://storage.example/TOS.html");
	}

	public void ToTerm()
	{
		Application.OpenURL("https://storage.example/privacy.html");
	}

	private void ChanggeLanguages(bool isOn)
	{
		SystemLanguage language = SimpleLocalization.Instance.Language;
		for (int i = 0; i < toggles.Count; i++)
		{
			if (toggles[i].transform.Find("Text").GetComponent<Text>().text == language.ToString())
			{
				toggles[i].transform.Find("Button/Button").GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_select");
			}
			if (EventSystem.current.currentSelectedGameObject.transform.parent.name == toggles[i].name)
			{
				EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_select");
			}
			else
			{
				toggles[i].transform.Find("Button/Button").GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_normal");
			}
		}
	}

	public void CloseThis()
	{
		parents.gameObject.SetActive(value: true);
		base.gameObject.SetActive(value: false);
	}

	private void close()
	{
		if (EventSystem.current.currentSelectedGameObject.name == "Button")
		{
			NowLanguage.text = EventSystem.current.currentSelectedGameObject.transform.parent.Find("Text").GetComponent<Text>().text;
			parents.gameObject.SetActive(value: true);
			base.gameObject.SetActive(value: false);
		}
	}

	private void Update()
	{
	}
}
