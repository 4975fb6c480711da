/*
 * Parses the balancer's login reply into the user id, chosen server id, token and social flags,
 * plus the list of game servers it offers. GetServer lets callers resolve a server id, such as
 * ServerId, to that server's host and port. BalancerLoginServer is a read-only holder for one such
 * entry.
 */
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    public class BalancerLoginData
    {
        public readonly List<BalancerLoginServer> Servers = new List<BalancerLoginServer>();

        public BalancerLoginData(SocketEventData data)
        {
            // Values are read straight from the payload rather than through BaseData, so
            // BaseData's missing-key defaults do not apply here.
            this.UserId = data.Data["uid"].AsInt;
            this.ServerId = data.Data["sid"].AsInt;
            this.Token = data.Data["tn"].Value;
            this.UseFbAvatar = data.Data["av"].AsBool;
            this.FbConnect = data.Data["fb"].Value;

            var servers= data.Data["sct"].AsArray;

            foreach (JSONNode item in servers)
            {
                this.Servers.Add(new BalancerLoginServer(item["id"].AsInt
                    , item["host"].Value
                    , item["port"].AsInt));
            }
        }

        public int UserId { get; private set; }

        /// <summary>
        /// Unlike the other values, ServerId has a public setter; GetServer resolves whichever id
        /// it currently holds.
        /// </summary>
        public int ServerId { get; set; }

        public string Token { get; private set; }

        public bool UseFbAvatar { get; private set; }

        public string FbConnect { get; private set; }

        /// <summary>
        /// Get serve by id
        /// </summary>
        /// <param name="id">Id of a server</param>
        /// <returns>Server</returns>
        public BalancerLoginServer GetServer(int id)
        {
            // Linear scan returning the first server with a matching id, or null when none
            // matches.
            for (int i = 0, l = this.Servers.Count; i < l; i++)
            {
                var s = this.Servers[i];
                if (s.Id == id)
                    return s;
            }

            return null;
        }
    }

    public class BalancerLoginServer
    {
        public BalancerLoginServer(int id, string host, int port)
        {
            this.Id = id;
            this.Host = host;
            this.Port = port;
        }

        public int Id { get; private set; }

        public string Host { get; private set; }

        public int Port { get; private set; }
    }
}
