/*
 * Renders one account summary card from the "Social/AccountInfo" view: a caption, name, power,
 * castle level, kingdom, start and last-visit times, an avatar and an optional social network
 * badge. The nested UserData struct copies a Data.Social.UserData record into display-ready fields
 * plus per-row highlight flags, and the constructor turns each field into an NGUI color-tagged
 * string using GetValueFormat and GetTextColor. Subclasses can override those two methods to
 * change the markup or colors.
 */
using System;
using Data.Social;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

namespace Social
{
    public class AccountInfo : DynamicControl
    {
        #region UserData

        /// <summary>
        /// A plain value copy of the account record; the highlight flags start false, and a caller
        /// sets any of them on its own copy before passing it to AccountInfo, which then paints
        /// that row in the highlight color.
        /// </summary>
        public struct UserData
        {
            #region Fields

            public string Username;
            public double Power;
            public int Castle;
            public int Kingdom;
            public DateTime RegisterTime;
            public DateTime VisitTime;
            public string AvatarUrl;
            public bool HighlightPower;
            public bool HighlightCastle;
            public bool HighlightKingdom;
            public bool HighlightStart;

            #endregion

            #region Constructors

            public UserData(Data.Social.UserData userData, string avatarUrl)
            {
                Username = userData.Username;
                Power = userData.Power;
                Castle = userData.CastleLevel;
                Kingdom = userData.KingdomId;
                // Both times arrive as Unix time and are stored already converted to local
                // DateTime, so AccountInfo only formats them.
                RegisterTime = Helper.ConvertUnixTimeToLocalDateTime(userData.RegisterTime);
                VisitTime = Helper.ConvertUnixTimeToLocalDateTime(userData.VisitTime);
                AvatarUrl = avatarUrl;
                HighlightPower = HighlightCastle = HighlightKingdom = HighlightStart = false;
            }

            #endregion
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Everything is set once here and nothing later re-reads data, so a changed account needs
        /// a new AccountInfo. social may be null, in which case the social badge stays hidden.
        /// </summary>
        public AccountInfo(string caption, UserData data, Data.SocialNetwork social = null)
            : base("Social/AccountInfo")
        {
            Caption = caption;
            Username = data.Username;

            //PowerProps
            PowerValue = String.Format(
                GetValueFormat(),
                Helper.FormatNumberWithSeparator(data.Power, 0, ","),
                GetTextColor(data.HighlightPower)
                );

            // CastleProps
            CastleValue = String.Format(
                GetValueFormat(),
                data.Castle.ToString(),
                GetTextColor(data.HighlightCastle)
                );

            // KingdomProps
            var kingdomName = CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(data.Kingdom)
                                  ? CoreBase.Game.KingdomManager.KingdomsById[data.Kingdom].Name
                                  : "UNDEFINED";
            // kingdomName above comes from KingdomManager.KingdomsById; an id missing from that
            // map shows the literal "UNDEFINED" instead of throwing KeyNotFoundException.
            KingdomValue = String.Format(
                GetValueFormat(),
                kingdomName,
                GetTextColor(data.HighlightKingdom)
                );

            // StartGameProps
            StartGameValue = String.Format(
                GetValueFormat(),
                Helper.ConvertToString(data.RegisterTime, false, true),
                GetTextColor(data.HighlightStart)
                );

            // SyncGame Props
            SyncGameValue = String.Format(
                GetValueFormat(),
                Helper.ConvertToString(data.VisitTime, false, true),
                GetTextColor(false)
                );

            // The last-visit row above ignores the highlight flags and always uses the normal
            // color. The badge is shown only when a social network was passed, and its icon is set
            // only in that case.
            SocialIconVisible = social != null;
            if (social != null)
            {
                SocialIcon = GetSocialIcon(social);
            }

            // Passes the Property object itself, not a texture, so Helper.LoadUserAvatar can fill
            // the bound avatar.
            Helper.LoadUserAvatar(data.AvatarUrl, AvatarProperty);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each display field is an observable Property&lt;T&gt; with a plain wrapper, so assigning
        /// the wrapper updates bound widgets.
        /// </summary>
        private readonly Property<string> _privateCaptionProperty = new Property<string>();
        public Property<string> CaptionProperty { get { return _privateCaptionProperty; } }
        public string Caption
        {
            get { return CaptionProperty.GetValue(); }
            set { CaptionProperty.SetValue(value); }
        }

        private readonly Property<string> _privateUsernameProperty = new Property<string>();
        public Property<string> UsernameProperty { get { return _privateUsernameProperty; } }
        public string Username
        {
            get { return UsernameProperty.GetValue(); }
            set { UsernameProperty.SetValue(value); }
        }

        private readonly Property<string> _privatePowerValueProperty = new Property<string>();
        public Property<string> PowerValueProperty { get { return _privatePowerValueProperty; } }
        public string PowerValue
        {
            get { return PowerValueProperty.GetValue(); }
            set { PowerValueProperty.SetValue(value); }
        }

        private readonly Property<string> _privateCastleValueProperty = new Property<string>();
        public Property<string> CastleValueProperty { get { return _privateCastleValueProperty; } }
        public string CastleValue
        {
            get { return CastleValueProperty.GetValue(); }
            set { CastleValueProperty.SetValue(value); }
        }

        private readonly Property<string> _privateKingdomValueProperty = new Property<string>();
        public Property<string> KingdomValueProperty { get { return _privateKingdomValueProperty; } }
        public string KingdomValue
        {
            get { return KingdomValueProperty.GetValue(); }
            set { KingdomValueProperty.SetValue(value); }
        }

        private readonly Property<string> _privateStartGameValueProperty = new Property<string>();
        public Property<string> StartGameValueProperty { get { return _privateStartGameValueProperty; } }
        public string StartGameValue
        {
            get { return StartGameValueProperty.GetValue(); }
            set { StartGameValueProperty.SetValue(value); }
        }

        private readonly Property<string> _privateSyncGameValueProperty = new Property<string>();
        public Property<string> SyncGameValueProperty { get { return _privateSyncGameValueProperty; } }
        public string SyncGameValue
        {
            get { return SyncGameValueProperty.GetValue(); }
            set { SyncGameValueProperty.SetValue(value); }
        }

        /// <summary>
        /// Unlike the string fields, the avatar is a Texture2D, which is why loading goes through
        /// the property rather than a value.
        /// </summary>
        private readonly Property<Texture2D> _privateAvatarProperty = new Property<Texture2D>();
        public Property<Texture2D> AvatarProperty { get { return _privateAvatarProperty; } }
        public Texture2D Avatar
        {
            get { return AvatarProperty.GetValue(); }
            set { AvatarProperty.SetValue(value); }
        }

        private readonly Property<string> _privateSocialIconProperty = new Property<string>();
        public Property<string> SocialIconProperty { get { return _privateSocialIconProperty; } }
        public string SocialIcon
        {
            get { return SocialIconProperty.GetValue(); }
            set { SocialIconProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateSocialIconVisibleProperty = new Property<bool>();
        public Property<bool> SocialIconVisibleProperty { get { return _privateSocialIconVisibleProperty; } }
        public bool SocialIconVisible
        {
            get { return SocialIconVisibleProperty.GetValue(); }
            set { SocialIconVisibleProperty.SetValue(value); }
        }

        #endregion

        /// <summary>
        /// Argument 0 is the text and 1 the hex color, giving NGUI color markup; for castle level
        /// 12 without highlight the result is "[FFF4B8]12[-]", where [-] ends the color.
        /// </summary>
        protected virtual string GetValueFormat()
        {
            return "[{1}]{0}[-]";
        }

        /// <summary>
        /// Returns one of the two hex constants below; they carry no leading # because
        /// GetValueFormat wraps them in brackets.
        /// </summary>
        protected virtual string GetTextColor(bool highlight)
        {
            return highlight ? TEXT_COLOR_HIGHLIGHT : TEXT_COLOR_NORMAL;
        }

        /// <summary>
        /// Maps the bound service to a short icon name: Facebook to "fb", GameCenter to "gc",
        /// PlayGame to "gp"; any other service also yields "fb".
        /// </summary>
        private string GetSocialIcon(Data.SocialNetwork social)
        {
            switch (social.Service)
            {
                case BindingService.Facebook: 
                    return "fb";
                case BindingService.GameCenter:
                    return "gc";
                case BindingService.PlayGame:
                    return "gp";
                default:
                    return "fb";
            }
        }

        #region Constants Members

        private const string TEXT_COLOR_NORMAL = "FFF4B8";
        private const string TEXT_COLOR_HIGHLIGHT = "DE0F05";

        #endregion
    }
}
