/*
 * Handles competition events. Four request methods ask the server for competition details,
 * ratings, alliance members or kingdom-battle rewards, each naming the competition only by its
 * timer id under eid. Eight push codes are mapped to events, and the handlers differ mainly in
 * which part of the payload they parse. The open and rating pushes pass a sub-node to
 * CompetitionData, and the other CompetitionData pushes pass the whole payload, each with the
 * push's ReceiveTime. The add push instead wraps the full SocketEventData in a
 * CompetitionEventData.
 */
using Data;

namespace Server
{
    public class CompetitionsPlugin : BasePlugin
    {
		#region Constants

        public const string COMPETITION_ADD = "evn.add";
        public const string COMPETITION_OPEN = "evn.opn";
        public const string COMPETITION_RATING = "evn.trn";
        public const string COMPETITION_DELETE = "evn.del";
		public const string COMPETITION_UPDATE_POINTS = "evn.upp";
        public const string COMPETITION_UPDATE_STATUS = "evn.ups";
        public const string COMPETITION_UPDATE_PRESENTS = "evn.upr";
        public const string COMPETITION_ALLIANCE_MEMBERS = "cmp.mem";
        //Actions
        public const string COMPETITION_GET_OPEN_INFO = "act.evo2";
        public const string COMPETITION_GET_RATING_INFO = "act.evr2";
        public const string COMPETITION_GET_ALLIANCE_MEMBERS = "act.cmm";
        public const string COMPETITION_KINGDOMS_TAKE_PRESENTS = "act.csp";
      
		#endregion
		#region Events
       
		/// <summary>
		/// EventAdd is the only event carrying CompetitionEventData; all the others carry
		/// CompetitionData.
		/// </summary>
		public event ParameterHandler<CompetitionEventData> EventAdd;
        public event ParameterHandler<CompetitionData> EventOpen;
        public event ParameterHandler<CompetitionData> EventRating;
        public event ParameterHandler<CompetitionData> EventDelete;
        public event ParameterHandler<CompetitionData> EventUpdatePoints;
        public event ParameterHandler<CompetitionData> EventUpdateStatus;
        public event ParameterHandler<CompetitionData> EventUpdatePresents;
        public event ParameterHandler<CompetitionData> CompetitionAllianceMembers;
		#endregion
		#region Constructors
		
        public CompetitionsPlugin( ServerController server ) 
		{
            server.AddServerEventListener(COMPETITION_ADD, CompetitionAddHandler);
            server.AddServerEventListener(COMPETITION_RATING, CompetitionRatingHandler);
            server.AddServerEventListener(COMPETITION_OPEN, CompetitionOpenHandler);
		    server.AddServerEventListener(COMPETITION_DELETE, CompetitionDeleteHandler);
            server.AddServerEventListener(COMPETITION_UPDATE_POINTS, CompetitionUpdatePointsHandler);
            server.AddServerEventListener(COMPETITION_UPDATE_STATUS, CompetitionUpdateStatusHandler);
            server.AddServerEventListener(COMPETITION_UPDATE_PRESENTS, CompetitionUpdatePresentsHandler);
            server.AddServerEventListener(COMPETITION_ALLIANCE_MEMBERS, CompetitionAllianceMembersHandler);
		}
		
		#endregion
		#region Methods
        public void GetOpenInfo(int timerId)
        {
            SendAndWait(RequestBuilder.Build(COMPETITION_GET_OPEN_INFO).AddParam("eid", timerId));
        }

        /// <summary>
        /// Booleans go as 1 or 0 and the league enum as its integer value. For example,
        /// GetRatingInfo(9, league value 2, 0, 50, true, false) sends eid=9, lid=2, f=0, c=50,
        /// ar=0, w=1.
        /// </summary>
        public void GetRatingInfo(int timerId, Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType leagueId, int from, int count, bool winners, bool isKB)
        {
            SendAndWait(RequestBuilder.Build(COMPETITION_GET_RATING_INFO)
                        .AddParam("eid", timerId)
                        .AddParam("lid", (int)leagueId)
                        .AddParam("f", from)
                        .AddParam("c", count)
                        .AddParam("ar", isKB ? 1 : 0)
                        .AddParam("w", winners ? 1 : 0));
        }
		
		/// <summary>
		/// Sends only the timer id as eid.
		/// </summary>
		public void GetAllianceMembers( int timerId )
		{
		    SendAndWait( RequestBuilder.Build( COMPETITION_GET_ALLIANCE_MEMBERS ).AddParam("eid", timerId));
		}

        /// <summary>
        /// Sends only the timer id as eid, under the act.csp code.
        /// </summary>
        public void KingdomsBattleTakePresents( int timerId )
        {
            SendAndWait(RequestBuilder.Build(COMPETITION_KINGDOMS_TAKE_PRESENTS).AddParam("eid", timerId));
        }

        #region Callbacks

		private void CompetitionAddHandler(SocketEventData data)
        {   
            if (EventAdd != null)
                EventAdd(new CompetitionEventData(data));
        }

        /// <summary>
        /// Rating pushes carry their data under rtn and open pushes under evn, so only that
        /// sub-node is parsed.
        /// </summary>
        private void CompetitionRatingHandler(SocketEventData data)
        {
            if (EventRating != null)
                EventRating(new CompetitionData(data.Data["rtn"], data.ReceiveTime));
        }

        private void CompetitionOpenHandler(SocketEventData data)
        {
            if (EventOpen != null)
                EventOpen(new CompetitionData( data.Data["evn"] , data.ReceiveTime ));
        }

		private void CompetitionDeleteHandler(SocketEventData data)
        {
            // Delete, points, status, presents and alliance-member pushes all hand the whole
            // payload to CompetitionData.
            if(EventDelete != null)
                EventDelete(new CompetitionData(data.Data, data.ReceiveTime));
        }

		private void CompetitionUpdatePointsHandler(SocketEventData data)
        {
            if (EventUpdatePoints != null)
                EventUpdatePoints(new CompetitionData(data.Data, data.ReceiveTime));
        }

        private void CompetitionUpdateStatusHandler(SocketEventData data)
        {
            if (EventUpdateStatus != null)
                EventUpdateStatus(new CompetitionData(data.Data, data.ReceiveTime));
        }

        private void CompetitionUpdatePresentsHandler(SocketEventData data)
        {
            if (EventUpdatePresents != null)
                EventUpdatePresents(new CompetitionData(data.Data, data.ReceiveTime));
        }

        private void CompetitionAllianceMembersHandler(SocketEventData data)
        {
            if (CompetitionAllianceMembers != null)
                CompetitionAllianceMembers(new CompetitionData( data.Data , data.ReceiveTime ));
        }
			
		#endregion
		
		#endregion
	}
}
