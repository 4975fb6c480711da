/// <summary>
/// Dialog for adding a contact: a 570-wide caption, then a modal background holding spacing of 20,
/// the user info control, spacing of 4, a comment control, and a bottom border of 12. Each part is
/// registered with AddCompactControl.
/// </summary>
public class AddContactDialog : CompactDialog
{
    public AddContactDialog()
        : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddCompactControl(AddChild(new DialogCaptionControl(Language.Information_AboutOtherPlayers_Dialog.AddContact,
            width: 570)));

        DynamicControl modalBackground = AddChild(new ModalBackground());

        AddCompactControl(modalBackground.AddChild(new VBorderSpacingControl(20)));
        AddCompactControl(modalBackground.AddChild<AddContactUserInfoControl>());
        AddCompactControl(modalBackground.AddChild(new VBorderSpacingControl(4)));
        AddCompactControl(modalBackground.AddChild<AddContactUserCommentControl>());

        AddCompactControl(modalBackground.AddChild(new VBottomBorderSpacingControl(12)));
    }
}
