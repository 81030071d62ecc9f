/*
 * Restyles a UI Text whenever the localization language changes. It picks a font and style from
 * SimpleLocalization's font channels, measures how wide the translated string is compared with its
 * key, and uses that ratio to scale per-language font-size overrides and to place the object named
 * by FollowKey. Initialize captures the rect size, font, style and font size once, and
 * OnLanguageChange rebuilds font size and rect size from those captured values each time, so the
 * result depends on the new language and not on the previous one. After the generic steps, a run
 * of hard-coded key and language cases overwrites font size, line spacing and positions, and later
 * checks win over earlier ones. UpdateText refreshes only the string, waiting in a coroutine until
 * the localization data has loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guarantees a Text on the same object, so the GetComponent&lt;Text&gt; calls in Initialize and
/// OnLanguageChange find one.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizationText : LocalizationComponent
{
    /// <summary>
    /// Per-language replacement for the RectTransform sizeDelta; only the first entry whose
    /// language matches is used.
    /// </summary>
    [Serializable]
    public class RectSizeMatch
    {
        public SystemLanguage language;
        public Vector2 rectSize;
    }
    /// <summary>
    /// Per-language font size that replaces the default font size; it is scaled down when the
    /// translation measures wider than the key.
    /// </summary>
    [Serializable]
    public class FontSizeMatch
    {
        public SystemLanguage language;
        public int fontSize;
    }

    /// <summary>
    /// Cached in Initialize and null before it runs.
    /// </summary>
    private Text textComponent;
    /// <summary>
    /// Used three ways: as the lookup key for GetText, as the reference string whose width is
    /// measured, and in comparisons with the literal keys in OnLanguageChange.
    /// </summary>
    [TextArea]
    public string key;
    /// <summary>
    /// Both lists are searched linearly on each language change, and the first match wins.
    /// </summary>
    public List<RectSizeMatch> overrideRectSize = new List<RectSizeMatch>();
    public List<FontSizeMatch> overrideFontSize = new List<FontSizeMatch>();

    /// <summary>
    /// Widths in font advance units, overwritten on every language change; public fields, so the
    /// last values show in the inspector.
    /// </summary>
    public float EnglishLength;
    public float CurrentLength;

    public int fontChannel;
    /// <summary>
    /// Optional; when set, its anchored x is recomputed per key on each language change and its y
    /// is kept.
    /// </summary>
    public GameObject FollowKey;

    /// <summary>
    /// Optional transform applied to the localized string before it is shown, both in
    /// OnLanguageChange and in WaitLoad.
    /// </summary>
    public System.Func<string, string> func;

    /// <summary>
    /// Sums the advance of each character at the Text's font size. Requesting the characters first
    /// puts the glyphs into the font texture, so GetCharacterInfo can find them. Example: advances
    /// 10 and 12 for a two-letter string give 22. An empty string gives 0.
    /// </summary>
    private float CalculateLengthOfText(string message, Text tex)
    {
        int totalLength = 0;
        Font myFont = tex.font;
        myFont.RequestCharactersInTexture(message, tex.fontSize, tex.fontStyle);
        CharacterInfo characterInfo = new CharacterInfo();

        foreach (char c in message.ToCharArray())
        {
            myFont.GetCharacterInfo(c, out characterInfo, tex.fontSize);
            totalLength += characterInfo.advance;
        }

        return totalLength;
    }

    /// <summary>
    /// Values captured once in Initialize; OnLanguageChange starts from them on every change
    /// instead of from the current state.
    /// </summary>
    Vector2 defaultRectSize;
    int defaultFontSize;
    RectTransform rectTransform;
    Font defaultFont;
    FontStyle defaultFontStyle;

    /// <summary>
    /// Must run before OnLanguageChange, which dereferences rectTransform and textComponent and
    /// compares against defaultFont.
    /// </summary>
    protected override void Initialize()
    {
        rectTransform = GetComponent<RectTransform>();
        defaultRectSize = rectTransform.sizeDelta;

        textComponent = GetComponent<Text>();
        defaultFont = textComponent.font;
        defaultFontStyle = textComponent.fontStyle;

        currenty = (textComponent.transform as RectTransform).anchoredPosition;
        defaultFontSize = textComponent.fontSize;
    }

    Vector2 currenty = new Vector2();

    protected override void OnLanguageChange(SystemLanguage language)
    {
        // Read before the font and size changes and written back after the font size is set, so
        // the colour stays the same across the change.
        Color color = GetComponent<Text>().color;

        // English restores the original style and keeps channel 2's first font only if the Text
        // started with it, otherwise it uses channel 0. Every other language uses channel 1's
        // first font, in bold when the original font was channel 2's.
        if (language == SystemLanguage.English)
        {
            textComponent.fontStyle = defaultFontStyle;
            if (defaultFont == SimpleLocalization.Instance.fontChannelList[2].fontInfoList[0].font)
            {
                textComponent.font = SimpleLocalization.Instance.fontChannelList[2].fontInfoList[0].font;
            }
            else
            {
                textComponent.font = SimpleLocalization.Instance.fontChannelList[0].fontInfoList[0].font;
            }
        }
        else
        {
            if (defaultFont == SimpleLocalization.Instance.fontChannelList[2].fontInfoList[0].font)
            {
                textComponent.fontStyle = FontStyle.Bold;
            }
            else
            {
                textComponent.fontStyle = FontStyle.Normal;
            }
            textComponent.font = SimpleLocalization.Instance.fontChannelList[1].fontInfoList[0].font;
        }

        //计算英文长度
        EnglishLength = CalculateLengthOfText(key, textComponent);

        // Measured after the font swap: the key text itself, in the new language's font, stands in
        // for the English width, so lengthScale is translated width over key width, e.g. 300 / 150
        // = 2.0.
        CurrentLength = CalculateLengthOfText(SimpleLocalization.Instance.GetText(key), textComponent);

        // An empty key measures 0, so the division gives infinity or NaN rather than throwing.
        float lengthScale = CurrentLength / EnglishLength;

        // With no override for this language the default size is kept, whatever the ratio is; a
        // ratio of 1 or less leaves the override unchanged.
        int fontSize = defaultFontSize;
        foreach (var match in overrideFontSize)
        {
            if (match.language == language)
            {
                // When the text is wider than the key, the override shrinks by the same ratio:
                // with fontSize 40 and lengthScale 1.5 the result is (int)(40 / 1.5) = 26.
                if (lengthScale > 1)
                {
                    fontSize = (int)(match.fontSize / lengthScale);
                }
                else
                {
                    fontSize = match.fontSize;
                }
                break;
            }
        }

        textComponent.fontSize = fontSize;
        textComponent.color = color;

        // From here on, hard-coded key and language cases overwrite the computed size; their else
        // branches simply write the computed size again.
        if (key == "Try")
        {
            if (language == SystemLanguage.German || language == SystemLanguage.Russian)
            {
                textComponent.fontSize = 29;
            }
            else
            {
                textComponent.fontSize = fontSize;
            }
        }

        if (key == "Free")
        {
            if (language == SystemLanguage.Vietnamese || language == SystemLanguage.Russian || language == SystemLanguage.German || language == SystemLanguage.Thai)
            {
                textComponent.fontSize = 30;
            }
            else
            {
                textComponent.fontSize = fontSize;
            }
        }

        // LEVEL UP ignores the overrides entirely: German, Portuguese and Spanish get 66, Russian
        // gets 58, and every other language gets 75.
        if (key == "LEVEL UP")
        {
            if (language == SystemLanguage.German || language == SystemLanguage.Portuguese || language == SystemLanguage.Spanish)
            {
                textComponent.fontSize = 66;
            }
            else if (language == SystemLanguage.Russian)
            {
                textComponent.fontSize = 58;
            }
            else
            {
                textComponent.fontSize = 75;
            }
        }

        if (key == "Equipped")
        {
            if (language == SystemLanguage.Vietnamese || language == SystemLanguage.Russian || language == SystemLanguage.Thai)
            {
                textComponent.fontSize = 30;
            }
            else
            {
                textComponent.fontSize = fontSize;
            }
        }

        if (key == "Equip")
        {
            if (language == SystemLanguage.Vietnamese || language == SystemLanguage.Russian || language == SystemLanguage.Thai)
            {
                textComponent.fontSize = 30;
            }
            else
            {
                textComponent.fontSize = fontSize;
            }
        }

        // Runs after the Free block above, so German Free ends at 32 rather than 30.
        if (key == "Free" && language == SystemLanguage.German)
        {
            textComponent.fontSize = 32;
        }

        if (key == "NO POP-UP ADs" && language == SystemLanguage.Vietnamese)
        {
            textComponent.fontSize = 44;
        }

        if (language == SystemLanguage.Spanish)
        {
            if (key == "Get Free" || key == "Remove Pop-up ADs")
            {
                textComponent.fontSize = 48;
            }
        }

        // The default size is used unless an entry for this language exists.
        Vector2 rectSize = defaultRectSize;
        foreach (var match in overrideRectSize)
        {
            if (match.language == language)
            {
                rectSize = match.rectSize;
                break;
            }
        }

        rectTransform.sizeDelta = rectSize;
        // A key missing from the loaded table comes back as "[ERROR]", and func, if set, receives
        // that string.
        textComponent.text = func == null
            ? SimpleLocalization.Instance.GetText(key)
            : func(SimpleLocalization.Instance.GetText(key));

        // These numeric keys show the key itself rather than a translation and move the parent to
        // a fixed x.
        if (key == "60")
        {
            textComponent.text = key;
            (transform.parent as RectTransform).anchoredPosition = new Vector2(-35, 0);
        }

        if (key == "200")
        {
            textComponent.text = key;
            (transform.parent as RectTransform).anchoredPosition = new Vector2(-48, 0);
        }

        // FollowKey's new x is offset * lengthScale. Example: Try in a language whose ratio is 2.4
        // is clamped to 2, giving -36.9 * 2 = -73.8. Keys not listed in the switch leave offset at
        // 0, so FollowKey's x becomes 0.
        if (FollowKey != null)
        {
            Vector2 defaultPos = (FollowKey.transform as RectTransform).anchoredPosition;
            float offset = 0;

            switch (key)
            {
                case "Try":
                    offset = -36.9f;

                    // Caps the ratio at 2, so FollowKey moves at most 73.8 units left.
                    if (lengthScale >= 2)
                    {
                        lengthScale = 2;
                    }

                    if (language == SystemLanguage.German || language == SystemLanguage.Russian)
                    {
                        (textComponent.transform as RectTransform).anchoredPosition = new Vector2(126, 0);
                    }
                    else
                    {
                        (textComponent.transform as RectTransform).anchoredPosition = new Vector2(136, 0);
                    }
                    break;

                case "Free":
                    offset = -48f;
                    // Ratios of 1.5 or more are replaced by 1.53. The Arabic and German
                    // assignments below then override the ratio, e.g. German gives -48 * 1.61 =
                    // -77.28.
                    if (lengthScale >= (1.5f))
                    {
                        lengthScale = 1.53f;
                    }

                    if (language == SystemLanguage.English)
                    {
                        textComponent.lineSpacing = 0.1f;
                    }
                    else
                    {
                        textComponent.lineSpacing = 1f;
                    }

                    Vector2 localPos = (textComponent.transform as RectTransform).anchoredPosition;

                    if (language == SystemLanguage.Arabic)
                    {
                        (textComponent.transform as RectTransform).anchoredPosition = new Vector2(localPos.x, 10);
                        lengthScale = .75f;
                    }
                    else
                    {
                        (textComponent.transform as RectTransform).anchoredPosition = new Vector2(localPos.x, 0);
                    }


                    if (language == SystemLanguage.German)
                    {
                        lengthScale = 1.61f;
                    }
                    break;

                // This key ignores the measured ratio: each language gets a fixed factor, e.g.
                // English gives -106 * 1.2 = -127.2, and languages not listed use 1.25.
                case "DOUBLE YOUR REWARDS?":
                    offset = -106;
                    textComponent.fontSize = 42;
                    lengthScale = 1.25f;

                    if (language == SystemLanguage.Italian)
                    {
                        lengthScale = 1.48f;
                    }

                    if (language == SystemLanguage.Spanish)
                    {
                        lengthScale = 1.51f;
                        textComponent.fontSize = 38;
                    }

                    if (language == SystemLanguage.Russian)
                    {
                        lengthScale = 1.06f;
                    }

                    if (language == SystemLanguage.ChineseTraditional || language == SystemLanguage.ChineseSimplified)
                    {
                        lengthScale = .95f;
                    }

                    if (language == SystemLanguage.English)
                    {
                        textComponent.fontSize = 48;
                        lengthScale = 1.2f;
                    }
                    break;

                // The ratio is fixed at 1, so offset is the final x. Thai moves right to 25, and
                // languages not named in any branch keep 0.
                case "Continue":
                    lengthScale = 1;
                    if (language == SystemLanguage.Portuguese || language == SystemLanguage.Vietnamese || language == SystemLanguage.English || language == SystemLanguage.German || language == SystemLanguage.Spanish)
                    {
                        offset = -25;
                    }

                    if (language == SystemLanguage.Thai)
                    {
                        textComponent.fontSize = 40;
                        offset = 25;
                    }

                    if (language == SystemLanguage.Italian)
                    {
                        offset = -35;
                    }

                    if (language == SystemLanguage.Arabic || language == SystemLanguage.Korean || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional || language == SystemLanguage.Japanese)
                    {
                        offset = -65;
                    }

                    if (language == SystemLanguage.Russian)
                    {
                        offset = 0;
                    }
                    break;

                // Also moves the sibling "Icon (1)" found under the Text's parent; the listed
                // languages need that child to exist, because Find returns null otherwise.
                // Unlisted languages leave the icon in place and offset at 0.
                case "Get":
                    lengthScale = 1f;
                    RectTransform iconTr = textComponent.transform.parent.Find("Icon (1)") as RectTransform;
                    switch (language)
                    {
                        case SystemLanguage.Arabic:
                            offset = 23;
                            iconTr.anchoredPosition = new Vector2(-164, 0);
                            break;
                        case SystemLanguage.English:
                            offset = -55;
                            iconTr.anchoredPosition = new Vector2(-85, 0);
                            break;
                        case SystemLanguage.German:
                            offset = 3;
                            iconTr.anchoredPosition = new Vector2(-146, 0);
                            break;
                        case SystemLanguage.Italian:
                            offset = 12;
                            iconTr.anchoredPosition = new Vector2(-150, 0);
                            break;
                        case SystemLanguage.Japanese:
                            offset = -33;
                            iconTr.anchoredPosition = new Vector2(-104, 0);
                            break;
                        case SystemLanguage.Korean:
                            offset = -40;
                            iconTr.anchoredPosition = new Vector2(-106, 0);
                            break;
                        case SystemLanguage.Portuguese:
                            offset = -30;
                            iconTr.anchoredPosition = new Vector2(-115, 0);
                            break;
                        case SystemLanguage.Russian:
                            offset = 23;
                            iconTr.anchoredPosition = new Vector2(-164, 0);
                            break;
                        case SystemLanguage.Spanish:
                            offset = 3;
                            iconTr.anchoredPosition = new Vector2(-146, 0);
                            break;
                        case SystemLanguage.Thai:
                            offset = -36;
                            iconTr.anchoredPosition = new Vector2(-106, 0);
                            break;
                        case SystemLanguage.Vietnamese:
                            offset = -28;
                            iconTr.anchoredPosition = new Vector2(-112, 0);
                            break;
                        case SystemLanguage.ChineseSimplified:
                            offset = -33;
                            iconTr.anchoredPosition = new Vector2(-104, 0);
                            break;
                        case SystemLanguage.ChineseTraditional:
                            offset = -33;
                            iconTr.anchoredPosition = new Vector2(-104, 0);

                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }
            (FollowKey.transform as RectTransform).anchoredPosition = new Vector2(offset * lengthScale, defaultPos.y);
        }

        // Applied to every key after the switch, so it also covers Texts without a FollowKey.
        if (language == SystemLanguage.English)
        {
            textComponent.lineSpacing = 0.1f;
        }
        else
        {
            textComponent.lineSpacing = 1f;
        }

        // These keys get spacing 1 even in English, overriding the value set just above.
        if (key == "This is a music game. Please use  headphones for best experience." || key == "Need {0}% more to get 100% achievemnet" || key == "Need { 0}% more to get New Best!" || key == "New High Score:{0}!! Can you Beat me like a Master of Rhythm?" || key == "The only chance to get double rewards in this song, tap to get now!" || key == "DOUBLE YOUR REWARDS?" || key == "Double click to quit" || key == "Request failed, please try later.")
        {
			Debug.Log (11);
            textComponent.lineSpacing = 1f;
        }
    }
    /// <summary>
    /// Set while a WaitLoad coroutine is pending, so extra UpdateText calls in the meantime are
    /// dropped rather than starting more coroutines.
    /// </summary>
    private bool waitUpdate;
    public void UpdateText()
    {
        if (!waitUpdate)
        {
            waitUpdate = true;
            StartCoroutine(WaitLoad());
        }
    }
    /// <summary>
    /// Polls once per frame until IsLoad is true, then sets only the string; font, size and layout
    /// are left as they are.
    /// </summary>
    private IEnumerator WaitLoad()
    {
        while (!SimpleLocalization.Instance.IsLoad)
        {
            yield return null;
        }
        textComponent.text = func == null
          ? SimpleLocalization.Instance.GetText(key)
          : func(SimpleLocalization.Instance.GetText(key));

        waitUpdate = false;
    }
}
