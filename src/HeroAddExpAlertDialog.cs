/*
 * The alert told when the hero has reached the last level, so experience items would do nothing: a caption and the
 * HeroAddExpAlertContent (its texts come from the concrete content that IoCSetup hands out).
 */
using JetBrains.Annotations;

[UsedImplicitly]
public class HeroAddExpAlertDialog : DynamicDialog
{
    public HeroAddExpAlertDialog() : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddChild(new DialogCaptionControl(Language.Message.Attention, "DialogCaption", 570));
        var back = AddChild(new AlertBackgroundControl());
        back.AddChild(new VBorderSpacingControl(11));
        back.AddChild<HeroAddExpAlertContent>();
        back.AddChild(new VBottomBorderSpacingControl(12));
    }
}
