/*
 * Shows a shaded dialog with a caption and the bulk item content. The caption starts from the
 * "caption" value in Data and is then replaced by a mode-specific text for each of the three
 * modes. The content control is resolved through IoCSetup.
 */
using UnityEngine;

public class MassiveApplyDialog : DynamicDialog
{
    private MassiveActionConst.Mode _mode;
    
    public MassiveApplyDialog() : base("EmptyDialogWithShading")
    {

    }

    protected override void CreateControls()
    {
        base.CreateControls();

		_mode = Data.Get<MassiveActionConst.Mode>(MassiveActionConst.DataMode);

        var caption = new DialogCaptionControl();
        caption.Text = Data.Get<string>("caption");
		caption.CloseButtonVisible = true;
        AddChild(caption);

        switch (_mode)
        {
            case MassiveActionConst.Mode.Use:
                caption.Text = Language.Items_Mass_Use.useItemCaption;
                break;
            case MassiveActionConst.Mode.Buy:
                caption.Text = Language.Items_Mass_Use.buyItemCaption;
                break;
            case MassiveActionConst.Mode.BuyAndUse:
                caption.Text = Language.Items_Mass_Use.buyAndUseItemCaption;
                break;
        }

        AddChild(IoCSetup.Resolve<MassiveApplyContent>());
    }
}
