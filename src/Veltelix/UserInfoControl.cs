/*
 * A user info control whose unblock confirmation is an alert dialog built from localized texts.
 */
namespace Veltelix
{
    public class UserInfoControl : global::UserInfoControl
    {
        public UserInfoControl(int userId, string userName) : base(userId, userName)
        {
        }

        protected override void ShowDeblockDialog()
        {
            // Yes calls UnblockUser and No calls PanelManager.Back, so the player is unblocked
            // only after confirming; the warning text is shown along with the question.
            PanelManager.OpenAlertDialog(new PanelManager.AlertDialogData()
            {
                Caption = Language.Message.Attention,
                Text = Language.Information_AboutOtherPlayers_Dialog.YouSureYouWantToDeblockThisPlayer,
                YesAction = UnblockUser,
                YesText = Language.Common.Yes,
                NoAction = PanelManager.Back,
                NoText = Language.Common.Noo,
                WarningMessage = Language.Information_AboutOtherPlayers_Dialog.IfYouDeblockPlayerYouWillSeeHisMessagesAgainInChatAndReceiveLettersFromHim
            });
        }
    }
}
