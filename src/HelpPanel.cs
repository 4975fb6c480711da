/*
 * Help: the help block's links to the help pages, the support question form and the game's group.
 */
public class HelpPanel : CaptionPanel
{
    public HelpPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Menu_Dialog.Help;

        var background = AddChild(new BackgroundControl());
        background.AddChild(new VBorderSpacingControl());
        background.AddChild(new HelpBlock());
        background.AddChild(new VBottomBorderSpacingControl());
    }
}
