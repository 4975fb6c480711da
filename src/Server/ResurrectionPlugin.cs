/*
 * Sends resurrection requests for a city's units and turns server pushes about them into events.
 * Resurrect and RemoveUnit build commands with RequestBuilder and pass them to SendAndWait. The
 * constructor registers six handlers, and each wraps SocketEventData in a RecoveryEventData and
 * raises ResurrectionChanged or ResurrectionQueueChanged with Add, Update or Remove. Both event
 * groups are keyed by the same rcv command strings.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

namespace Server
{
    public class ResurrectionPlugin : BasePlugin
    {
        #region response cmd

        /// <summary>
        /// Pushed by the server; the handlers map add, upd and del to UpdateTypes.Add, Update and
        /// Remove on ResurrectionChanged.
        /// </summary>
        public const string UNITS_ADD = "rcv.add";
        public const string UNITS_UPDATE = "rcv.upd";
        public const string UNITS_REMOVE = "rcv.del";

        /// <summary>
        /// These carry exactly the same strings as UNITS_ADD, UNITS_UPDATE and UNITS_REMOVE, so the
        /// constructor passes each key to AddServerEventListener twice, once per event group.
        /// </summary>
        public const string ADD_RESURRECTION_QUEUE = "rcv.add";
        public const string UPDATE_RESURRECTION_QUEUE = "rcv.upd";
        public const string REMOVE_RESURRECTION_QUEUE = "rcv.del";

        #endregion

        #region request cmd

        /// <summary>
        /// Request commands only; no listener is registered for either.
        /// </summary>
        public const string RECOVER_UNITS = "act.rcv";
        public const string REMOVE_UNIT = "act.lzd";

        #endregion

        #region Event Handler
        
        public event UpdateHandler<RecoveryEventData> ResurrectionChanged;
        public event UpdateHandler<RecoveryEventData> ResurrectionQueueChanged;

        #endregion


        public ResurrectionPlugin(ServerController server)
        {
            server.AddServerEventListener(UNITS_ADD, UnitsAddHandler);
            server.AddServerEventListener(UNITS_UPDATE, UnitsUpdateHandler);
            server.AddServerEventListener(UNITS_REMOVE, UnitsRemoveHandler);

            server.AddServerEventListener(ADD_RESURRECTION_QUEUE, AddQueueHandler);
            server.AddServerEventListener(UPDATE_RESURRECTION_QUEUE, UpdateQueueHandler);
            server.AddServerEventListener(REMOVE_RESURRECTION_QUEUE, RemoveQueueHandler);
        }
        

        #region request method

        /// <summary>
        /// Includes urns to reanimation
        /// </summary>
        /// <param name="cityId"></param>
        /// <param name="units"></param>
        public void Resurrect(int cityId, Dictionary<UnitId, int> units, ObtainType obtainType)
        {
            // An empty dictionary returns without contacting the server; units must not be null,
            // since Count is read before anything else.
            if (units.Count == 0) return;

            // The unit counts are serialised by DataHelper.CreateUnitsJson into the unt parameter,
            // and obtainType goes as its integer value under oid.
            SendAndWait(RequestBuilder.Build(RECOVER_UNITS)
                .AddParam("cid", cityId)
                .AddParam("unt", DataHelper.CreateUnitsJson(units))
                .AddParam("oid", (int) obtainType)
            );
        }

        public void RemoveUnit(int cityId, UnitId unitId)
        {
            // Sends only the city and unit id; unlike UnitPlugin.Remove there is no count
            // parameter.
            SendAndWait(RequestBuilder.Build(REMOVE_UNIT)
                .AddParam("cid", cityId)
                .AddParam("uid", (int) unitId)
                );
        }

        #endregion

        #region response method

        private void UnitsAddHandler(SocketEventData data)
        {
            // Without subscribers the message is dropped; the null check avoids invoking an empty
            // event, which would throw.
            if (ResurrectionChanged != null)
            {
                ResurrectionChanged(UpdateTypes.Add, new RecoveryEventData(data));
            }
        }

        private void UnitsUpdateHandler(SocketEventData data)
        {
            if (ResurrectionChanged != null)
            {
                ResurrectionChanged(UpdateTypes.Update, new RecoveryEventData(data));
            }
        }

        private void UnitsRemoveHandler(SocketEventData data)
        {
            if (ResurrectionChanged != null)
            {
                ResurrectionChanged(UpdateTypes.Remove, new RecoveryEventData(data));
            }
        }

        private void AddQueueHandler(SocketEventData data)
        {
            if (ResurrectionQueueChanged != null)
            {
                ResurrectionQueueChanged(UpdateTypes.Add, new RecoveryEventData(data));
            }
        }

        private void UpdateQueueHandler(SocketEventData data)
        {
            if (ResurrectionQueueChanged != null)
            {
                ResurrectionQueueChanged(UpdateTypes.Update, new RecoveryEventData(data));
            }
        }

        private void RemoveQueueHandler(SocketEventData data)
        {
            if (ResurrectionQueueChanged != null)
            {
                ResurrectionQueueChanged(UpdateTypes.Remove, new RecoveryEventData(data));
            }
        }

        #endregion
    }
}
