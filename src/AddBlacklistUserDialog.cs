/// <summary>
/// Confirmation dialog for blocking a player: a 570-wide caption, then a modal background holding
/// the question with its warning about hidden letters and chat, a comment control, and a bottom
/// border of 12. These parts are registered with AddCompactControl. Subclasses add the top spacing
/// and the separator between them, and decide themselves how those are registered.
/// </summary>
public abstract class AddBlacklistUserDialog : CompactDialog
{
    public AddBlacklistUserDialog()
        : base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddCompactControl(AddChild(new DialogCaptionControl(Language.Information_AboutOtherPlayers_Dialog.BlockPlayer, width: 570)));

        DynamicControl modalBackground = AddChild(new ModalBackground());

        AddTopSpacing(modalBackground);

        AddCompactControl(modalBackground.AddChild(new WarningQuestionControl {
            MessageCaption = Language.Information_AboutOtherPlayers_Dialog.YouSureYouWantToBlockThisPlayer,
            WarningCaption = Language.Information_AboutOtherPlayers_Dialog.BlockedPlayerWontSendYouLettersAndYouWontSeeHisChatMessages
        }));

        AddSeparator(modalBackground);

        AddCompactControl(modalBackground.AddChild<AddBlacklistUserCommentControl>());

        AddCompactControl(modalBackground.AddChild(new VBottomBorderSpacingControl(12)));
    }

    protected abstract void AddTopSpacing(DynamicControl layout);
    protected abstract void AddSeparator(DynamicControl layout);
}
