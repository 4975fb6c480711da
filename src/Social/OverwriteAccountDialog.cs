/*
 * Confirmation dialog shown when a game account is found for a social network. It compares that
 * account with the current player and offers to replace it or cancel. CreateControls stacks a
 * caption, text, an AccountInfo for the social account, more text, an AccountInfo for the current
 * player and two buttons onto a background. Spacing, colors and the second text come from virtual
 * hooks that subclasses can override. Data supplies "social", "user", "yesCallback" and
 * "noCallback".
 */
using System;
using UnityEngine;

namespace Social
{
    public class OverwriteAccountDialog : CompactDialog
    {
        public OverwriteAccountDialog()
            : base(null)
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            _useFullRect = true;

            var caption = new DialogCaptionControl();
            caption.Text = Language.GameAccountConnection_Dialog.GameAccountFound_Caption;
            // Closing through the caption counts as Cancel and runs "noCallback".
            caption.CloseClicked += NoClickedHandler;
            AddCompactControl(AddChild(caption));

            var background = AddBackground();
            AddUpSpacing(background);

            Data.SocialNetwork social = Data.Get<Data.SocialNetwork>("social");
            string socialName = social != null ? social.Name : "(NULL)";
            // Format places the color in {1} and the name in {0}. For example, name N with color C
            // gives "[C]N[-]".
            string coloredSocialName = string.Format(@"[{1}]{0}[-]", socialName, GetSocialNameColor());

            DynamicControl textBlock1 = new TextBlock1("[" + GetTextBlock1Color() + "]" + string.Format(Language.GameAccountConnection_Dialog.GameAccountFound_AccountLinkedToGame, coloredSocialName) + "[-]");
            AddCompactControl(background.AddChild(textBlock1));

            AddSpacingAfterFirstText(background);

            Data.Social.UserData user = Data.Get<Data.Social.UserData>("user");
            // Without a "user" entry, a default UserData is used, and GetMe compares the current
            // player against that default.
            var socialUserData = user != null ? new AccountInfo.UserData(user, social.AvatarUrl) : default(AccountInfo.UserData);
            AddCompactControl(background.AddChild(IoCSetup.Resolve<AccountInfo>(string.Format(Language.GameAccountConnection_Dialog.GameAccountFound_Info, socialName), socialUserData, social)));

            AddSpacingAfterFirstAccount(background);

            textBlock1 = GetSecondTextControl();
            AddCompactControl(background.AddChild(textBlock1));

            // The current player's data is built against the social account's data, so the
            // highlight flags mark where the two differ.
            AddCompactControl(background.AddChild(IoCSetup.Resolve<AccountInfo>(Language.GameAccountConnection_Dialog.GameAccountFound_CurrentGameInfo, GetMe(socialUserData))));

            AddSpacingBeforeButtons(background);

            DynamicControl layout = AddCompactControl(background.AddChild(new HorizontalLayout(HorizontalAnchor.Center)));
            var button = new CommonButton("Common/RedBigButton", Language.Common.ReplaceBtn, true);
            button.Clicked += YesClickedHandler;
            layout.AddChild(button);
            AddButtonsSpacing(layout);
            button = new CommonButton("Common/GreyBigButton", Language.Common.Cancel, true);
            button.Clicked += NoClickedHandler;
            layout.AddChild(button);

            AddBottomSpacing(background);
        }

        protected virtual DynamicControl AddButtonsSpacing(DynamicControl h)
        {
            return h.AddChild(new SpacingControl(34));
        }

        void YesClickedHandler()
        {
            // Plays the click sound, then runs the optional callback. If the callback is missing,
            // only the sound plays.
            SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
            var yes = Data.Get<Action>("yesCallback");
            if(yes != null)
                yes();
        }

        void NoClickedHandler()
        {
            SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
            var no = Data.Get<Action>("noCallback");
            if(no != null)
                no();
        }

        AccountInfo.UserData GetMe(AccountInfo.UserData other)
        {
            var result = new AccountInfo.UserData();
            User user = CoreBase.Game.User;
            CityData city = user.CurrentCity;
            result.Username = user.Name;
            result.Power = user.Power;
            result.Castle = city.Castle.Level;
            result.Kingdom = city.KingdomId;
            result.RegisterTime = user.RegisterTime;
            result.VisitTime = user.ConnectTime;
            result.AvatarUrl = CoreBase.Game.User.Avatar;
            result.HighlightPower = result.Power < other.Power;
            result.HighlightCastle = result.Castle < other.Castle;
            result.HighlightKingdom = result.Kingdom != other.Kingdom;
            result.HighlightStart = result.RegisterTime.Year != other.RegisterTime.Year || result.RegisterTime.Month != other.RegisterTime.Month || result.RegisterTime.Day != other.RegisterTime.Day;
            return result;
        }

        protected virtual DynamicControl AddBackground()
        {
            return AddChild<BackgroundControl>();
        }

        protected virtual void AddSpacingBeforeButtons(DynamicControl bg)
        {
            AddCompactControl(bg.AddChild(new SpacingControl(0, 9)));
        }

        protected virtual void AddSpacingAfterFirstText(DynamicControl bg)
        {
            AddCompactControl(bg.AddChild(new SpacingControl(0, 5)));
        }

        protected virtual void AddUpSpacing(DynamicControl bg)
        {
            AddCompactControl(bg.AddChild(new SpacingControl(0, 22)));
        }
        
        protected virtual void AddSpacingAfterFirstAccount(DynamicControl bg)
        {
            AddCompactControl(bg.AddChild(new SpacingControl(0, 12)));
        }

        protected virtual void AddBottomSpacing(DynamicControl bg)
        {
            AddCompactControl(bg.AddChild(new SpacingControl(0, 21)));
        }

        /// <summary>
        /// The color strings from these two hooks are placed inside [..] tags around the dialog
        /// text.
        /// </summary>
        protected virtual string GetTextBlock1Color()
        {
            return SocialPanel.TEXT_COLOR;
        }

        protected virtual string GetSocialNameColor()
        {
            return SocialPanel.SOCIAL_NAME_COLOR;
        }

        protected virtual DynamicControl GetSecondTextControl()
        {
            return new TextBlock1("[" + GetTextBlock1Color() + "]" + Language.GameAccountConnection_Dialog.GameAccountFound_ReplaceAccount + "[-]");
        }
    }
}
