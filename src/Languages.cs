using System;
using UnityEngine;

/// <summary>
/// The chosen language, kept in PlayerPrefs under "Language" (English until one is chosen).
/// </summary>
public static class Languages
{
    public enum Language
    {
        English,
        French,
        Portuguese,
        Russian,
        Spanish,
        Ukrainian
    }

    public static event Action<Language> OnLangChange = delegate { };

    public static Language GetLanguage()
    {
        return (Language)PlayerPrefs.GetInt("Language", (int)Language.English);
    }

    /// <summary>
    /// Raises OnLangChange only when the language changes.
    /// </summary>
    public static void SetLanguage(Language lang)
    {
        if (lang == GetLanguage())
        {
            return;
        }
        PlayerPrefs.SetInt("Language", (int)lang);
        PlayerPrefs.Save();
        OnLangChange(lang);
    }
}
