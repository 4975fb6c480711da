/*
 * Connects the alliance features of the game client to the socket server in both directions.
 * Public request methods build a RequestBuilder from an action key plus short named parameters and
 * pass it to Send or SendAndWait, which this class inherits rather than defines. Incoming messages
 * take the reverse path. The constructor maps each message key to a private handler. Each handler
 * wraps the SocketEventData payload, or one named field of it, in a typed object and raises the
 * matching public event when it has subscribers. The class keeps no state besides its events, so
 * data reaches subscribers only for keys registered in the constructor.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

namespace Server
{
	/// <summary>
	/// An instance does nothing on its own until its constructor has run against a
	/// ServerController, because that is the only place listeners are attached; the request methods
	/// below rely on inherited sending and do not touch the events.
	/// </summary>
	public class AlliancePlugin : BasePlugin
	{
		#region Consts

		/// <summary>
		/// ARQ constants are mostly action keys passed to RequestBuilder.Build by the request
		/// methods further down. ARQ_CHECK_NAME, ARQ_CHECK_TAG and ARQ_REMOVE_USER_FROM_ALLIANCE
		/// are also registered as listener keys in the constructor, and ARQ_REQUEST_ADD and
		/// ARQ_REQUEST_UPDATE are used only as listener keys.
		/// </summary>
		public const string ARQ_GET_LIST = "act.all";
		public const string ARQ_SEARCH_LIST = "act.als";
		public const string ARQ_CHECK_NAME = "act.acn";
		public const string ARQ_CHECK_TAG = "act.act";
		public const string ARQ_CREATE = "act.acr";
		public const string ARQ_REMOVE = "act.arm";
		public const string ARQ_GET_INFO = "act.ain";
		public const string ARQ_SEND_REQUEST = "act.asr";
        public const string ARQ_CANCEL_REQUEST = "act.ran";
		public const string ARQ_ACCEPT_USER_REQUEST = "act.arc";
		public const string ARQ_DECLINE_USER_REQUEST = "act.ard";
		public const string ARQ_LEAVE_ALLIANCE = "act.alv";
		public const string ARQ_SEND_REQUEST_TO_USER = "act.aru";
		public const string ARQ_CANCEL_REQUEST_TO_USER = "act.arn";
		public const string ARQ_CONFIRM_REQUEST_TO_USER = "act.rac";
		public const string ARQ_DECLINE_REQUEST_TO_USER = "act.rbc";
		public const string ARQ_REMOVE_USER_FROM_ALLIANCE = "act.afa";
		public const string ARQ_WALL_LIST = "act.wll";
		public const string ARQ_WALL_ADD = "act.wad";
		public const string ARQ_WALL_REMOVE = "act.wrm";
        public const string ARQ_CHANGE_STATUS = "act.acs";
		public const string ARQ_ALLIANCE_REQUESTS = "act.rba";
        public const string ARQ_USER_REQUESTS = "act.rta";
        public const string ARQ_REQUEST_ADD = "ral.add";
        public const string ARQ_REQUEST_UPDATE = "ral.upd";
		public const string ARQ_CHANGE_ROLE = "act.ars";
		public const string ARQ_CHANGE_LEADER = "act.ald";
		public const string ARQ_ALLIANCE_MESSAGE = "act.alm";
		public const string ARQ_CHANGE_NAME_AND_TAG = "act.ara";
		public const string ARQ_CHANGE_DESCRIPTION = "act.ads";
		public const string ARQ_CHANGE_GERB = "act.agb";
		public const string ARQ_ALLIANCE_STATISTICS = "act.ast";
		public const string ARQ_ALLIANCE_MAIL_BATTLE_QUANTITY = "act.abc";
		/// <summary>
		/// Sent only by RequestResearchHelp and RequestConstructHelp, which both flag their
		/// builders SingleInstance before sending.
		/// </summary>
		public const string CREATE_RESEARCH_HELP_REQUEST = "act.hre";
		public const string CREATE_CONSTRUCT_HELP_REQUEST = "act.hrc";

		/// <summary>
		/// ALLIANCE_ITEM_ORDER is both the key AllianceItemOrder sends and a key the constructor
		/// listens on. ALLIANCE_ITEMS_UPDATE and ALLIANCE_MARKET_HISTORY_COUNT are only listened
		/// for.
		/// </summary>
		public const string ALLIANCE_ITEM_ORDER = "act.bic";
		public const string ALLIANCE_ITEM_BUY = "act.bis";
		public const string ALLIANCE_ITEMS_UPDATE = "sit.upd";
		public const string ALLIANCE_MARKET_HISTORY_COUNT = "shc.upd";

		public const string ANC_REMOVED = "ntc.arm";
		public const string ANC_MEMBER_ADD = "ntc.mac";
		public const string ANC_REMOVE_MESSAGE = "ntc.rmc";
		public const string ANC_USER_REQUEST = "ntc.urc";
		public const string ANC_REQUEST_CONFIRMED = "ntc.acd";
		public const string ANC_CONFIRM_FAIL = "ntc.caf";

		/// <summary>
		/// ARS_CHECK_NAME and ARS_CHECK_TAG hold the same strings as ARQ_CHECK_NAME and
		/// ARQ_CHECK_TAG, so the constructor's listeners for these checks sit on the very keys
		/// CheckName and CheckTag send. Changing one of a pair without the other splits request and
		/// reply onto different keys.
		/// </summary>
		public const string ARS_CHECK_NAME = "act.acn";
        public const string ARS_CHECK_TAG = "act.act";
        public const string ARS_DELETE = "aln.rmv";
        public const string ARS_INFO = "aln.inf";
        public const string ARS_LIST = "aln.lst";
        public const string ARS_MEMBER_LIST = "mmb.add";
        public const string ARS_ADD_USER = "mmb.add1";
		public const string ARS_MEMBER_UPDATE = "mmb.upd";
        public const string ARS_REQUEST_ADD = "alr.add";
        public const string ARS_REQUEST_REMOVE = "alr.rmv";
        public const string ARS_REQUEST_UPDATE = "alr.upd";
        public const string ARS_UPDATE = "aln.upd";
		public const string ARS_REQUESTS_BY_ADD = "rba.add";
		public const string ARS_REQUESTS_BY_REMOVE = "rba.rmv";
        public const string ARS_REQUESTS_TO_ADD = "rta.add";
        public const string ARS_REQUESTS_TO_REMOVE = "rta.rmv";
		public const string ARS_ADD_ALLIANCE = "aln.add";
		public const string ARS_WALL_MESSAGE_ADD = "wll.add";
		public const string ARS_WALL_MESSAGE_REMOVE = "wll.rmv";
		public const string ARS_USER_REQUESTS = "rqu.add";
		public const string ARS_ALLIANCE_REQUESTS = "rqa.add";
		public const string ARS_ALLIANCE_STATISTICS = "aln.sts";
		public const string ARS_MAIL_BATTLE_QUANTITY = "bat.cnt";
		public const string ARS_MEMBER_REMOVED = "mmb.del";
		/// <summary>
		/// The remaining constants mix both directions. Those passed to RequestBuilder.Build below
		/// are outgoing action keys. Those passed to AddServerEventListener in the constructor are
		/// incoming message keys.
		/// </summary>
		public const string VALOUR_POINTS_CHANGED = "aln.vpn";
		public const string ALLIANCE_SHOP_HISTORY = "act.shl";
		public const string ALLIANCE_SHOP_HISTORY_ADD = "shi.add";
		public const string ALLIANCE_HELP_REQUEST_ADD = "hur.add";
		public const string ALLIANCE_HELP_REQUEST_DEL = "hur.del";
		public const string ALLIANCE_HELP_REQUEST_UPDATE = "hur.upd";
		public const string CURRENT_USER_HELP_REQUEST_ADD = "hrq.add";
		public const string CURRENT_USER_HELP_REQUEST_UPDATE = "hrq.upd";
		public const string CURRENT_USER_HELP_REQUEST_DEL = "hrq.del";
		public const string UPDATE_HELP_POINTS = "cpn.upd";
		public const string HELP_REQUEST_COMPLETE = "act.hrh";
		public const string LIST_ALL_DIGNITIES = "act.dga";
		public const string LIST_UNUSED_DIGNITIES = "act.dgu";
		public const string ADD_ALL_DIGNITIES = "dga.add";
		public const string ADD_UNUSED_DIGNITIES = "dgu.add";
		public const string SET_DIGNITY = "act.sdg";
		public const string GET_WONDER_STATE = "act.wst";
		public const string UPDATE_WONDER_STATE = "wns.upd";
		public const string DIGNITY_ADD = "dgn.add";
		public const string DIGNITY_REMOVE = "dgn.del";
		public const string REQUEST_WONDER_DEFENDERS = "act.wdf";
		public const string WONDER_DEFENDERS_LIST_RECIEVE = "wnd.def";
		public const string WONDER_DEFENDERS_UPDATE = "wnd.upd";
		public const string REMOVE_WONDER_DEFENDER = "act.rnw";
		public const string ALLIANCE_GIFTS_LIST = "uap.lst";
		public const string ALLIANCE_GIFT_ADD = "uap.add";
		public const string ALLIANCE_GIFT_REMOVE = "uap.rm";

		#endregion

		/// <summary>
		/// Registers one private handler per incoming key. Adding a new server message means adding
		/// a constant, a handler, an event and a line here. A handler that is written but not
		/// registered is never called.
		/// </summary>
		public AlliancePlugin(ServerController server) {
            server.AddServerEventListener(ARQ_CHECK_NAME, CheckNameHandler);
            server.AddServerEventListener(ARQ_CHECK_TAG, CheckTagHandler);
			server.AddServerEventListener(ARS_ADD_ALLIANCE, AddAllianceHandler);
			server.AddServerEventListener(ARS_DELETE, DeleteAllianceHandler);
			server.AddServerEventListener(ARS_INFO, AllianceInfoHandler);
			server.AddServerEventListener(ARS_UPDATE, AllianceUpdateHandler);
			server.AddServerEventListener(ARS_LIST, AllianceListHandler);
        	server.AddServerEventListener(ARS_MEMBER_LIST, AllianceMemberListHandler);
			server.AddServerEventListener(ARS_MEMBER_UPDATE, AllianceMemberUpdateHandler);
			server.AddServerEventListener(ARS_ADD_USER, AllianceAddMemberHandler);
			server.AddServerEventListener(ARS_WALL_MESSAGE_ADD, WallMessageAdd);
			server.AddServerEventListener(ARS_WALL_MESSAGE_REMOVE, WallMessageRemove);
			server.AddServerEventListener(ARQ_REQUEST_ADD, RequestAddHandler);
			server.AddServerEventListener(ARS_REQUESTS_TO_REMOVE, RequestsRemoveHandler);
			server.AddServerEventListener(ARS_REQUESTS_BY_REMOVE, RequestsByRemoveHandler);
			server.AddServerEventListener(ARQ_REQUEST_UPDATE, RequestUpdateHandler);
			server.AddServerEventListener(ARQ_REMOVE_USER_FROM_ALLIANCE, RemoveUserFromAllianceHandler);
			server.AddServerEventListener(ARS_ALLIANCE_REQUESTS, AllianceRequestsHandler);
			server.AddServerEventListener(ARS_USER_REQUESTS, UserRequestsHandler);
			server.AddServerEventListener(ARS_ALLIANCE_STATISTICS, AllianceStatisticsHandler);
			server.AddServerEventListener(ARS_MAIL_BATTLE_QUANTITY, AllianceMailBattleQuantityHandler);
			server.AddServerEventListener(ARS_MEMBER_REMOVED, AllianceMemberRemovedHandler);
			// These two keys are written as literals rather than constants, so a search for them
			// by constant name will not find this registration.
			server.AddServerEventListener("bat.add", BattleMailAddHandler);
			server.AddServerEventListener("bat.rmv", BattleMailRemoveHandler);
			server.AddServerEventListener(VALOUR_POINTS_CHANGED, ValourPointsChangedHandler);
			server.AddServerEventListener(ALLIANCE_ITEM_ORDER, AllianceItemBuyHandler);
			server.AddServerEventListener(ALLIANCE_ITEMS_UPDATE, AllianceItemsUpdateHandler);
			server.AddServerEventListener(ALLIANCE_HELP_REQUEST_ADD, AllianceHelpReqAdd);
			server.AddServerEventListener(ALLIANCE_HELP_REQUEST_DEL, AllianceHelpReqDel);
			server.AddServerEventListener(CURRENT_USER_HELP_REQUEST_ADD, CurrentUserHelpReqAdd);
			server.AddServerEventListener(CURRENT_USER_HELP_REQUEST_DEL, CurrentUserHelpReqDel);
			server.AddServerEventListener(CURRENT_USER_HELP_REQUEST_UPDATE, CurrentUserHelpReqUpdate);
			server.AddServerEventListener(ALLIANCE_HELP_REQUEST_UPDATE, AllianceHelpReqUpd);
			server.AddServerEventListener(UPDATE_HELP_POINTS, HelpPointsUpdateHandler);
			server.AddServerEventListener(ALLIANCE_MARKET_HISTORY_COUNT, AllianceMarketHistoryCountHandler);
			server.AddServerEventListener(ALLIANCE_SHOP_HISTORY_ADD, AllianceShopHistoryAddHandler);
			server.AddServerEventListener(ADD_ALL_DIGNITIES, AllDignitiesAddHandler);
			server.AddServerEventListener(ADD_UNUSED_DIGNITIES, UnusedDignitiesAddHandler);
			server.AddServerEventListener(UPDATE_WONDER_STATE, UpdateWonderStateHandler);
			server.AddServerEventListener(DIGNITY_ADD, DignityAddHandler);
			server.AddServerEventListener(DIGNITY_REMOVE, DignityRemoveHandler);
			server.AddServerEventListener(WONDER_DEFENDERS_LIST_RECIEVE, WonderDefendersListHandler);
			server.AddServerEventListener(WONDER_DEFENDERS_UPDATE, WonderDefendersUpdateHandler);
			server.AddServerEventListener(ALLIANCE_GIFTS_LIST, AllianceGiftsListHandler);
			server.AddServerEventListener(ALLIANCE_GIFT_ADD, AllianceGiftAddHandler);
			server.AddServerEventListener(ALLIANCE_GIFT_REMOVE, AllianceGiftRemoveHandler);
		}

		/// <summary>
		/// The payload is discarded, so subscribers learn only that a defenders update arrived,
		/// with no details.
		/// </summary>
		private void WonderDefendersUpdateHandler(SocketEventData data)
		{
			// The null test skips raising when nothing is subscribed, since invoking a null event
			// delegate throws NullReferenceException. Every handler in this class follows this
			// check-then-raise pattern.
			if (WonderDefendersUpdate != null)
				WonderDefendersUpdate();
		}

		/// <summary>
		/// Unlike most handlers, this passes the whole SocketEventData to the wrapper instead of
		/// one field of Data.
		/// </summary>
		private void WonderDefendersListHandler(SocketEventData data)
		{
			if (WonderDefendersListRecieve != null)
				WonderDefendersListRecieve(new ReinforceEventData(data));
		}

		/// <summary>
		/// The all-dignities and unused-dignities handlers read the same "dgn" node with the same
		/// receive time. Only the event they raise tells the two lists apart.
		/// </summary>
		private void AllDignitiesAddHandler(SocketEventData data)
		{
			if (AddAllDignities != null)
				AddAllDignities(new DignityInfoEventData(data.Data["dgn"], data.ReceiveTime));
		}

		private void UnusedDignitiesAddHandler(SocketEventData data)
		{
			if (AddUnusedDignities != null)
				AddUnusedDignities(new DignityInfoEventData(data.Data["dgn"], data.ReceiveTime));
		}

		/// <summary>
		/// Builds WonderStateData from the full Data object and drops ReceiveTime, unlike the
		/// dignity handlers beside it.
		/// </summary>
		private void UpdateWonderStateHandler(SocketEventData data)
		{
			if (UpdateWonderState != null)
				UpdateWonderState(new WonderStateData(data.Data));
		}

		private void AllianceShopHistoryAddHandler(SocketEventData data)
		{
			if (AllianceMarketHistoryAdd != null)
				AllianceMarketHistoryAdd(new AllianceMarketHistoryEventData(data));
		}

		/// <summary>
		/// DignityAdd and DignityRemove build the same DignityInfoData from the full Data.
		/// Subscribers know whether to add or remove only from which event fired.
		/// </summary>
		private void DignityAddHandler(SocketEventData data)
		{
			if (DignityAdd != null)
				DignityAdd(new DignityInfoData(data.Data, data.ReceiveTime));
		}

		private void DignityRemoveHandler(SocketEventData data)
		{
			if (DignityRemove != null)
				DignityRemove(new DignityInfoData(data.Data, data.ReceiveTime));
		}

		/// <summary>
		/// The "c" field is read as an int here but as a bool in CheckNameHandler and
		/// CheckTagHandler, so its meaning depends entirely on the message key.
		/// </summary>
		private void AllianceMarketHistoryCountHandler(SocketEventData data)
		{
			if (AllianceMarketHistoryCount != null)
				AllianceMarketHistoryCount(data.Data["c"].AsInt);
		}

		private void AllianceItemsUpdateHandler(SocketEventData data)
		{
			if (AllianceItemsUpdateChanged != null)
				AllianceItemsUpdateChanged(new ItemEventData(data));
		}

        private void AllianceItemBuyHandler(SocketEventData data)
		{
		}

		/// <summary>
		/// Passes only the integer under "vpn"; the rest of the message is not forwarded.
		/// </summary>
		private void ValourPointsChangedHandler(SocketEventData data)
		{
			if (ValourPointsChanged != null)
				ValourPointsChanged(data.Data["vpn"].AsInt);
		}

        /// <summary>
        /// Fires after CheckName's request, because the listener key equals the key CheckName
        /// sends. The bool comes straight from the "c" field.
        /// </summary>
        private void CheckNameHandler(SocketEventData data)
        {
            if (NameChecked != null)
                NameChecked(data.Data["c"].AsBool);
        }

        private void CheckTagHandler(SocketEventData data)
        {
            if (TagChecked != null)
                TagChecked(data.Data["c"].AsBool);
        }

        /// <summary>
        /// AddAllianceHandler, AllianceInfoHandler and AllianceUpdateHandler all build AllianceData
        /// from the "aln" node. They differ only in the event raised.
        /// </summary>
        private void AddAllianceHandler(SocketEventData data)
        {
            if (AllianceAdded != null)
                AllianceAdded(new AllianceData(data.Data["aln"]));
        }

        /// <summary>
        /// The payload is ignored; AllianceRemoved carries no data.
        /// </summary>
        private void DeleteAllianceHandler(SocketEventData data)
        {
            if (AllianceRemoved != null)
                AllianceRemoved();
        }

        private void AllianceInfoHandler(SocketEventData data)
        {
            if (AllianceInfo != null)
                AllianceInfo(new AllianceData(data.Data["aln"]));
        }

		private void AllianceUpdateHandler(SocketEventData data)
		{
			if (AllianceUpdate != null)
				AllianceUpdate(new AllianceData(data.Data["aln"]));
		}

        /// <summary>
        /// The list is wrapped from the whole packet, not from a named field.
        /// </summary>
        private void AllianceListHandler(SocketEventData data)
        {
            if (AllianceList != null)
                AllianceList(new AllianceEventData(data));
        }

        /// <summary>
        /// The member list, member add and member update handlers all parse the "mmb" array through
        /// GetArray into AllianceMemberEventData. Subscribers separate them by event.
        /// </summary>
        private void AllianceMemberListHandler(SocketEventData data)
        {
            if (AllianceMemberList != null)
                AllianceMemberList(new AllianceMemberEventData(data.GetArray("mmb")));
        }

        private void AllianceAddMemberHandler(SocketEventData data)
        {
            if (AllianceAddMember != null)
                AllianceAddMember(new AllianceMemberEventData(data.GetArray("mmb")));
        }

		private void AllianceMemberUpdateHandler(SocketEventData data)
		{
			if (AllianceMemberUpdate != null)
				AllianceMemberUpdate(new AllianceMemberEventData(data.GetArray("mmb")));
		}

		/// <summary>
		/// Both wall handlers raise the single WallMessageChanged event. The UpdateTypes argument,
		/// Add here and Remove below, is what tells subscribers which change to apply.
		/// </summary>
		private void WallMessageAdd(SocketEventData data)
		{
			if (WallMessageChanged != null)
				WallMessageChanged(UpdateTypes.Add, new AllianceWallMessageEventData(data));
		}

		private void WallMessageRemove(SocketEventData data)
		{
			if (WallMessageChanged != null)
				WallMessageChanged(UpdateTypes.Remove, new AllianceWallMessageEventData(data));
		}

        /// <summary>
        /// Add and update of short requests share the Requests event and differ only in the
        /// UpdateTypes value. For example, a message on ARQ_REQUEST_UPDATE arrives as
        /// Requests(UpdateTypes.Update, ...).
        /// </summary>
        private void RequestAddHandler(SocketEventData data)
        {
            if (Requests != null)
                Requests(UpdateTypes.Add, new AllianceShortRequestEventData(data));
        }

		/// <summary>
		/// Removal of requests to and requests by the alliance raise two separate events, though
		/// both carry AllianceRequestEventData built from the whole packet.
		/// </summary>
		private void RequestsRemoveHandler(SocketEventData data)
		{
			if (RequestsRemove != null)
				RequestsRemove(new AllianceRequestEventData(data));
		}

		private void RequestsByRemoveHandler(SocketEventData data)
		{
			if (RequestsByRemove != null)
				RequestsByRemove(new AllianceRequestEventData(data));
		}

        private void RequestUpdateHandler(SocketEventData data)
        {
            if (Requests != null)
                Requests(UpdateTypes.Update, new AllianceShortRequestEventData(data));
        }

		/// <summary>
		/// Both the alliance-requests and the user-requests handlers raise RequestsInfo with
		/// identically built data. Nothing in the call tells a subscriber which of the two lists it
		/// received.
		/// </summary>
		private void AllianceRequestsHandler(SocketEventData data)
		{
			if (RequestsInfo != null)
				RequestsInfo(new AllianceRequestEventData(data));
		}

		private void UserRequestsHandler(SocketEventData data)
		{
			if (RequestsInfo != null)
				RequestsInfo(new AllianceRequestEventData(data));
		}

		/// <summary>
		/// AllianceStatisticsData is built from the full Data object, without the receive time.
		/// </summary>
		private void AllianceStatisticsHandler(SocketEventData data)
		{
			if (Statistics != null)
				Statistics(new AllianceStatisticsData(data.Data));
		}

		/// <summary>
		/// Battle mail add and remove wrap the whole packet in the same type; only the event
		/// differs.
		/// </summary>
		private void BattleMailAddHandler(SocketEventData data)
		{
			if (BattleMailAdd != null)
				BattleMailAdd(new AllianceBattleMailEventData(data));
		}

		private void BattleMailRemoveHandler(SocketEventData data)
		{
			if (BattleMailRemove != null)
				BattleMailRemove(new AllianceBattleMailEventData(data));
		}

		/// <summary>
		/// Registered on the same key RemoveUserFromAlliance sends. The payload is dropped, and the
		/// event carries no data.
		/// </summary>
		private void RemoveUserFromAllianceHandler(SocketEventData data)
		{
			if (AllianceRemoveUser != null)
				AllianceRemoveUser();
		}

		/// <summary>
		/// Forwards only the integer under "cnt".
		/// </summary>
		private void AllianceMailBattleQuantityHandler(SocketEventData data)
		{
			if (AllianceMailBattleQuantity != null)
				AllianceMailBattleQuantity(data.Data["cnt"].AsInt);
		}

		/// <summary>
		/// Builds a UserData from the "usr" node so subscribers know which member was removed.
		/// </summary>
		private void AllianceMemberRemovedHandler(SocketEventData data)
		{
			if (AllianceMemberRemoved != null)
				AllianceMemberRemoved(new UserData(data.Data["usr"]));
		}

		/// <summary>
		/// Alliance help add and update read the "hur" node, current-user add reads "hrq", and
		/// alliance delete reads "ids". Each is paired with ReceiveTime into
		/// AllianceHelpRequestEventData.
		/// </summary>
		private void AllianceHelpReqAdd(SocketEventData data)
		{
			if (AllianceHelpAdd != null)
				AllianceHelpAdd(new AllianceHelpRequestEventData(data.Data["hur"], data.ReceiveTime));
		}

		private void CurrentUserHelpReqAdd(SocketEventData data)
		{
			if (CurrentUserHelpAdd != null)
				CurrentUserHelpAdd(new AllianceHelpRequestEventData(data.Data["hrq"], data.ReceiveTime));
		}

		/// <summary>
		/// Current-user update and delete differ from the alliance handlers. They build
		/// AllianceHelpRequestData from the full Data object rather than from a named node.
		/// </summary>
		private void CurrentUserHelpReqUpdate(SocketEventData data)
		{
			if (CurrentUserHelpUpdate != null)
				CurrentUserHelpUpdate(new AllianceHelpRequestData(data.Data, data.ReceiveTime));
		}

		/// <summary>
		/// Only the "ids" node is handed on, so the event data here is built from identifiers
		/// rather than from full request records.
		/// </summary>
		private void AllianceHelpReqDel(SocketEventData data)
		{
			if (AllianceHelpDel != null)
				AllianceHelpDel(new AllianceHelpRequestEventData(data.Data["ids"], data.ReceiveTime));
		}

		private void AllianceHelpReqUpd(SocketEventData data)
		{
			if (AllianceHelpUpd != null)
				AllianceHelpUpd(new AllianceHelpRequestEventData(data.Data["hur"], data.ReceiveTime));
		}

		private void CurrentUserHelpReqDel(SocketEventData data)
		{
			if (CurrentUserHelpDel != null)
				CurrentUserHelpDel(new AllianceHelpRequestData(data.Data, data.ReceiveTime));
		}

		/// <summary>
		/// Help points are built from the full Data object together with the time the message was
		/// received.
		/// </summary>
		private void HelpPointsUpdateHandler(SocketEventData data)
		{
			if (AllianceHelpPointsUpd != null)
				AllianceHelpPointsUpd(new AllianceHelpPointsData(data.Data, data.ReceiveTime));
		}

		/// <summary>
		/// The gifts list wraps the whole packet. Gift add builds one AllianceGiftData from Data
		/// plus ReceiveTime, and gift remove passes only the integer "presentId".
		/// </summary>
		private void AllianceGiftsListHandler(SocketEventData data)
		{
			if (AllianceGiftsList != null)
				AllianceGiftsList(new AllianceGiftEventData(data));
		}

		private void AllianceGiftAddHandler(SocketEventData data)
		{
			if (AllianceGiftAdd != null)
				AllianceGiftAdd(new AllianceGiftData(data.Data, data.ReceiveTime));
		}

		private void AllianceGiftRemoveHandler(SocketEventData data)
		{
			if (AllianceGiftRemove != null)
				AllianceGiftRemove(data.Data["presentId"].AsInt);
		}

		#region Actions

		/// <summary>
		/// Public events raised by the private handlers above. Each is raised only when the
		/// matching key arrives and only if it has subscribers. Several events are shared by more
		/// than one key, and UpdateHandler events add an UpdateTypes argument.
		/// </summary>
		public event ParameterHandler<int> ValourPointsChanged;
		public event ParameterHandler<ItemEventData> AllianceItemsUpdateChanged;
		public event ParameterHandler<int> AllianceMarketHistoryCount;
		public event ParameterHandler<AllianceMarketHistoryEventData> AllianceMarketHistoryAdd;
		public event ParameterHandler<bool> NameChecked;
        public event ParameterHandler<bool> TagChecked;
        public event ParameterHandler<AllianceData> AllianceAdded;
        public event ParameterHandler<AllianceData> AllianceUpdate;
        public event EmptyHandler AllianceRemoved;
        public event ParameterHandler<AllianceData> AllianceInfo;
        public event ParameterHandler<AllianceEventData> AllianceList;
        public event ParameterHandler<AllianceMemberEventData> AllianceMemberList;
		public event ParameterHandler<AllianceMemberEventData> AllianceAddMember;
		public event ParameterHandler<AllianceMemberEventData> AllianceMemberUpdate;
		public event EmptyHandler AllianceRemoveUser;
		public event UpdateHandler<AllianceWallMessageEventData> WallMessageChanged;
		public event UpdateHandler<AllianceShortRequestEventData> Requests;
		public event ParameterHandler<AllianceRequestEventData> RequestsRemove;
		public event ParameterHandler<AllianceRequestEventData> RequestsByRemove;
		public event ParameterHandler<AllianceRequestEventData> RequestsInfo;
		public event ParameterHandler<AllianceStatisticsData> Statistics;
		public event ParameterHandler<int> AllianceMailBattleQuantity;
		public event ParameterHandler<UserData> AllianceMemberRemoved;
		public event ParameterHandler<AllianceBattleMailEventData> BattleMailAdd;
		public event ParameterHandler<AllianceBattleMailEventData> BattleMailRemove;

		public event ParameterHandler<AllianceHelpRequestEventData> CurrentUserHelpAdd;
		public event ParameterHandler<AllianceHelpRequestData> CurrentUserHelpUpdate;
		public event ParameterHandler<AllianceHelpRequestData> CurrentUserHelpDel;
		public event ParameterHandler<AllianceHelpRequestEventData> AllianceHelpAdd;
		public event ParameterHandler<AllianceHelpRequestEventData> AllianceHelpDel;
		public event ParameterHandler<AllianceHelpRequestEventData> AllianceHelpUpd;
		public event ParameterHandler<AllianceHelpPointsData> AllianceHelpPointsUpd;
		
		public event ParameterHandler<DignityInfoEventData> AddAllDignities;
		public event ParameterHandler<DignityInfoEventData> AddUnusedDignities;
		public event ParameterHandler<WonderStateData> UpdateWonderState;
		public event ParameterHandler<DignityInfoData> DignityAdd;
		public event ParameterHandler<DignityInfoData> DignityRemove;

		public event ParameterHandler<ReinforceEventData> WonderDefendersListRecieve;
		public event EmptyHandler WonderDefendersUpdate;

		public event ParameterHandler<AllianceGiftEventData> AllianceGiftsList;
		public event ParameterHandler<AllianceGiftData> AllianceGiftAdd;
		public event ParameterHandler<int> AllianceGiftRemove;

		#endregion

        /// <summary>
        /// Requests one page of shop history. For example, startIndex 20 and count 10 send f=20,
        /// c=10.
        /// </summary>
        public void AllianceShopHistory(int startIndex, int count)
		{
			SendAndWait(RequestBuilder.Build(ALLIANCE_SHOP_HISTORY)
			                          .AddParam("f", startIndex)
			                          .AddParam("c", count));
		}

		/// <summary>
		/// AllianceItemOrder and AllianceItemBuy send identical "iid" and "c" parameters and differ
		/// only in the action key.
		/// </summary>
		public void AllianceItemOrder(int itemId, int count)
		{
			SendAndWait(RequestBuilder.Build(ALLIANCE_ITEM_ORDER)
			                          .AddParam("iid", itemId)
			                          .AddParam("c", count));
		}

		public void AllianceItemBuy(int itemId, int count)
		{
			SendAndWait(RequestBuilder.Build(ALLIANCE_ITEM_BUY)
			                          .AddParam("iid", itemId)
			                          .AddParam("c", count));
		}

        /// <summary>
        /// Pages the alliance list with "f" as the starting offset and "c" as the page size, and
        /// adds the locale under "l".
        /// </summary>
        public void AlliancesList(int from, int count, string locale = "")
        {
            SendAndWait(RequestBuilder.Build(ARQ_GET_LIST)
                                      .AddParam("f", from)
                                      .AddParam("l", locale)
                                      .AddParam("c", count));
        }

        /// <summary>
        /// The search text goes out unchanged under "m".
        /// </summary>
        public void SearchAlliances(string searchString)
        {
            SendAndWait(RequestBuilder.Build(ARQ_SEARCH_LIST)
                                      .AddParam("m", searchString));
        }

        /// <summary>
        /// The result comes back through the NameChecked event, not as a return value.
        /// </summary>
        public void CheckName(string name)
        {
            SendAndWait(RequestBuilder.Build(ARQ_CHECK_NAME)
                                      .AddParam("n", name));
        }

        /// <summary>
        /// The result comes back through the TagChecked event.
        /// </summary>
        public void CheckTag(string tag)
        {
            SendAndWait(RequestBuilder.Build(ARQ_CHECK_TAG)
                                      .AddParam("t", tag));
        }

        /// <summary>
        /// The crest is sent under "g", the same parameter name ChangeGerb uses for its value.
        /// </summary>
        public void CreateAlliance(string name, string tag, string crest, string description, string locale)
        {
            SendAndWait(RequestBuilder.Build(ARQ_CREATE)
				.AddParam("n", name)
				.AddParam("t", tag)
				.AddParam("g", crest)
				.AddParam("d", description)
				.AddParam("l", locale));
        }

        /// <summary>
        /// Only a message is sent, under "m". No alliance id is included, unlike GetAllianceInfo.
        /// </summary>
        public void DeleteAlliance(string message)
        {
            SendAndWait(RequestBuilder.Build(ARQ_REMOVE)
                .AddParam("m", message));
        }

        public void GetAllianceInfo(int allianceId)
        {
            SendAndWait(RequestBuilder.Build(ARQ_GET_INFO)
                .AddParam("aid", allianceId));
        }

        /// <summary>
        /// The enum is sent as its numeric value, so renumbering or reordering AllianceStatusType
        /// members changes what the server receives.
        /// </summary>
        public void ChangeStatus(AllianceStatusType status)
        {
            SendAndWait(RequestBuilder.Build(ARQ_CHANGE_STATUS)
                .AddParam("sid", (int)status));
        }

		/// <summary>
		/// Takes no parameters; the matching list arrives on ARS_ALLIANCE_REQUESTS and is raised
		/// through RequestsInfo.
		/// </summary>
		public void GetAllianceRequests()
		{
			SendAndWait(RequestBuilder.Build(ARQ_ALLIANCE_REQUESTS));
		}

		/// <summary>
		/// Takes no parameters; the list arrives on ARS_USER_REQUESTS and is raised through the
		/// same RequestsInfo event as alliance requests.
		/// </summary>
		public void GetUserRequests()
		{
			SendAndWait(RequestBuilder.Build(ARQ_USER_REQUESTS));
		}

        /// <summary>
        /// Uses Send where the other request methods here use SendAndWait.
        /// </summary>
        public void SendRequestToAlliance(int allianceId, string message)
        {
			Send(RequestBuilder.Build(ARQ_SEND_REQUEST)
                .AddParam("m", message)
                .AddParam("aid", allianceId));
        }

        /// <summary>
        /// The "mkk" parameter carries the message key that identifies the request. The accept,
        /// decline, cancel and confirm methods below all identify their target the same way.
        /// </summary>
        public void CancelRequestToAlliance(string messageKey)
        {
            SendAndWait(RequestBuilder.Build(ARQ_CANCEL_REQUEST)
                .AddParam("mkk", messageKey));
        }

		public void AcceptMemberRequest(string messageKey)
		{
			SendAndWait(RequestBuilder.Build(ARQ_ACCEPT_USER_REQUEST)
				.AddParam("mkk", messageKey));
		}

		/// <summary>
		/// Declining adds an explanatory message under "m". Accepting sends only the key.
		/// </summary>
		public void DeclineMemberRequest(string messageKey, string message)
		{
			SendAndWait(RequestBuilder.Build(ARQ_DECLINE_USER_REQUEST)
				.AddParam("mkk", messageKey)
				.AddParam("m", message));
		}

		public void LeaveAlliance()
		{
			SendAndWait(RequestBuilder.Build(ARQ_LEAVE_ALLIANCE));
		}

		/// <summary>
		/// This is the reverse of SendRequestToAlliance: the target is a user id under "uid", and
		/// this call goes through SendAndWait.
		/// </summary>
		public void SendRequestToUser(int userId, string message)
		{
			SendAndWait(RequestBuilder.Build(ARQ_SEND_REQUEST_TO_USER)
				.AddParam("uid", userId)
				.AddParam("m", message));
		}

		public void CancelRequestToUser(string messageKey)
		{
			SendAndWait(RequestBuilder.Build(ARQ_CANCEL_REQUEST_TO_USER)
				.AddParam("mkk", messageKey));
		}

		public void ConfirmRequestToUser(string messageKey)
		{
			SendAndWait(RequestBuilder.Build(ARQ_CONFIRM_REQUEST_TO_USER)
				.AddParam("mkk", messageKey));
		}

		public void DeclineRequestToUser(string messageKey)
		{
			SendAndWait(RequestBuilder.Build(ARQ_DECLINE_REQUEST_TO_USER)
				.AddParam("mkk", messageKey));
		}

		public void WallList(int allianceId)
		{
			SendAndWait(RequestBuilder.Build(ARQ_WALL_LIST)
				.AddParam("aid", allianceId));
		}

		public void WallAddMessage(int allianceId, string message)
		{
			SendAndWait(RequestBuilder.Build(ARQ_WALL_ADD)
				.AddParam("aid", allianceId)
				.AddParam("m", message));
		}

        /// <summary>
        /// The list of keys is converted by GetKeysArray before being sent under "mkk".
        /// </summary>
        public void WallRemoveMessage(int allianceId, List<string> messageKey)
		{
			SendAndWait(RequestBuilder.Build(ARQ_WALL_REMOVE)
				.AddParam("mkk", GetKeysArray(messageKey))
				.AddParam("aid", allianceId));
        }

		/// <summary>
		/// The role is cast to int, so the numeric values of AllianceMemberRoleType are part of the
		/// wire format.
		/// </summary>
		public void ChangeUserRole(int userId, AllianceMemberRoleType role)
		{
			SendAndWait(RequestBuilder.Build(ARQ_CHANGE_ROLE)
				.AddParam("uid", userId)
				.AddParam("rid", (int)role));
		}

		public void ChangeLeader(int userId)
		{
			SendAndWait(RequestBuilder.Build(ARQ_CHANGE_LEADER)
				.AddParam("uid", userId));
		}

		public void SendAllianceMessage(string title, string message)
		{
			SendAndWait(RequestBuilder.Build(ARQ_ALLIANCE_MESSAGE)
			                          .AddParam("t", title)
			                          .AddParam("m", message));
		}

		/// <summary>
		/// The bool is encoded as an integer. With money true, as by default, "m" is 1; false sends
		/// 0.
		/// </summary>
		public void ChangeNameAndTag(string name, string tag, bool money = true)
		{
			SendAndWait(RequestBuilder.Build(ARQ_CHANGE_NAME_AND_TAG)
			                          .AddParam("n", name)
			                          .AddParam("t", tag)
			                          .AddParam("m", money ? 1 : 0));
		}

		public void ChangeDescription(string desc)
		{
			SendAndWait(RequestBuilder.Build(ARQ_CHANGE_DESCRIPTION)
			                          .AddParam("d", desc));
		}

		/// <summary>
		/// Follows the same 1/0 encoding of money as ChangeNameAndTag.
		/// </summary>
		public void ChangeGerb(string gerb, bool money = true)
		{
			SendAndWait(RequestBuilder.Build(ARQ_CHANGE_GERB)
			                          .AddParam("g", gerb)
			                          .AddParam("m", money ? 1 : 0));
		}

		/// <summary>
		/// Action keys for battle mail are literals, not constants. ReadBattleMail pages with "f"
		/// and "c" like AlliancesList.
		/// </summary>
		public void ReadBattleMail(int from, int count)
		{
			SendAndWait(RequestBuilder.Build("act.aba")
				.AddParam("f", from)
				.AddParam("c", count));
		}

		public void RemoveBattleMail(string key)
		{
			SendAndWait(RequestBuilder.Build("act.brm")
				.AddParam("mkk", key));
		}

		/// <summary>
		/// The kick message goes under "m" and the member's id under "uid".
		/// </summary>
		public void RemoveUserFromAlliance(string message, int userId)
		{
			SendAndWait(RequestBuilder.Build(ARQ_REMOVE_USER_FROM_ALLIANCE)
				.AddParam("m", message)
				.AddParam("uid", userId));
		}

		public void RequestAllianceStatistics(int allianceId)
		{
			SendAndWait(RequestBuilder.Build(ARQ_ALLIANCE_STATISTICS)
				.AddParam("aid", allianceId));
		}

		public void RequestAllianceMailBattleQuantity()
		{
			SendAndWait(RequestBuilder.Build(ARQ_ALLIANCE_MAIL_BATTLE_QUANTITY));
		}

		/// <summary>
		/// The builder is flagged SingleInstance before it is passed to SendAndWait, which is why
		/// it is held in a local instead of being chained inline.
		/// </summary>
		public void RequestResearchHelp(string exploreKey)
		{
			RequestBuilder builder = RequestBuilder.Build(CREATE_RESEARCH_HELP_REQUEST).AddParam("ekk", exploreKey);
			builder.SingleInstance = true;

			SendAndWait(builder);
		}

		/// <summary>
		/// Carries both the city id and the construction key, and is flagged SingleInstance like
		/// the research variant.
		/// </summary>
		public void RequestConstructHelp(int cityId, string constructKey)
		{
			RequestBuilder builder = RequestBuilder.Build(CREATE_CONSTRUCT_HELP_REQUEST)
				.AddParam("cid", cityId)
				.AddParam("ckk", constructKey);
			builder.SingleInstance = true;

			SendAndWait(builder);
		}

		/// <summary>
		/// The completed request keys go through GetKeysArray under "k", and the builder is flagged
		/// SingleInstance.
		/// </summary>
		public void HelpRequestComplete(List<string> keys)
		{
			RequestBuilder builder = RequestBuilder.Build(HELP_REQUEST_COMPLETE)
			                                       .AddParam("k", GetKeysArray(keys));
			builder.SingleInstance = true;

			SendAndWait(builder);
		}

		/// <summary>
		/// Unlike SetDignity and RequestWonderState, the two dignity list requests are not flagged
		/// SingleInstance.
		/// </summary>
		public void RequestAllDignities(int kingdomId)
		{
			RequestBuilder builder = RequestBuilder.Build(LIST_ALL_DIGNITIES)
				.AddParam("kid", kingdomId);
			
			SendAndWait(builder);
		}

		public void RequestUnusedDignities()
		{
			RequestBuilder builder = RequestBuilder.Build(LIST_UNUSED_DIGNITIES);
			
			SendAndWait(builder);
		}

		/// <summary>
		/// The dignity is sent as the numeric value of DignityId, so the enum's values must stay in
		/// step with the server.
		/// </summary>
		public void SetDignity(int userId, DignityId dignityId)
		{
			RequestBuilder builder = RequestBuilder.Build(SET_DIGNITY)
				.AddParam("uid", userId)
				.AddParam("did", (int)dignityId);

			builder.SingleInstance = true;
			
			SendAndWait(builder);
		}

		/// <summary>
		/// Flagged SingleInstance. The reply is expected on UPDATE_WONDER_STATE and is raised as
		/// UpdateWonderState.
		/// </summary>
		public void RequestWonderState(int kingdomId)
		{
			RequestBuilder builder = RequestBuilder.Build(GET_WONDER_STATE)
			                                       .AddParam("kid", kingdomId);
			builder.SingleInstance = true;

			SendAndWait(builder);
		}

		public void RequestWonderDefenders()
		{
			SendAndWait(RequestBuilder.Build(REQUEST_WONDER_DEFENDERS));
		}

		/// <summary>
		/// The reinforce id is a string sent under "rid", the same parameter name ChangeUserRole
		/// uses for an integer role. The action key alone separates the two meanings.
		/// </summary>
		public void RemoveWonderDefender(string reinforceId)
		{
			SendAndWait(RequestBuilder.Build(REMOVE_WONDER_DEFENDER)
			                          .AddParam("rid", reinforceId));
		}
	}
}
