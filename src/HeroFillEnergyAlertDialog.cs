/*
 * The alert told when the hero's energy is full, so energy items would do nothing: a caption and the
 * HeroFillEnergyAlertContent (its texts come from the concrete content that IoCSetup hands out).
 */
using JetBrains.Annotations;

[UsedImplicitly]
public class HeroFillEnergyAlertDialog : DynamicDialog
{
    public HeroFillEnergyAlertDialog() : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddChild(new DialogCaptionControl(Language.Message.Attention, "DialogCaption", 570));
        var back = AddChild(new AlertBackgroundControl());
        back.AddChild(new VBorderSpacingControl(11));
        back.AddChild<HeroFillEnergyAlertContent>();
        back.AddChild(new VBottomBorderSpacingControl(12));
    }
}
