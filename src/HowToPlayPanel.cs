/*
 * How to play: the game's hints, screen by screen (Language.Hints), in one scroll, and a button
 * that opens the FAQ pages (Parameters.FaqUrl, "{0}" being the language) in the browser.
 */
using SimpleJson;

public class HowToPlayPanel : CaptionPanel
{
    public HowToPlayPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Menu_Dialog.HowToPlay;

        var background = AddChild(new BackgroundControl());
        background.AddChild(new VBorderSpacingControl());
        var scroll = background.AddChild<Scroll>();
        // The hint sections appear in this order, one after another, in the same scroll.
        AddHints(scroll, Language.Hints.Hints_MapCity);
        AddHints(scroll, Language.Hints.Hints_GlobalMap);
        AddHints(scroll, Language.Hints.Hints_KingdomsMap);
        AddHints(scroll, Language.Hints.Hints_CloseMap);
        AddHints(scroll, Language.Hints.Hints_WindowsItem);
        AddHints(scroll, Language.Hints.Hints_Report);
        AddHints(scroll, Language.Hints.Hints_Bank);
        AddHints(scroll, Language.Hints.Hints_Friends);
        // The FAQ button is added to the background after the scroll, so it sits below all the
        // hints and does not scroll with them.
        var faq = (CommonButton)background.AddChild(new CommonButton("Common/RedBigButton", Language.Menu_Dialog.FAQ, true));
        // The language is put into the URL's "{0}" when the button is clicked, so the current
        // language at that moment is used.
        faq.Clicked += () => UnityEngine.Application.OpenURL(string.Format(CoreBase.Params.FaqUrl, LanguageInitializer.currentLang));
        background.AddChild(new VBottomBorderSpacingControl());
    }

    private static void AddHints(DynamicControl scroll, JSONArray hints)
    {
        // Each array element becomes its own text block, built from the node's Value string.
        foreach (JSONNode hint in hints)
            scroll.AddChild(new SimpleTextBlock(hint.Value));
    }
}
