using UnityEngine;

/// <summary>
/// Base of components that follow the language. Initialize runs once, before any language is
/// applied; OnLanguageChange then runs with the current language on enable (once it has loaded)
/// and again on every language change while enabled.
/// </summary>
public abstract class LocalizationComponent : MonoBehaviour
{
    bool initialized;

    protected abstract void Initialize();

    protected abstract void OnLanguageChange(SystemLanguage language);

    private void OnEnable()
    {
        if (!initialized)
        {
            initialized = true;
            Initialize();
        }
        SimpleLocalization.Instance.AddListener(OnLanguageChange);
        // While a language is still loading, the listener applies it when it arrives.
        if (SimpleLocalization.Instance.IsLoad)
        {
            OnLanguageChange(SimpleLocalization.Instance.Language);
        }
    }

    private void OnDisable()
    {
        SimpleLocalization.RemoveListener(OnLanguageChange);
    }
}
