/*
 * Connects the game's socket server to the rest of the client. The constructor subscribes private
 * handlers to incoming notice codes. Each handler turns the payload into a data object or a number
 * and raises the matching event, while the public methods build outgoing requests. A handler
 * raises its event only when something is subscribed, so a notice nobody listens to is dropped.
 * Outgoing traffic takes three routes: RequestBuilder requests through the base class's Send or
 * SendAndWait, a hand-built ping string through CoreBase.Server, and the login object straight
 * through CoreBase.Socket.
 */
namespace Server
{
    public class GamePlugin : BasePlugin
    {
        /// <summary>
        /// Event codes shared with the server. The constructor binds some of them to incoming
        /// handlers, and the request methods put others into outgoing messages as the event name.
        /// </summary>
        public const string GAME_START = "gam.stt";
        public const string SERVER_TIME = "srv.tim";
        public const string SUCCESS_CHANGES = "act.gch";
        public const string DAILY_BONUS_UPDATED = "lct.add";
        public const string REQUEST_DAILY_BONUS = "act.lcr";
        public const string DAILY_BONUS_ADDED = "lcp.rew";
        public const string DAILY_LOGIN_BONUS_GET_AWARD = "act.dlo";
        public const string CHECK_MONEY = "act.pmn";
        public const string TUTORIAL_STEP = "tut.upd";
        public const string TUTORIAL_STEP_ACTION = "act.tut";
        public const string RATING_UPDATE = "rtn.upd";
        public const string RATING_GET_LIST_TOURNAMENT = "act.rtw";
        public const string RATING_GET_LIST_WINNERS = "act.rtn";
        public const string RATING_GET_LIST_TOTAL = "act.rtt";
        public const string RATING_GET_LIST_ALLIANCE = "act.rat";
        public const string RATING_LIST_TOURNAMENT = "rtn.rtw";
        public const string RATING_LIST_WINNERS = "rtn.rtn";
        public const string RATING_LIST_TOTAL = "rtn.rtt";
        public const string RATING_LIST_ALLIANCE = "rtn.alt";
        public const string SHOW_NEWS = "usr.nws";
        public const string NEWS_READ_IDS_BEFORE = "usr.rns";
        public const string NEWS_READ = "act.nws";
        public const string ALLOW_REINFORCE = "act.rcp";
        public const string ALLOW_REINFORCE_UPDATE = "rac.upd";
        public const string FACEBOOK_SIGNED_REQUEST = "act.fbp";
        public const string SERVER_PING = "usr.png";
        public const string USER_SESSION = "usr.sid";
        public const string USER_SESSIONS_COUNT = "usr.vsc";
        public const string DAILY_LOGIN_BONUS_ADD = "dlo.add";
        public const string STUDY_LOCATION_POINT = "std.pnt";
        public const string GAME_STEP_STATISTIC = "bot.gsp";
        public const string VISIBLE_PROPOSAL_STATISTIC = "bot.pvd";
        public const string SEND_PROMO_CODE = "act.prm";
        public const string GET_PROMO_AWARD = "prm.suc";

        public event EmptyHandler GameStarted;
        public event ParameterHandler<Data.DailyBonusData> DailyBonusUpdated;
        public event ParameterHandler<SocketEventData> UserSession;
        public event ParameterHandler<Data.DailyBonusPresentData> DailyBonusAdded;
        public event ParameterHandler<SocketEventData> UserSessionsCountRecieved;
        public event ParameterHandler<Point> StudyLocationPointRecieved;
        public event ParameterHandler<int> DailyLoginBonusAdded;
        public event ParameterHandler<int> ServerTimeRecieved;
        public event ParameterHandler<SocketEventData> PromoRewardRecieved;

        /// <summary>
        /// The server argument is used only to register listeners; nothing in this class removes
        /// them. Sending goes through base members and CoreBase instead.
        /// </summary>
        public GamePlugin(ServerController server) : base()
        {
            server.AddServerEventListener(GAME_START, GameStartedHandler);
            server.AddServerEventListener(DAILY_BONUS_UPDATED, DailyBonusUpdatedHandler);
            server.AddServerEventListener(DAILY_BONUS_ADDED, DailyBonusBonusAddedHandler);
            server.AddServerEventListener(USER_SESSION, UserSessionHandler);
            server.AddServerEventListener(STUDY_LOCATION_POINT, StudyLocationPointHandler);
            server.AddServerEventListener(DAILY_LOGIN_BONUS_ADD, DailyLoginBonusAddHandler);
            server.AddServerEventListener(USER_SESSIONS_COUNT, UserSessionsCountHandler);
            server.AddServerEventListener(SERVER_TIME, ServerTimeHandler);
            server.AddServerEventListener(GET_PROMO_AWARD, GetPromoAward);
        }

        /// <summary>
        /// Unlike the other handlers, this one also passes the receive time to the data object
        /// along with the payload.
        /// </summary>
        void DailyBonusUpdatedHandler(SocketEventData data)
        {
            if (DailyBonusUpdated != null)
                DailyBonusUpdated(new Data.DailyBonusData(data.Data, data.ReceiveTime));
        }

        void DailyBonusBonusAddedHandler(SocketEventData data)
        {
            if (DailyBonusAdded != null)
                DailyBonusAdded(new Data.DailyBonusPresentData(data.Data));
        }

        /// <summary>
        /// Besides raising an event, this writes shared state: the user's promo present list, which
        /// other code can read after the event fires.
        /// </summary>
        public void GetPromoAward(SocketEventData data)
        {
            // Clearing first makes each award notice replace the list rather than add to it.
            CoreBase.Game.User.PromoAwardPresents.Clear();

            // With SimpleJSON, a missing or non-array "prs" gives a null array, so the list is
            // left empty.
            SimpleJson.JSONArray presents = data.Data["prs"].AsArray;
            if (presents != null)
            {
                foreach (SimpleJson.JSONNode pr in presents)
                    CoreBase.Game.User.PromoAwardPresents.Add(new Data.PresentData(pr));
            }

            // The event still fires when no presents were parsed, and subscribers get the raw
            // notice rather than the list.
            if (PromoRewardRecieved != null)
                PromoRewardRecieved(data);
        }

        void ServerTimeHandler(SocketEventData data)
        {
            // The current server time is the value under "t" plus the whole seconds since the
            // notice arrived. For example, t = 1000 received 2.7 s ago gives 1000 + 2 = 1002,
            // because the cast truncates.
            int serverTime = data.Data["t"].AsInt;
            System.TimeSpan span = System.DateTime.Now - data.ReceiveTime;
            if (ServerTimeRecieved != null)
                ServerTimeRecieved(serverTime + (int)span.TotalSeconds);
        }

        void DailyLoginBonusAddHandler(SocketEventData data)
        {
            if (DailyLoginBonusAdded != null)
                DailyLoginBonusAdded(data.Data["bid"].AsInt);
        }

        void GameStartedHandler(SocketEventData data)
        {
            if (GameStarted != null)
                GameStarted();
        }

        void DailyBonusGetAwardHandler(SocketEventData data)
        {
        }

        void UserSessionHandler(SocketEventData data)
        {
            if (UserSession != null)
                UserSession(data);
        }

        void StudyLocationPointHandler(SocketEventData data)
        {
            if (StudyLocationPointRecieved != null)
                StudyLocationPointRecieved(new Point(data.Data["x"].AsInt, data.Data["y"].AsInt, 0));
        }

        void UserSessionsCountHandler(SocketEventData data)
        {
            if (UserSessionsCountRecieved != null)
                UserSessionsCountRecieved(data);
        }

        public void Ping()
        {
            // The message is built by string concatenation with single quotes instead of
            // RequestBuilder: a one-element array holding only the event code.
            CoreBase.Server.SendGameMessage("[{'e':'" + GamePlugin.SERVER_PING + "'}]");
        }

        public void SendGameStep(int value)
        {
            // The statistics messages use Send, while the player actions below use SendAndWait.
            Send(RequestBuilder.Build(GAME_STEP_STATISTIC, null).AddParam("gsp",value));
        }

        public void SendVisibleOffer(int value)
        {
            Send(RequestBuilder.Build(VISIBLE_PROPOSAL_STATISTIC, null).AddParam("pid", value));
        }

        public void SendPromoCode(string value)
        {
            SendAndWait(RequestBuilder.Build(SEND_PROMO_CODE, null).AddParam("p", value));
        }

        public void RequestDailyBonus(Braredex.Vikings.Server.API.Dictionary.CityType type)
        {
            // The city type goes out as its integer enum value under "cid", so reordering the enum
            // changes what the server receives.
            SendAndWait(RequestBuilder.Build(GamePlugin.REQUEST_DAILY_BONUS, null).AddParam("cid", (int)type));
        }

        public void DailyLognBonusGetAward()
        {
            SendAndWait(RequestBuilder.Build(GamePlugin.DAILY_LOGIN_BONUS_GET_AWARD, null));
        }

        public void RequestChanges()
        {
            SendAndWait(RequestBuilder.Build(GamePlugin.SUCCESS_CHANGES, null));
        }

        /// <summary>
        /// Builds the login message in one JSON object: the user id and token from the balancer
        /// data, the dictionary version, language and locale, device and advertising identifiers,
        /// OS and model, app package and version, time zone and accounts.
        /// </summary>
        public void Authenticate()
        {
            SimpleJson.JSONClass jsonClass = new SimpleJson.JSONClass();
            jsonClass["e"] = "usr.atn";
            jsonClass["uid"] = CoreBase.Game.BalancerData.UserId;
            jsonClass["tn"] = CoreBase.Game.BalancerData.Token;
            jsonClass["d"] = CoreBase.Game.Dictionary.Version;
            jsonClass["nid"] = "AN";
            jsonClass["loc"] = DataHelper.GetLanguage();
            jsonClass["dli"] = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            // When the tracker instance does not exist, an empty advertising id is sent rather
            // than leaving the key out.
            jsonClass["dai"] = BackofficeTracker.instance != null ? BackofficeTracker.instance.AdvetisingId : string.Empty;
            jsonClass["pv"] = UnityEngine.SystemInfo.operatingSystem;
            jsonClass["dn"] = UnityEngine.SystemInfo.deviceModel;
            jsonClass["dc"] = LanguageInitializer.systemLanguage();

            string packageName = string.Empty;
            packageName = "com.braredex.vikings";

            jsonClass["cn"] = packageName;
            jsonClass["cv"] = CoreBase.Params.VersionValue;
            // The "zzz" format gives the local UTC offset with sign, hours and minutes, so a +3
            // hour zone is sent as "UTC+03:00".
            jsonClass["tmz"] = string.Format("UTC{0}", System.DateTimeOffset.Now.ToString("zzz"));

            string type = "com.google";
            jsonClass["gpa"] = BackofficeTracker.GetAndroidAccounts(type);

            // Wrapped in brackets so that, like the ping, the payload is a JSON array of one event
            // object.
            CoreBase.Socket.Send(0, "[" + (string)jsonClass + "]");
        }
    }
}
