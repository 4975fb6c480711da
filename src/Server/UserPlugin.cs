/*
 * Turns user-related server messages into typed C# events and sends user requests. The constructor
 * registers one handler per subscribed action with the ServerController. When a message arrives,
 * the handler reads a few payload keys, converts them to ints, doubles, strings or data objects
 * such as UserData and BookmarkEventData, and raises the matching event. If nobody has subscribed,
 * the handler does nothing. The public request methods build an action with RequestBuilder, attach
 * short parameter keys and send it through SendAndWait.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;

namespace Server
{
    public class UserPlugin : BasePlugin
    {
        /// <summary>
        /// Action strings that are matched against incoming messages and used to build requests.
        /// Some "act." actions, such as USER_CHANGE_NAME and USER_DELETE_PROFILE, are both sent as
        /// requests and registered as incoming actions.
        /// </summary>
        public const string USER_UPDATE = "usr.upd";
        public const string USER_LEVEL_UPDATE = "usr.lvl";
        public const string USER_PROFILE = "usr.prf";
        public const string MONEY_UPDATE = "usr.mny";
        public const string LOYALTY_POINTS_UPDATE = "usr.lpn";
        public const string SETTINGS_UPDATE = "usr.uss";
        public const string ACHIEVEMENTS_UPDATE = "acv.upd";
        public const string ACHIEVEMENTS_LEVEL_UP = "acv.lvu";
        public const string BOOST_ADD = "bst.add";
        public const string BOOST_UPDATE = "bst.upd";
        public const string BOOST_DELETE = "bst.del";
        public const string SETTINGS_SUCCESS = "act.uss";
        public const string BOOKMARK_ADD = "bkm.add";
        public const string BOOKMARK_UPDATE = "bkm.upd";
        public const string BOOKMARK_REMOVE = "bkm.del";
        public const string BOOKMARK_QUANTITY_UPDATE = "bkq.upd";
        public const string BOOKMARK_SUCCESS_ADD = "act.bka";
        public const string BOOKMARK_SUCCESS_UPDATE = "act.bku";
        public const string BOOKMARK_SUCCESS_REMOVE = "act.bkd";
        public const string CONTACT_ADD = "cnt.add";
        public const string CONTACT_UPDATE = "cnt.upd";
        public const string CONTACT_REMOVE = "cnt.del";
        public const string CONTACT_SUCCESS_ADD = "act.cna";
        public const string CONTACT_SUCCESS_UPDATE = "act.cnr";
        public const string CONTACT_SUCCESS_REMOVE = "act.cnd";
        public const string USER_LOCATION_ADD = "lcn.add";
        public const string USER_LOCATION_REMOVE = "lcn.del";
        public const string USER_SUCCESS_LOCATION_REMOVE = "act.lcd";
        public const string USER_ADMIN = "usr.adm";

        public const string USER_FIRST_DEPOSIT_ADD = "dof.add";
        public const string USER_FIRST_DEPOSIT_DELETE = "dof.del";

        public const string USER_CHECK_FIRST_DEPOSIT = "act.dor";

        public const string USER_GET_FRIEND= "act.frd";
        public const string USER_FRIEND_UPDATE = "frd.upd";
        public const string USER_FRIEND_NOT_EXISTS = "frd.nex";

        public const string USER_LEGEND_ACHIEVES_UPDATE = "lac.upd";

        public const string USER_PAYMANT_ACTIONS_ADD = "pa.add";
        public const string USER_PAYMANT_ACTIONS_DELETE = "pa.del";
        public const string USER_PAYMANT_ACTIONS_CHECK = "act.par";

        public const string USER_HELP_SHARE_ADD = "hlp.add";
        public const string USER_HELP_SHARE_REMOVE = "hlp.rmv";
        public const string USER_HELP_SHARE_CHECK = "act.hlu";

        public const string USER_DIGNITY_POSITIV_ADD = "dgp.add";
        public const string USER_DIGNITY_NEGATIV_ADD = "dgn.add";
        public const string USER_DIGNITY_POSITIV_REMOVE = "dgp.del";
        public const string USER_DIGNITY_NEGATIV_REMOVE = "dgn.del";
        public const string OTHER_USER_DIGNITY_POSITIVE = "usr.dgp";
        public const string OTHER_USER_DIGNITY_NEGATIVE = "usr.dgn";

        public const string MAX_ARMORS_GET = "inv.add";
        public const string MAX_ARMORS_UPDATE = "inv.upd";

        public const string USER_CHANGE_NAME = "act.unm";
        public const string USER_CHANGE_AVATAR = "act.uph";

	    public const string USER_POWER_UPDATE = "pwr.upd";		

        public const string USER_DELETE_PROFILE = "act.urm";	

        /// <summary>
        /// USER_VIP_ADD, USER_VIP_UPDATE, USER_VIP_REMOVE and USER_VIP_BUY hold the same strings as
        /// VipStatusPlugin's constants. The listeners for those actions are registered by
        /// VipStatusPlugin, not by this class.
        /// </summary>
        public const string USER_VIP_POINTS = "usr.vpp";
		public const string USER_VIP_ADD = "vps.add";
        public const string USER_VIP_UPDATE = "vps.upd";
		public const string USER_VIP_REMOVE = "vps.del";
		public const string USER_VIP_BUY = "act.vps";		

        public const string PROMOTION_ADD = "prm.add";
        public const string PROMOTION_REMOVE = "prm.del";		

        public const string FIRST_BONUS_ADD = "fbn.add";
        public const string FIRST_BONUS_REMOVE = "fbn.del";

        public const string USER_RATE_US = "usr.rtu";
        public const string RATE_US = "act.rtu";

        public const string REGISTER_TIME = "usr.rnd";
        /// <summary>
        /// Registration is keyed only by action string, so any other plugin that registers one of
        /// these actions receives the same messages as well.
        /// </summary>
        public UserPlugin(ServerController server)
        {
            server.AddServerEventListener(USER_UPDATE, UserUpdateHandler);
            server.AddServerEventListener(USER_PROFILE, UserProfileHandler);
            // An incoming message with the same action as the DeleteProfile request is routed to
            // DeleteProfileHandler.
            server.AddServerEventListener(USER_DELETE_PROFILE, DeleteProfileHandler);
            server.AddServerEventListener(MONEY_UPDATE, UserMoneyHandler);
            server.AddServerEventListener(LOYALTY_POINTS_UPDATE, UserLoyaltyPointsHandler);
            server.AddServerEventListener(USER_LEVEL_UPDATE, UserLevelUpdateHandler);

            server.AddServerEventListener(BOOST_ADD, BoostAddHandler);
            server.AddServerEventListener(BOOST_UPDATE, BoostUpdateHandler);
            server.AddServerEventListener(BOOST_DELETE, BoostDeleteHandler);
            server.AddServerEventListener(USER_POWER_UPDATE, UserPowerUpdateHandler);
            // Name and avatar changes use their request actions as incoming actions too. The
            // handlers read "fn" and "uph" respectively.
            server.AddServerEventListener(USER_CHANGE_NAME, UserNameUpdateHandler);
            server.AddServerEventListener(USER_CHANGE_AVATAR, UserAvatarUpdateHandler);

            server.AddServerEventListener(BOOKMARK_ADD, BookmarkAddHandler);
            server.AddServerEventListener(BOOKMARK_UPDATE, BookmarkUpdateHandler);
            server.AddServerEventListener(BOOKMARK_REMOVE, BookmarkRemoveHandler);
            server.AddServerEventListener(BOOKMARK_QUANTITY_UPDATE, BookmarkQuantityUpdateHandler);

            server.AddServerEventListener(USER_RATE_US, UserRateUsHandler);

            server.AddServerEventListener(MAX_ARMORS_GET, MaxArmorsGetHandler);
            server.AddServerEventListener(MAX_ARMORS_UPDATE, MaxArmorsUpdateHandler);

            server.AddServerEventListener(REGISTER_TIME, RegisterTimeHandler);
            
        }

        /// <summary>
        /// Each handler checks for subscribers first, so when an event has none, its payload is
        /// never read or converted.
        /// </summary>
        public event ParameterHandler<int> XpChanged;
        public event ParameterHandler<int> LevelChanged;
        public event ParameterHandler<int> MoneyChanged;
        public event ParameterHandler<int> LoyaltyPointsChanged;
        public event Parameter2Handler<double, double> PowerChanged;
        public event UpdateHandler<ArrayData<BoostData>> BoostChanged;
        public event ParameterHandler<UserData> UserProfileChanged;
        public event UpdateHandler<BookmarkEventData> BookmarkChanged;
        public event ParameterHandler<int> BookmarkQuantityUpdate;
        public event ParameterHandler<int> RateUsRequired;
        public event ParameterHandler<int> MaxArmorsGet;
        public event ParameterHandler<int> MaxArmorsUpdate;

        public event ParameterHandler<string> NameUpdate;
        public event ParameterHandler<string> AvatarUpdate;
        public event ParameterHandler<uint> RegisterTime;


        private void RegisterTimeHandler(SocketEventData data)
        {
            if(RegisterTime != null)
                RegisterTime(data.Data["r"].AsUInt);
        }

        #region HANDLERS
        private void UserNameUpdateHandler(SocketEventData data)
        {
            if (NameUpdate != null)
                NameUpdate(data.GetString("fn"));
        }

        private void UserAvatarUpdateHandler(SocketEventData data)
        {
            if (AvatarUpdate != null)
                AvatarUpdate(data.GetString("uph"));
        }

		private void MaxArmorsGetHandler(SocketEventData data)
		{
			if (MaxArmorsGet != null)
				MaxArmorsGet(data.GetInt("i"));
		}

		private void MaxArmorsUpdateHandler(SocketEventData data)
		{
			if (MaxArmorsUpdate != null)
				MaxArmorsUpdate(data.GetInt("i"));
		}

        private void UserPowerUpdateHandler(SocketEventData data)
        {
            if (PowerChanged != null)
                PowerChanged(data.Data["v"].AsDouble, data.Data["qp"].AsDouble);
        }
        
        private void DeleteProfileHandler(SocketEventData data)
        {
            // No event is raised here. Any message with this action calls
            // CoreBase.Instance.BeginGame whatever its payload holds.
            CoreBase.Instance.BeginGame();
        }
        
        private void UserUpdateHandler(SocketEventData data)
        {
            // Both fields are optional, and each one present raises its own event, xp first. For
            // example, a payload with only xp=120 raises XpChanged(120) and no LevelChanged.
            // LevelChanged is also raised by USER_LEVEL_UPDATE, so subscribers receive level
            // changes from both actions.
            if (data.Data.ContainsKey("xp") && XpChanged != null)
                XpChanged(data.Data["xp"].AsInt);

            if (data.Data.ContainsKey("lvl") && LevelChanged != null)
                LevelChanged(data.Data["lvl"].AsInt);
        }

        private void UserProfileHandler(SocketEventData data)
        {
            // UserData is built from the "usr" node only when someone has subscribed, and every
            // subscriber receives that same instance.
            if (UserProfileChanged != null)
                UserProfileChanged(new UserData(data.Data["usr"]));
        }

        private void UserMoneyHandler(SocketEventData data)
        {
            if (MoneyChanged != null)
                MoneyChanged(data.Data["mny"].AsInt);
        }

        private void UserLoyaltyPointsHandler(SocketEventData data)
        {
            if (LoyaltyPointsChanged != null)
                LoyaltyPointsChanged(data.Data["lpn"].AsInt);
        }

        private void UserLevelUpdateHandler(SocketEventData data)
        {
            if (LevelChanged != null)
                LevelChanged(data.GetInt("lvl"));
        }

        private void BoostAddHandler(SocketEventData data)
        {
            // All three boost actions raise the same BoostChanged event and are told apart by
            // UpdateTypes. The "bst" node is wrapped together with the message's ReceiveTime.
            if (BoostChanged != null)
                BoostChanged(UpdateTypes.Add, new ArrayData<BoostData>(data.Data["bst"], data.ReceiveTime));
        }
        private void BoostUpdateHandler(SocketEventData data)
        {
            if (BoostChanged != null)
                BoostChanged(UpdateTypes.Update, new ArrayData<BoostData>(data.Data["bst"], data.ReceiveTime));
        }
        private void BoostDeleteHandler(SocketEventData data)
        {
            if (BoostChanged != null)
                BoostChanged(UpdateTypes.Remove, new ArrayData<BoostData>(data.Data["bst"], data.ReceiveTime));
        }

        private void BookmarkAddHandler(SocketEventData data)
        {
            // BookmarkEventData is built from the whole message rather than its Data node, and
            // add, update and remove all share one event.
            if(BookmarkChanged != null)
                BookmarkChanged(UpdateTypes.Add, new BookmarkEventData(data));
        }

        private void BookmarkUpdateHandler(SocketEventData data)
        {
            if (BookmarkChanged != null)
                BookmarkChanged(UpdateTypes.Update, new BookmarkEventData(data));
        }

        private void BookmarkRemoveHandler(SocketEventData data)
        {
            if (BookmarkChanged != null)
                BookmarkChanged(UpdateTypes.Remove, new BookmarkEventData(data));
        }

        private void BookmarkQuantityUpdateHandler(SocketEventData data)
        {
            // Reads "bq" without a ContainsKey check, unlike UserUpdateHandler.
            if (BookmarkQuantityUpdate != null)
                BookmarkQuantityUpdate(data.Data["bq"].AsInt);
        }

        private void UserRateUsHandler(SocketEventData data)
        {
            if (RateUsRequired != null)
                RateUsRequired(data.GetInt("t"));
        }

        #endregion HANDLERS


        /// <summary>
        /// The point's X and Y go under "x" and "y", and its Z is sent as "kid". The type goes
        /// under "bt", the name under "n" and the description under "m".
        /// </summary>
        public void AddBookmark(Point point, int type, string name, string description)
        {
            SendAndWait(RequestBuilder.Build(BOOKMARK_SUCCESS_ADD)
                .AddParam("x", point.X)
                .AddParam("y", point.Y)
                .AddParam("bt", type)
                .AddParam("n", name)
                .AddParam("m", description)
                .AddParam("kid", point.Z)
            );
        }

        /// <summary>
        /// Identifies the bookmark by key "bkk". Only type and description are sent, so this
        /// request cannot change the name.
        /// </summary>
        public void UpdateBookmark(int key, int type, string description)
        {
            SendAndWait(RequestBuilder.Build(BOOKMARK_SUCCESS_UPDATE)
                .AddParam("bkk", key)
                .AddParam("bt", type)
                .AddParam("m", description));
        }

        public void RemoveBookmark(int key)
        {
            SendAndWait(RequestBuilder.Build(BOOKMARK_SUCCESS_REMOVE).AddParam("bkk", key));
        }

        /// <summary>
        /// The money flag is sent as 1 or 0 under "m"; for example, ChangeName("Knight", true)
        /// sends fn=Knight and m=1.
        /// </summary>
        public void ChangeName(string name, bool money = false)
        {
            SendAndWait(RequestBuilder.Build(USER_CHANGE_NAME).AddParam("fn", name).AddParam("m", money? 1: 0));
        }

        /// <summary>
        /// Uses the same 1/0 money encoding as ChangeName. The URL goes under "ph", while incoming
        /// avatar updates are read from "uph".
        /// </summary>
        public void ChangeAvatar(string url, bool money = false)
        {
            SendAndWait(RequestBuilder.Build(USER_CHANGE_AVATAR).AddParam("ph", url).AddParam("m", money ? 1 : 0));
        }

        public void DeleteProfile()
        {
            // Sends no parameters. A message with this same action coming from the server restarts
            // the game through DeleteProfileHandler.
            SendAndWait(RequestBuilder.Build(USER_DELETE_PROFILE));
        }

        public void RateUs(int stars, int reason)
        {
            // Stars go under "r" and the reason under "t". Incoming USER_RATE_US messages also
            // carry a "t" value, which is passed to RateUsRequired.
            SendAndWait(RequestBuilder.Build(RATE_US).AddParam("r", stars).AddParam("t", reason));
        }
    }
}
