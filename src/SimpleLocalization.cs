/*
 * A lazily created singleton that loads per-language key/text tables from XML files and serves
 * translated strings and per-channel fonts. Setup fixes a versioned cache folder, then SetLanguage
 * either parses a cached file at once or copies the file from streaming assets in a coroutine and
 * calls itself again. Loaded tables stay in m_textDict keyed by language, so each language is
 * parsed at most once per run. AddListener listeners hear every completed switch, while the start
 * event fires only when a copy is needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Text;

public class SimpleLocalization : MonoBehaviour
{
    /// <summary>
    /// Read once by Setup when the instance is first created; later changes take effect only
    /// through SetLanguage.
    /// </summary>
    public static SystemLanguage setupLanguage = SystemLanguage.English;
    #region - Fields -
    [Serializable]
    public class FontInfo
    {
        public Font font;
        public SystemLanguage Language;
    }

    [Serializable]
    public class FontChannel
    {
        public List < FontInfo > fontInfoList;
    }

    /// <summary>
    /// Indexed by channel number; LocalizationText reads channels 0, 1 and 2, using the first font
    /// of each.
    /// </summary>
    public List<FontChannel> fontChannelList;

    static SimpleLocalization m_instance;
    bool m_isLoad;
    #endregion

    #region - Properties -
    /// <summary>
    /// The first access instantiates the "SimpleLocalization" prefab from Resources, keeps it
    /// across scene loads and runs Setup. It can return before any text is loaded when the file
    /// still has to be copied.
    /// </summary>
    public static SimpleLocalization Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = Instantiate<GameObject>(Resources.Load<GameObject>("SimpleLocalization")).GetComponent<SimpleLocalization>();
                DontDestroyOnLoad(m_instance.gameObject);

                m_instance.Setup();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// True after a cached file has been parsed; false while a copy from streaming assets is in
    /// progress.
    /// </summary>
    public bool IsLoad
    {
        get
        {
            return m_isLoad;
        }
    }


    public SystemLanguage Language
    {
        get
        {
            return m_language;
        }
    }
    #endregion
   
    #region - Language Update Event -
    event Action<SystemLanguage> m_languageListener;
    public void AddListener(Action<SystemLanguage> listener)
    {
        m_languageListener += listener;
    }

    /// <summary>
    /// Static and a no-op when no instance exists, so removing a listener never forces the instance
    /// to be created.
    /// </summary>
    public static void RemoveListener(Action<SystemLanguage> listener)
    {
        if (m_instance != null)
        {
            m_instance.m_languageListener -= listener;
        }
    }
    #endregion

    #region - Get Font -
    public Font GetFont(int channel)
    {
        return GetFont(m_language, channel);
    }

    /// <summary>
    /// A language that is not loaded is matched as the default language; a language with no font
    /// entry in the channel, or a channel out of range, returns null.
    /// </summary>
    public Font GetFont(SystemLanguage language, int channel)
    {
        // A language without a loaded table is looked up as k_defaultLanguage.
        SystemLanguage key = language;
        if (!m_textDict.ContainsKey(key))
        {
            key = k_defaultLanguage;
        }
        if (channel < fontChannelList.Count)
        {
            foreach (FontInfo fontInfo in fontChannelList[channel].fontInfoList)
            {
                if (fontInfo.Language == key)
                {
                    return fontInfo.font;
                }
            }
        }
        return null;
    }

    #endregion


    [ContextMenu("ResetLanguage")]
    public void ResetLanguage()
    {
        SetLanguage(k_defaultLanguage);
    }
    #region - Language Setup -
    /// <summary>
    /// Set the language
    /// </summary>
    /// <param name="language">Language.</param>
    public void SetLanguage(SystemLanguage language)
    {
        #region Modify
        Debug.LogWarning("[Localization] 切换 语言到" + language.ToString());
        m_language = language;
        if (File.Exists (fullPath + Language.ToString () + ".xml"))
        {
            LoadLanguage (language);
            if (m_languageListener != null)
                m_languageListener.Invoke (m_language);

            m_isLoad = true;
            if (onLanguageChangeFinish != null)
            {
                onLanguageChangeFinish(language);
            }
        }
        else
        {
            m_isLoad = false;
            if (onLanguageChangeStart != null)
            {
                onLanguageChangeStart(language);
            }

            StartCoroutine(LoadText (language));
        }
        #endregion
    }

    /// <summary>
    /// Empty until Setup assigns the versioned cache folder.
    /// </summary>
    string fullPath = string.Empty;
    void Setup ()
    {			
        #region 
        if (Application.isEditor)
        {
            // The version in the path gives each app version its own cache, so files copied by an
            // older build are not reused.
            fullPath = Application.dataPath + "/Editor/v" + Application.version + "/Localization/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            fullPath = Application.persistentDataPath + "/v" + Application.version + "/Localization/";
        }
        else
        {
            // iOS and every other player: streaming assets may be read-only, so the cache is kept in
            // the writable persistent folder as well.
            fullPath = Application.persistentDataPath + "/v" + Application.version + "/Localization/";
        }
        Debug.Log("[Localization] 读取路径" + fullPath);

        if (!Directory.Exists(fullPath))
        {
            Directory.CreateDirectory(fullPath);
        }
        #endregion



        // Must exist before SetLanguage, because LoadLanguage and GetText read it.
        m_textDict = new Dictionary<SystemLanguage, Dictionary<string, string>>();

        SetLanguage (setupLanguage);
    }
    #endregion

    #region - Update Load -
    /// <summary>
    /// Reads through WWW rather than File so that streaming-assets paths given as URLs can also be
    /// read, then writes the text into the cache as UTF-8.
    /// </summary>
    IEnumerator LoadText(SystemLanguage language)
    {
        #region

        string downPath = Application.streamingAssetsPath + "/Localization/" + language.ToString() + ".xml";

        Debug.Log("开始读取文件:" + downPath);

        WWW www = new WWW(downPath);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[Localization] " + www.text);

            File.WriteAllBytes(fullPath + language.ToString() + ".xml", Encoding.UTF8.GetBytes(www.text));

            // A successful copy calls SetLanguage again; a failure falls back to
            // k_defaultLanguage, and a failure of the default file itself stops there.
            SetLanguage(language);
        }
        else
        {
            Debug.LogWarning("[Localization]载入失败 :" + www.error);

            if (language != k_defaultLanguage)
            {
                SetLanguage(k_defaultLanguage);
            }
        }
        www.Dispose();
        #endregion
    }

    /// <summary>
    /// Skips languages already in m_textDict. It expects every child of the file's first node to be
    /// an element with a name attribute; a duplicate name makes Add throw. The table is registered
    /// before the loop fills it, so entries read before an exception stay, and later calls skip
    /// parsing.
    /// </summary>
    public void LoadLanguage(SystemLanguage language)
    {
        Dictionary<string, string> textDict = null;

        if (!m_textDict.TryGetValue(language, out textDict))
        {
            textDict = new Dictionary<string, string>();

            XmlDocument xmlFile = new XmlDocument();
            // Without a resolver, external resources such as DTDs are not fetched while loading.
            xmlFile.XmlResolver = null;
            xmlFile.Load(fullPath + Language.ToString() + ".xml");

            m_textDict.Add(language, textDict);

            XmlNode xmlNode = xmlFile.FirstChild.FirstChild;

            while (xmlNode != null)
            {
                string name = (xmlNode as XmlElement).GetAttribute("name");
                string text = xmlNode.InnerText;
                textDict.Add(name, text);
                xmlNode = xmlNode.NextSibling;
            }

            Debug.Log("载入语言完毕");
        }
    }

    event Action<SystemLanguage> onLanguageChangeStart;
    event System.Action<SystemLanguage> onLanguageChangeFinish;

    public void AddLanguageChangeStartListener(Action<SystemLanguage> action)
    {
        onLanguageChangeStart += action;
    }

    public void AddLanguageChangeFinishListerer(System.Action<SystemLanguage> action)
    {
        onLanguageChangeFinish += action;
    }
    #endregion

    #region - Get Text -

    /// <summary>
    /// Gets the text.
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="key">Key.</param>
    public string GetText(string key)
    {
        return GetText(key, m_language);
    }

    /// <summary>
    /// Falls back to the default table only when the requested language has no table. A key missing
    /// from the table that was found returns "[ERROR]" without trying the default, so with Spanish
    /// loaded an unknown key never reaches the English text.
    /// </summary>
    public string GetText(string key, SystemLanguage language)
    {
        Dictionary<string, string> languageDict = null;
        if (m_textDict.TryGetValue(language, out languageDict) ||
            m_textDict.TryGetValue(k_defaultLanguage, out languageDict))
        {
            string value = string.Empty;
            if (!languageDict.TryGetValue(key, out value))
            {
                Debug.Log("[Localization]当前语言:" + language.ToString() + ", 没找到key:" + key);
                return "[ERROR]";
            }
            return value;
        }
        else
        {
            if (!m_textDict.TryGetValue(language, out languageDict))
            {
                Debug.Log("这个语言可能没被载入");
            }
                Debug.Log("[Localization]2当前语言:" + language.ToString() + ", 没找到key:" + key);
            return "[ERROR]";
        }
    }
    #endregion
    /// <summary>
    /// Starts as English; k_defaultLanguage is public, so the prefab can set a different fallback.
    /// </summary>
    SystemLanguage m_language = SystemLanguage.English;
    public SystemLanguage k_defaultLanguage = SystemLanguage.English;
	Dictionary<SystemLanguage, Dictionary<string, string>> m_textDict;
}
