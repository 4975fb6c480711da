/*
 * Subscribes to no server messages, and its constructor does nothing with the controller.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

namespace Server
{
    public class MarketPlugin
    {
        public MarketPlugin(ServerController server)
        {
        }
    }
}
