/*
 * Builds the avatar-change dialog: a caption, then a modal background holding the IoC-resolved
 * ChangePlayerAvatarBlock between top and bottom borders that subclasses add.
 */
using static Language;
using UnityEngine;

internal abstract class ChangePlayerAvatarPanel : CompactDialog
{
    #region Constructors and Destructors

    public ChangePlayerAvatarPanel()
        : base("EmptyDialogWithShading")
    {
    }

    #endregion

    protected override void CreateControls()
    {
        base.CreateControls();

        this.AddCompactControl(this.AddChild(new DialogCaptionControl(Language.Stronghold_Dialog.Connected_Win_Name_ChangeIcon)));

        DynamicControl Background = this.AddChild(new ModalBackground());
		this.AddBgTopBorder(Background);
        this.AddCompactControl(Background.AddChild(IoCSetup.Resolve<ChangePlayerAvatarBlock>()));
        this.AddBgBottomBorder(Background);
    }
	protected abstract void AddBgTopBorder(DynamicControl layout);
	protected abstract void AddBgBottomBorder(DynamicControl layout);
}
