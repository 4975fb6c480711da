/*
 * Builds an Attention alert with no close button around the NotEnoughMoneyContentElements content,
 * placed between two overridable spacers; the height defaults to 612 or is given. When Data holds
 * a parentControl, the dialog goes back as soon as that control is cleaned.
 */
using Braredex.Vikings.Server.API;
using UnityEngine;
using Server;

public class NotEnoughMoneyDialog : DynamicDialog
{
    protected DynamicControl BgControl;

    public NotEnoughMoneyDialog() : base("EmptyDialogWithShading", new Point(565, 612))
    {
    }


    public NotEnoughMoneyDialog(int height) : base("EmptyDialogWithShading", new Point(565, height))
    {
    }

    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl caption = new DialogCaptionControl();
        caption.Text = Language.Message.Attention;
        caption.CloseButtonVisible = false;
        AddChild(caption);

        BgControl = AddChild(new AlertBackgroundControl());
        AddTopSpacing();

        BgControl.AddChild(new AlertContentElements("NotEnoughMoneyContentElements", false));

        AddBottomSpacing();

	    var parent = Data.Get<DynamicControl>("parentControl");
	    if (parent != null)
	    {
		    parent.Cleaned += ParentControlCleanedHandler;
		    // Unhooked when this dialog is cleaned, so a parent cleaned later does not call Back
		    // for a dialog that is already gone.
		    Cleaned += () => { parent.Cleaned -= ParentControlCleanedHandler; };
	    }
    }

    #endregion

	private void ParentControlCleanedHandler()
	{
		PanelManager.Back();
	}

    protected virtual void AddTopSpacing()
    {
        BgControl.AddChild(new VBorderSpacingControl(11));
    }

    protected virtual void AddBottomSpacing()
    {
        BgControl.AddChild(new VBottomBorderSpacingControl(12));
    }
}
