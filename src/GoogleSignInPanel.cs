/*
 * Google Play games: whether the player is signed in, and the buttons to sign in, or, once signed
 * in, to see the achievements or sign out. The content is built again after each change.
 */
using GooglePlayGames;

public class GoogleSignInPanel : CaptionPanel
{
    /// <summary>
    /// All content is held here: FillBackground adds to it, Refill empties it, and it is null after
    /// Clean.
    /// </summary>
    private DynamicControl _background;

    public GoogleSignInPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.GooglePlay_Dialog.WinName;

        _background = AddChild(new BackgroundControl());
        FillBackground();
    }

    public override void Clean()
    {
        _background = null;
        base.Clean();
    }

    private void FillBackground()
    {
        // The sign-in state is read on each fill, so a refill after signing in or out shows the
        // new state.
        bool signedIn = PlayGamesPlatform.Instance.localUser.authenticated;

        _background.AddChild(new VBorderSpacingControl());
        _background.AddChild(new SimpleTextBlock(Language.GooglePlay_Dialog.ConnectionStatus + " " +
            (signedIn ? Language.GooglePlay_Dialog.PlayerConnectToGP_Text : Language.GooglePlay_Dialog.NoConnectionStatus)));

        if (signedIn)
        {
            _background.AddChild(new SimpleTextBlock(Language.GooglePlay_Dialog.IfYouDisconnectGPSYouNotBeAbleToShareYourAchievementsWithFriends));
            AddButton(Language.GooglePlay_Dialog.Achievements_Name, GoogleAchievementManager.ShowAchievementsPanel);
            // Signing out and refilling at once shows the signed-out content without reopening the
            // panel.
            AddButton(Language.Common.Unlink, () =>
            {
                GoogleAchievementManager.SignOut();
                Refill();
            });
        }
        else
        {
            _background.AddChild(new SimpleTextBlock(Language.GooglePlay_Dialog.ConnectToGP_Text));
            // The refill runs whatever the sign-in result is, because the state is read again
            // while filling.
            AddButton(Language.GooglePlay_Dialog.ConnectBtn, () => GoogleAchievementManager.TryToSignIn(success => Refill()));
        }
        _background.AddChild(new VBottomBorderSpacingControl());
    }

    private void AddButton(string text, EmptyHandler action)
    {
        // The buttons go into the background, so CleanChilds in Refill removes them along with the
        // texts.
        var button = (CommonButton)_background.AddChild(new CommonButton("Common/RedBigButton", text, true));
        button.Clicked += action;
    }

    private void Refill()
    {
        // A sign-in callback can arrive after the panel was cleaned; the null background then
        // makes the refill do nothing.
        if (_background == null)
            return;
        // The old content is removed first so that the rebuilt lines are not appended after it.
        _background.CleanChilds();
        FillBackground();
    }
}
