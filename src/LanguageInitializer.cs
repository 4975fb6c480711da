using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The language of the texts: the player's choice (kept in PlayerPrefs) or else the device's, its
/// language.json and the names and icons of the known languages (Parameters.KnownLanguages).
/// </summary>
public static class LanguageInitializer
{
    private const string LanguagePrefsKey = "language";

    private static string _currentLang;

    /// <summary>
    /// Raised after a new language's texts are read into Language.
    /// </summary>
    public static event EmptyHandler LanguageChanged;

    /// <summary>
    /// Code of the language in use ("en", "ru", "sp"...).
    /// </summary>
    public static string currentLang
    {
        get
        {
            if (_currentLang == null)
            {
                _currentLang = PlayerPrefs.GetString(LanguagePrefsKey, systemLanguage());
            }
            return _currentLang;
        }
    }

    /// <summary>
    /// Code of the device's language among the known ones; English if it is none of them.
    /// </summary>
    public static string systemLanguage()
    {
        switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
        {
            case "ru": return "ru";
            case "es": return "sp";
            case "de": return "de";
            case "fr": return "fr";
            case "it": return "it";
            case "ja": return "jp";
            case "ko": return "kr";
            case "tr": return "tr";
            default: return "en";
        }
    }

    /// <summary>
    /// Loads the texts of a language: the resource language_&lt;code&gt;, or language (language.json)
    /// that the game ships, and hands it to loaded.
    /// </summary>
    public static void LoadLanguage(string language, Action<TextAsset> loaded)
    {
        TextAsset asset = Resources.Load<TextAsset>("language_" + language);
        if (asset == null)
        {
            asset = Resources.Load<TextAsset>("language");
        }
        if (asset == null)
        {
            CoreBase.LogError("No texts for language {0}", language);
            return;
        }
        if (loaded != null)
        {
            loaded(asset);
        }
    }

    /// <summary>
    /// Makes language the one in use: keeps the choice, reads its texts into Language, tells the
    /// controls, and restarts the game so that what the server sends comes in that language too.
    /// </summary>
    public static void ChangeLanguage(string language)
    {
        LoadLanguage(language, asset =>
        {
            _currentLang = language;
            PlayerPrefs.SetString(LanguagePrefsKey, language);
            PlayerPrefs.Save();
            Language.initialize(asset.text);
            if (LanguageChanged != null)
            {
                LanguageChanged();
            }
            CoreBase.Instance.BeginGame();
        });
    }

    /// <summary>
    /// Name of a language in that language.
    /// </summary>
    public static string getLanguageName(string language)
    {
        switch (language)
        {
            case "ru": return "Русский";
            case "en": return "English";
            case "sp": return "Español";
            case "de": return "Deutsch";
            case "fr": return "Français";
            case "it": return "Italiano";
            case "jp": return "日本語";
            case "kr": return "한국어";
            case "tr": return "Türkçe";
            default: return language;
        }
    }

    /// <summary>
    /// Sprite name of a language's flag.
    /// </summary>
    public static string getLanguageIcons(string language)
    {
        return "flag_" + language;
    }
}
