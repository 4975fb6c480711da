/*
 * Keeps the client's blacklist in step with the server. Add, delete and update pushes all raise
 * BlacklistUpdateEvent with a BlacklistUserEventData built from the whole message; only the
 * UpdateTypes value tells them apart. An info push raises BlacklistInfoEvent with the user parsed
 * from its usr field. The public methods send the matching act.bl requests through SendAndWait.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using UnityEngine;

namespace Server
{
    public class BlackListPlugin: BasePlugin
    {
        #region Server Events
        /// <summary>
        /// Request codes sent by this client; UPDATE_BLACKUSER is also registered as an incoming
        /// event code.
        /// </summary>
        public const string ADD_BLACKUSER = "act.bla";
        public const string DELETE_BLACKUSER = "act.bld";
        public const string LOAD_BLACKUSER = "act.bll";
        public const string UPDATE_BLACKUSER = "act.blu"; 		
		/// <summary>
		/// Response codes pushed by the server, with one listener registered for each.
		/// </summary>
		public const string RSP_ADD_BLACKUSER = "blk.add";
		public const string RSP_DELETE_BLACKUSER = "blk.del";
		public const string RSP_INFO_BLACKUSER = "blk.nfo";
		public const string RSP_UPDATE_BLACKUSER = "blk.upd";
        #endregion

        public event UpdateHandler<Data.BlacklistUserEventData> BlacklistUpdateEvent;
        public event ParameterHandler<Data.UserData> BlacklistInfoEvent;

        public BlackListPlugin(ServerController server)
		{
			server.AddServerEventListener(RSP_ADD_BLACKUSER, BlacklistUsersReceived);
			server.AddServerEventListener(RSP_DELETE_BLACKUSER, BlacklistDeleteReceived);
			server.AddServerEventListener(RSP_INFO_BLACKUSER, BlacklistInfoReceived);
			server.AddServerEventListener(RSP_UPDATE_BLACKUSER, BlacklistUpdateReceived);
            // Replies that arrive under the update request code reach UpdateDone, which discards
            // them.
            server.AddServerEventListener(UPDATE_BLACKUSER, UpdateDone);
		}

        private void UpdateDone(SocketEventData data)
        {
        }

        private void BlacklistUsersReceived(SocketEventData data)
        {
            if(BlacklistUpdateEvent != null)
                BlacklistUpdateEvent (UpdateTypes.Add, new Data.BlacklistUserEventData(data));
        }
        
        private void BlacklistDeleteReceived(SocketEventData data)
        {
            // Uses the same payload type as an add; subscribers can tell a removal apart only by
            // UpdateTypes.Remove.
            if(BlacklistUpdateEvent != null)
                BlacklistUpdateEvent (UpdateTypes.Remove, new Data.BlacklistUserEventData(data));
        }
        
        private void BlacklistUpdateReceived(SocketEventData data)
        {
            if(BlacklistUpdateEvent != null)
                BlacklistUpdateEvent (UpdateTypes.Update, new Data.BlacklistUserEventData(data));
        }
        
        private void BlacklistInfoReceived(SocketEventData data)
        {
            // Only the usr field is parsed; any other fields in the message are ignored.
            if(BlacklistInfoEvent != null)
                BlacklistInfoEvent (new Data.UserData(data.Data["usr"]));
        }
        
        public void AddBlackuser(int uid, string name, string description, string photo)
        {
			SendAndWait(RequestBuilder.Build(ADD_BLACKUSER)
                .AddParam("uid", uid)
                .AddParam("n", name)
                .AddParam("d", description)
                .AddParam("p", photo)
                );
        }
        
        public void RemoveBlackusers(List <int> uids)
        {
			// The whole id list goes in one request, under the ckk key, as whatever GetKeysArray
			// produces from it.
			SendAndWait(RequestBuilder.Build(DELETE_BLACKUSER)
                .AddParam("ckk", GetKeysArray(uids))
                );
        }
        
        public void LoadBlackuser(int uid)
        {
			SendAndWait(RequestBuilder.Build(LOAD_BLACKUSER)
                .AddParam("uid", uid)
                );
        }
        
        public void UpdateBlackuser(int uid, string description)
        {
			// Only the description is sent for an existing entry; name and photo are sent only
			// when a user is added.
			SendAndWait(RequestBuilder.Build(UPDATE_BLACKUSER)
                .AddParam("uid", uid)
                .AddParam("d", description)
                );
        }
    }
}
