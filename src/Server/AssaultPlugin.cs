/*
 * Bridges assault messages between the server connection and game code. The constructor registers
 * one private handler per incoming event code on the ServerController. Each handler turns the
 * message payload into AssaultData, AssaultPartyData or plain ids and raises the matching C#
 * event, and most return before parsing anything when nothing is subscribed. The public request
 * methods go the other way: they build a request with RequestBuilder under an act. code and hand
 * it to SendAndWait, or to Send in AssaultJoin. ASSAULT_JOIN is used both to send a join and to
 * receive its reply, which only raises AssaultJoinResponse and passes no data.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

namespace Server
{
    /// <summary>
    /// Plugin supporting the assault system with members (parties).
    /// </summary>
    public class AssaultPlugin : BasePlugin
    {
        public event ParameterHandler <AssaultData> AssaultCreate;

        /// <summary>
        /// Raised once per ass.add message with every assault it lists, built in AssaultAddHandler.
        /// </summary>
        public event ParameterHandler <List <AssaultData>> AssaultAdd;
        public event ParameterHandler <AssaultData> AssaultUpdate;
        public event ParameterHandler <string> AssaultDelete;

        /// <summary>
        /// Raised with all parties listed under pas in one ass.pas message, each tagged with that
        /// message's assault id.
        /// </summary>
        public event ParameterHandler <List <AssaultPartyData>> AssaultPartyAdd;
        public event ParameterHandler <AssaultPartyData> AssaultPartyUpdate;
        /// <summary>
        /// Carries the assault id string and the member's user id, already converted to an int.
        /// </summary>
        public event Parameter2Handler <string, int> AssaultPartyReached;

        /// <summary>
        /// Raised only after the new counts have been stored on the game's user object, so
        /// subscribers can read them from there.
        /// </summary>
        public event EmptyHandler AssaultCount;
        /// <summary>
        /// Carries no data; subscribers learn only that a join reply arrived.
        /// </summary>
        public event EmptyHandler AssaultJoinResponse;
        
        #region Server Events
        /// <summary>
        /// Codes prefixed act. are requests this client sends; only ASSAULT_CREATE and ASSAULT_JOIN
        /// are also registered as incoming events.
        /// </summary>
        public const string ASSAULT_CREATE = "act.aad";
        public const string ASSAULT_LIST = "act.aal";
        public const string ASSAULT_CANCEL = "act.asc";
        public const string ASSAULT_START = "act.aas";
        public const string ASSAULT_OPEN = "act.aao";
        public const string ASSAULT_JOIN = "act.aaj";
        public const string ASSAULT_EXTEND = "act.aex";
        public const string ASSAULT_REMOVE_PARTY = "act.apc";

        /// <summary>
        /// Codes prefixed ass. are pushed by the server, and each of them has a listener registered
        /// in the constructor.
        /// </summary>
        public const string ASSAULT_PARTY_ADD = "ass.pas";
        public const string ASSAULT_PARTY_UPDATE = "ass.pup";
        public const string ASSAULT_PARTY_REACHED = "ass.pre";
        public const string ASSAULT_ADD = "ass.add";
        public const string ASSAULT_UPDATE = "ass.upd";
        public const string ASSAULT_DELETE = "ass.del";
        public const string ASSAULT_COUNT = "ass.cnt";
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Server.AssaultPlugin"/> class.
        /// </summary>
        /// <param name="server">Server.</param>
        public AssaultPlugin(ServerController server)
        {
            // The server controller is needed only for this registration; the plugin keeps no
            // reference to it afterwards.
            server.AddServerEventListener(ASSAULT_CREATE, AssaultCreateHandler);
            server.AddServerEventListener(ASSAULT_ADD, AssaultAddHandler);
            server.AddServerEventListener(ASSAULT_DELETE, AssaultDeleteHandler);
            server.AddServerEventListener(ASSAULT_UPDATE, AssaultUpdateHandler);
            server.AddServerEventListener(ASSAULT_PARTY_ADD, AssaultPartyAddHandler);
            server.AddServerEventListener(ASSAULT_PARTY_UPDATE, AssaultPartyUpdateHandler);
            server.AddServerEventListener(ASSAULT_PARTY_REACHED, AssaultPartyReachedHandler);
            server.AddServerEventListener(ASSAULT_COUNT, AssaultCountHandler);
            server.AddServerEventListener(ASSAULT_JOIN, AssaultJoinHandler);
        }

        #region Local

        private void AssaultJoinHandler(SocketEventData data)
        {
            if(AssaultJoinResponse != null)
                AssaultJoinResponse();
        }
        
        private void AssaultPartyUpdateHandler(SocketEventData data)
        {
            if(AssaultPartyUpdate == null) return;
            
            // The whole payload is treated as one party record, and its aid field is also passed
            // separately as the owning assault id.
            AssaultPartyUpdate(new AssaultPartyData(data.Data, data.ReceiveTime, data.Data["aid"]));
        }
        
        private void AssaultPartyReachedHandler(SocketEventData data)
        {
            if(AssaultPartyReached == null) return;
            
            // AsInt converts the uid field, so subscribers receive a number rather than a JSON
            // node.
            AssaultPartyReached(data.Data["aid"], data.Data["uid"].AsInt);
        }
        
        private void AssaultCountHandler(SocketEventData data)
        {
            // Unlike the other handlers, this replaces the stored count whether or not anyone
            // listens; the event is only a notification after the store.
            CoreBase.Game.User.AssaultCount = new Data.AssaultCountData(data.Data);
            if(AssaultCount != null)
                AssaultCount();
        }

        /// <summary>
        /// Deletes the assault.
        /// </summary>
        /// <param name="data">Data.</param>
        private void AssaultDeleteHandler(SocketEventData data)
        {
            // Only the assault id string is passed on; the rest of the payload is ignored.
            if(AssaultDelete != null)
                AssaultDelete(data.Data["aid"]);
        }
        
        private void AssaultPartyAddHandler(SocketEventData data)
        {
            if(AssaultPartyAdd == null) return;
            
            // Read once from the envelope and shared by every party built in the loop below.
            var aid = data.Data["aid"];
            var list = new List<AssaultPartyData>();
            var ar = data.Data["pas"].AsArray;
            // An empty pas array still raises AssaultPartyAdd, with an empty list.
            for (var i = 0; i < ar.Count; i++)
                list.Add(new AssaultPartyData(ar[i], data.ReceiveTime, aid));
            AssaultPartyAdd(list);
        }

        /// <summary>
        /// Assaults the update handler.
        /// </summary>
        /// <param name="data">Data.</param>
        private void AssaultUpdateHandler(SocketEventData data)
        {
            // Builds one AssaultData from the entire payload, not from a nested array as
            // AssaultAddHandler does.
            if(AssaultUpdate != null)
                AssaultUpdate(new AssaultData(data.Data, data.ReceiveTime));
        }

        /// <summary>
        /// Assaults the add handler.
        /// </summary>
        /// <param name="data">Data.</param>
        private void AssaultAddHandler(SocketEventData data)
        {
            if(AssaultAdd == null) return;
            
            var list = new List<AssaultData>();
            // Each element of the ass array becomes one AssaultData, and all of them get the same
            // receive time because they arrived in one message.
            var ar = data.Data["ass"].AsArray;
            for (var i = 0; i < ar.Count; i++)
                list.Add(new AssaultData(ar[i], data.ReceiveTime));
            AssaultAdd(list);
        }

        /// <summary>
        /// Assaults the create handler.
        /// </summary>
        /// <param name="data">Data.</param>
        private void AssaultCreateHandler(SocketEventData data)
        {
        }
        #endregion
        #region Requests

        /// <summary>
        /// Creates the assault.
        /// </summary>
        /// <param name="cityId">City identifier.</param>
        /// <param name="p">P.</param>
        /// <param name="units">Units.</param>
        /// <param name="sendHero">If set to <c>true</c> send hero.</param>
        public void CreateAssault(int cityId, Point p, Dictionary <UnitId, int> units, bool sendHero, int timerId, int fantomId = 0)
        {
            // sendHero is sent as lowercase text because bool.ToString gives True or False; fid is
            // always sent, as 0 when no fantomId is given.
            SendAndWait(RequestBuilder.Build(ASSAULT_CREATE)
                .AddParam("cid", cityId)
                .AddParam("x", p.X)
                .AddParam("y", p.Y)
                .AddParam("h", sendHero.ToString().ToLowerInvariant())
                .AddParam("unt", DataHelper.CreateUnitsJson(units))
                .AddParam("tid", timerId)
                .AddParam("fid", fantomId)
                        );
        }

        /// <summary>
        /// Requests the assault list.
        /// </summary>
        public void RequestAssaultList()
        {
            // Sends only the event code, with no parameters.
            SendAndWait(RequestBuilder.Build(ASSAULT_LIST));
        }

        /// <summary>
        /// Starts the assault.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void StartAssault(string id, int cityId)
        {
            // Needs both the assault id and the city id, unlike AssaultOpen, which sends only the
            // id.
            SendAndWait(RequestBuilder.Build(ASSAULT_START)
                .AddParam("cid", cityId)    
                .AddParam("aid", id)
                        );
        }

        /// <summary>
        /// Cancels the assault.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="cityId">City identifier.</param>
        public void CancelAssault(string id, int cityId)
        {
            SendAndWait(RequestBuilder.Build(ASSAULT_CANCEL)
                .AddParam("cid", cityId)
                .AddParam("aid", id)
                        );
        }
        
        /// <summary>
        /// Opens the assault.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void AssaultOpen(string id)
        {
            SendAndWait(RequestBuilder.Build(ASSAULT_OPEN)
                .AddParam("aid", id)
                        );
        }
        
        /// <summary>
        /// Joins the assault.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="cityId">City identifier.</param>
        /// <param name="units">Units.</param>
        /// <param name="sendHero">If set to <c>true</c> send hero.</param>
        public void AssaultJoin(string id, int cityId, Dictionary <UnitId, int> units, bool sendHero, int fantomId = 0)
        {
            // Uses Send rather than SendAndWait, unlike every other request here; any incoming
            // ASSAULT_JOIN event raises AssaultJoinResponse.
            Send(RequestBuilder.Build(ASSAULT_JOIN)
                .AddParam("aid", id)
                .AddParam("cid", cityId)
                .AddParam("h", sendHero.ToString().ToLowerInvariant())
                .AddParam("unt", DataHelper.CreateUnitsJson(units))
                .AddParam("fid", fantomId)
                );
        }
        
        /// <summary>
        /// Removes the member.
        /// </summary>
        /// <param name="cityId">City identifier.</param>
        /// <param name="asid">Asid.</param>
        /// <param name="uid">Uid.</param>
        public void RemoveMember(int cityId, string asid, int uid)
        {
            // The assault id parameter is named asid here, but it is sent under the same aid key
            // as in the other requests.
            SendAndWait(RequestBuilder.Build(ASSAULT_REMOVE_PARTY)
                .AddParam("aid", asid)
                .AddParam("cid", cityId)    
                .AddParam("uid", uid)
                );
        }
        
        /// <summary>
        /// Extends the assault.
        /// </summary>
        /// <param name="asid">Assault identifier.</param>
        /// <param name="money">If set to <c>true</c> pay with money.</param>
        public void AssaultExtend(string asid, bool money)
        {
            // money is sent as lowercase true or false text, the same way as the hero flag in
            // CreateAssault and AssaultJoin.
            SendAndWait(RequestBuilder.Build(ASSAULT_EXTEND)
                .AddParam("aid", asid)
                .AddParam("m", money.ToString().ToLowerInvariant())
                );
        }
        #endregion
    }
}
