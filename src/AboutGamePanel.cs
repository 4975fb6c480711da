/*
 * About the game: the game's version (Parameters.VersionValue).
 */
public class AboutGamePanel : CaptionPanel
{
    /// <summary>
    /// The panel has no state of its own, so the empty constructor leaves all setup to
    /// CreateControls.
    /// </summary>
    public AboutGamePanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Menu_Dialog.AboutGame;

        var background = AddChild(new BackgroundControl());
        background.AddChild(new VBorderSpacingControl());
        // The text comes from CoreBase.Params.VersionValue; the host's Scene.Apply sets
        // VersionValue from --version, which defaults to 1.0.0.
        background.AddChild(new SimpleTextBlock(CoreBase.Params.VersionValue));
        background.AddChild(new VBottomBorderSpacingControl());
    }
}
