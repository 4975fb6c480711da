/*
 * Changing the hero's look: the caption over ChangeSkinContent.
 */
public class ChangeSkinPanel : CaptionPanel
{
    public ChangeSkinPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.PalaceWarrior_ChangeHeroAppearance_Screen.Win_Name;

        var background = AddChild(new BackgroundControl());
        // The content is resolved through IoCSetup, so a registered subclass of ChangeSkinContent
        // may appear; the bottom spacer is added after it.
        background.AddChild(IoCSetup.Resolve<ChangeSkinContent>());
        background.AddChild(new VBottomBorderSpacingControl());
    }
}
