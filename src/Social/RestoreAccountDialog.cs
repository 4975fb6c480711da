/*
 * Confirmation dialog that offers to restore game progress from an account found on a social
 * network, with Restore and Cancel buttons. It stacks a caption, three texts, an AccountInfo for
 * the social account, spacing and the buttons onto a background. The texts, background and some
 * spacing come from virtual hooks. Data supplies "social", "user", "isAccountSaved" and the two
 * callbacks, and isAccountSaved chooses the third text.
 */
using System;

namespace Social
{
    public class RestoreAccountDialog: CompactDialog
    {
        public RestoreAccountDialog() : base(null)
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            
            var caption = new DialogCaptionControl();
            caption.Text = Language.GameAccountConnection_Dialog.GameAccountFound_Caption;
            // Closing through the caption counts as Cancel and runs "noCallback".
            caption.CloseClicked += NoClickedHandler;
            AddCompactControl(AddChild(caption));

            var background = AddBackground();
            AddCompactControl(background.AddChild(new SpacingControl(0, 22)));
            
            DynamicControl textBlock1 = GetFirstTextControl();
            AddCompactControl(background.AddChild(textBlock1));

            AddSpacingAfterFirstText(background);

            Data.SocialNetwork social = Data.Get<Data.SocialNetwork>("social");
            Data.Social.UserData user = Data.Get<Data.Social.UserData>("user");
            // Without a "user" entry, AccountInfo receives a default UserData.
            var socialUserData = user != null ? new AccountInfo.UserData(user, social.AvatarUrl) : default(AccountInfo.UserData);
            AddCompactControl(background.AddChild(IoCSetup.Resolve<AccountInfo>(string.Format(Language.GameAccountConnection_Dialog.GameAccountFound_Info, social.Name), socialUserData, social)));
            AddCompactControl(background.AddChild(new SpacingControl(0, 12)));

            textBlock1 = GetSecondTextControl();
            AddCompactControl(background.AddChild(textBlock1));

            AddCompactControl(background.AddChild(new SpacingControl(0, 6)));

            // True shows GameAccountFound_Text1; false shows GameAccountFound_Warning.
            bool isAccountSaved = Data.Get<bool>("isAccountSaved");
            textBlock1 = GetThirdTextControl(isAccountSaved);
            AddCompactControl(background.AddChild(textBlock1));

            AddCompactControl(background.AddChild(new SpacingControl(0, 12)));
            
            DynamicControl layout = AddCompactControl(background.AddChild(new HorizontalLayout(HorizontalAnchor.Center)));
            var button = new CommonButton("Common/RedBigButton", Language.Common.Restore, true);
            button.Clicked += YesClickedHandler;
            layout.AddChild(button);
            AddButtonsSpacing(layout);
            button = new CommonButton("Common/GreyBigButton", Language.Common.Cancel, true);
            button.Clicked += NoClickedHandler;
            layout.AddChild(button);
            AddCompactControl(background.AddChild(new SpacingControl(0, 21)));
        }

        protected virtual void AddSpacingAfterFirstText(DynamicControl bg)
        {
            AddCompactControl(bg.AddChild(new SpacingControl(0, 2)));
        }

        protected virtual DynamicControl AddButtonsSpacing(DynamicControl h)
        {
            return h.AddChild(new SpacingControl(34));
        }

        protected virtual DynamicControl AddBackground()
        {
            return AddChild<BackgroundControl>();
        }

        protected virtual DynamicControl GetFirstTextControl()
        {
            return new TextBlock1("[DCA563]" + Language.GameAccountConnection_Dialog.GameAccountFound_Text);
        }

        protected virtual DynamicControl GetSecondTextControl()
        {
            return new TextBlock1(string.Format("[DCA563] "+Language.GameAccountConnection_Dialog.GameAccountFound_RestoreProgress+" [-]"));
        }

        protected virtual DynamicControl GetThirdTextControl(bool isAccountSaved)
        {
            // The text is wrapped in a [..] opening tag and closed with [-].
            return new TextBlock2(string.Format("[FFF5B6]"+(isAccountSaved ? Language.GameAccountConnection_Dialog.GameAccountFound_Text1 : Language.GameAccountConnection_Dialog.GameAccountFound_Warning)+"[-]"));
        }

        void YesClickedHandler()
        {
            // Plays the click sound, then runs the optional "yesCallback". If it is missing, only
            // the sound plays.
            SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
            var yes = Data.Get<Action>("yesCallback");
            if(yes != null)
                yes();
        }

        void NoClickedHandler()
        {
            // Same as the Restore handler, but for "noCallback". The caption's close button uses
            // this handler as well.
            SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
            var no = Data.Get<Action>("noCallback");
            if(no != null)
                no();
        }
    }
}
