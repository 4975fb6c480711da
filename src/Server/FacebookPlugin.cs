/*
 * Links the player's account to a Facebook profile and reports the server's answers. The
 * constructor registers handlers for six keys. ADD, HAS_FB_ID and CHANGE_USER_ID raise
 * parameterless events and discard the message payload. The three association outcome keys wrap
 * the message in FacebookEventData for their events. Add, ChangeLoginID and UseFBAvatar send
 * requests through SendAndWait. ADD and CHANGE_USER_ID are both sent and listened for, and
 * USE_FB_AVATAR is only sent.
 */
using System;
using Data;
using Server;

namespace Server
{
    public class FacebookPlugin : BasePlugin
    {
        /// <summary>
        /// All seven keys are declared in one const statement, so each added key needs a comma
        /// before the final semicolon.
        /// </summary>
        public const String ADD                 = "fbc.add2",
                            USE_FB_AVATAR       = "fba.upd",
                            CHANGE_USER_ID      = "fba.awp",
                            ASSOCIATION_SUCCESS = "fbc.sca",
                            ALREADY_ASSOCIATED  = "fbc.ara",
                            OTHER_ASSOCIATED    = "fbc.apa",
                            HAS_FB_ID           = "fbc.cnl";

        #region Events

        /// <summary>
        /// The EmptyHandler events carry no data. The ParameterHandler events carry
        /// FacebookEventData built from the incoming message.
        /// </summary>
        public event EmptyHandler                       OnAdd;
        public event ParameterHandler<FacebookEventData> OnSuccessAssociation;
        public event ParameterHandler<FacebookEventData> OnAlreadyAssociated;
        public event ParameterHandler<FacebookEventData> OnOtherAssociated;
        public event EmptyHandler                       OnHasFacebookId;
        public event EmptyHandler                       ChangeUserId;

        #endregion

        #region Constructor

        /// <summary>
        /// USE_FB_AVATAR is the one declared key that gets no listener here.
        /// </summary>
        public FacebookPlugin(ServerController server)
            : base()
        {
            server.AddServerEventListener(ADD, AddHandler);
            server.AddServerEventListener(ASSOCIATION_SUCCESS, AssociationSuccessHandler);
            server.AddServerEventListener(ALREADY_ASSOCIATED, AlreadyAssociatedHandler);
            server.AddServerEventListener(OTHER_ASSOCIATED, OtherAssociatedHandler);
            server.AddServerEventListener(HAS_FB_ID, HasFacebookIdHandler);
            server.AddServerEventListener(CHANGE_USER_ID, ChangeUserIdHandler);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Raised when a CHANGE_USER_ID message arrives, which is also the key ChangeLoginID sends.
        /// </summary>
        private void ChangeUserIdHandler(SocketEventData data)
        {
            if (ChangeUserId != null)
                ChangeUserId();
        }

        private void AddHandler(SocketEventData data)
        {
            if (OnAdd != null)
                OnAdd();
        }

        /// <summary>
        /// Success, already associated and other associated differ only in which event receives the
        /// FacebookEventData.
        /// </summary>
        private void AssociationSuccessHandler(SocketEventData data)
        {
            if (OnSuccessAssociation != null)
                OnSuccessAssociation(new FacebookEventData(data));
        }

        private void AlreadyAssociatedHandler(SocketEventData data)
        {
            if (OnAlreadyAssociated != null)
                OnAlreadyAssociated(new FacebookEventData(data));
        }

        private void OtherAssociatedHandler(SocketEventData data)
        {
            if (OnOtherAssociated != null)
                OnOtherAssociated(new FacebookEventData(data));
        }

        /// <summary>
        /// Like AddHandler, it ignores the message contents and only signals that the key arrived.
        /// </summary>
        private void HasFacebookIdHandler(SocketEventData data)
        {
            if (OnHasFacebookId != null)
                OnHasFacebookId();
        }

        #endregion

        #region Requests

        /// <summary>
        /// Every optional field is sent even when left at its default, so the server always
        /// receives all ten fields. Omitted text fields go out as empty strings, and birthday and
        /// friendsCount go out as 0.
        /// </summary>
        public void Add(String facebookId, string accessToken, String userName = "", long birthday = 0, String city = "", String country = "", String email = "", String gender = "", int friendsCount = 0, String avatarURL = "")
        {
            SendAndWait(RequestBuilder.Build(ADD)
                                      .AddParam("fid", facebookId)
                                      .AddParam("fat", accessToken)
                                      .AddParam("fn", userName)
                                      .AddParam("bd", birthday)
                                      .AddParam("ct", city)
                                      .AddParam("cnt", country)
                                      .AddParam("em", email)
                                      .AddParam("gr", gender)
                                      .AddParam("fc", friendsCount)
                                      .AddParam("avu", avatarURL));
        }

        /// <summary>
        /// Sends the new login id under "lid", using the same key this plugin listens to for
        /// ChangeUserId.
        /// </summary>
        public void ChangeLoginID(string lid)
        {
            SendAndWait(RequestBuilder.Build(CHANGE_USER_ID).AddParam("lid", lid));
        }

        /// <summary>
        /// The flag is sent as 1 or 0 under "av". Since it defaults to false, calling with only a
        /// facebookId sends 0.
        /// </summary>
        public void UseFBAvatar(String facebookId, bool useFBAvatar = false)
        {
            SendAndWait(RequestBuilder.Build(USE_FB_AVATAR)
                                      .AddParam("av", useFBAvatar ? 1 : 0)
                                      .AddParam("fid", facebookId));
        }

        #endregion
    }
}
