/*
 * The help block: buttons that open the help pages, the support question form and the game's
 * group on Facebook in the browser. The addresses come from main.json (BundlesPreloader): the
 * Russian or English page by the current language, or the per-language tables of newHelpURL and
 * newQuestionURL ({"<language>": "<url>"}), and the support ticket system when it is enabled.
 */
using System.Collections.Generic;

public class HelpBlock : DynamicControl
{
    /// <summary>
    /// This is compared with LanguageInitializer.currentLang to choose between the Russian and
    /// English fallback addresses.
    /// </summary>
    private const string RussianLanguage = "ru";

    /// <summary>
    /// These per-language tables are shared by every HelpBlock, and each set call refills them
    /// rather than merging.
    /// </summary>
    private static readonly Dictionary<string, string> HelpUrls = new Dictionary<string, string>();
    private static readonly Dictionary<string, string> QuestionUrls = new Dictionary<string, string>();

    /// <summary>
    /// Set from outside; a null or empty value hides the group button and makes OpenFacebookGroup
    /// do nothing.
    /// </summary>
    public static string FBGroupnUrl;
    public static string HelpUrlRu;
    public static string HelpUrlEn;
    public static string QuestionUrlRu;
    public static string QuestionUrlEn;
    public static bool SupportTiketSystemEnabled;
    public static string SupportTiketSystemUrl;

    public HelpBlock() : base(null)
    {
        IsFlexibleWidth = true;
        _layoutType = LayoutType.Vertical;
    }

    public static void SetNewHelpURL(SimpleJson.JSONNode urls)
    {
        Fill(HelpUrls, urls);
    }

    public static void SetNewnewQuestionURL(SimpleJson.JSONNode urls)
    {
        Fill(QuestionUrls, urls);
    }

    public static void OpenHelpWindow()
    {
        Open(Pick(HelpUrls, HelpUrlRu, HelpUrlEn));
    }

    public static void OpenQuestionWindow()
    {
        // The ticket system takes precedence over the question tables only when it is enabled and
        // has an address.
        if (SupportTiketSystemEnabled && !string.IsNullOrEmpty(SupportTiketSystemUrl))
        {
            Open(SupportTiketSystemUrl);
            return;
        }
        Open(Pick(QuestionUrls, QuestionUrlRu, QuestionUrlEn));
    }

    public static void OpenFacebookGroup()
    {
        Open(FBGroupnUrl);
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddButton(Language.Common.Help, OpenHelpWindow);
        AddButton(Language.Common.AskQuestion, OpenQuestionWindow);
        // The group button is added only if an address was set before the block's controls were
        // created.
        if (!string.IsNullOrEmpty(FBGroupnUrl))
            AddButton(Language.Common.GroupOnFacebook, OpenFacebookGroup);
    }

    private void AddButton(string text, EmptyHandler action)
    {
        var button = (CommonButton)AddChild(new CommonButton("Common/RedBigButton", text, true));
        button.Clicked += action;
        // Each button is followed by an 8-unit gap, including the last one.
        AddChild(new VBorderSpacingControl(8));
    }

    private static void Fill(Dictionary<string, string> table, SimpleJson.JSONNode urls)
    {
        // Clearing first means a null node leaves the table empty, so Pick falls back to the fixed
        // addresses.
        table.Clear();
        if (urls == null)
            return;
        foreach (var key in urls.Keys)
            table[key] = urls[key].Value;
    }

    private static string Pick(Dictionary<string, string> table, string russian, string english)
    {
        string url;
        var language = LanguageInitializer.currentLang;
        // An entry for the current language wins only when it is non-empty; otherwise, for example
        // "de" with no entry, the English address is used, while "ru" uses the Russian one.
        if (language != null && table.TryGetValue(language, out url) && !string.IsNullOrEmpty(url))
            return url;
        return language == RussianLanguage ? russian : english;
    }

    private static void Open(string url)
    {
        // A missing address leaves the click without effect instead of opening an empty link.
        if (string.IsNullOrEmpty(url))
            return;
        UnityEngine.Application.OpenURL(url);
    }
}
