using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

namespace Server
{
    public class RecoveryPlugin : BasePlugin
    {
        public const string UNITS_ADD = "lzr.add";
        public const string UNITS_UPDATE = "lzr.upd";
        public const string UNITS_REMOVE = "lzr.del";

        public const string ADD_RECOVER_QUEUE = "lrr.add";
        public const string UPDATE_RECOVER_QUEUE = "lrr.upd";
        public const string REMOVE_RECOVER_QUEUE = "lrr.del";

        public const string RECOVER_UNITS = "act.lzr";

        public const string REMOVE_UNIT = "act.lzd";

        public const string SPEED_UP_RECOVER = "act.lzs";

        public const string CANCEL_RECOVER = "act.lzn";

        public event UpdateHandler<RecoveryEventData> RecoveryChanged;

        public event UpdateHandler<RecoveryEventData> RecoveryQueueChanged; 

        public event UpdateHandler<RecoveryEventData> SuccessSpeedUp;
        
        #region Constructors
        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="server">Instance of Server Controller for processing server events</param>
        public RecoveryPlugin(ServerController server)
        {
            server.AddServerEventListener(UNITS_ADD, UnitsAddHandler);
            server.AddServerEventListener(UNITS_UPDATE, UnitsUpdateHandler);
            server.AddServerEventListener(UNITS_REMOVE, UnitsRemoveHandler);
            server.AddServerEventListener(ADD_RECOVER_QUEUE, AddQueueHandler);
            server.AddServerEventListener(UPDATE_RECOVER_QUEUE, UpdateQueueHandler);
            server.AddServerEventListener(REMOVE_RECOVER_QUEUE, RemoveQueueHandler);
            server.AddServerEventListener(SPEED_UP_RECOVER, RecoverySuccessSpeedUpHandler);
        }
        #endregion

        #region Plugin Methods(Requests)
        /// <summary>
        /// Recover wounded units
        /// </summary>
        /// <param name="cityId">Id of city with the wounded units</param>
        /// <param name="units">Dictionary where key is unit id and value is count of it wounded units for recover</param>
        public void Recover(int cityId, Dictionary<UnitId, int> units, ObtainType obtainType)
        {
            if(units.Count == 0) return;

            SendAndWait(RequestBuilder.Build(RECOVER_UNITS)
                                          .AddParam("cid", cityId)
                                          .AddParam("unt", DataHelper.CreateUnitsJson(units))
                                          .AddParam("oid", (int)obtainType));
        }

        /// <summary>
        /// Remove Wounded Unit
        /// </summary>
        public void RemoveUnit(int cityId, UnitId unitId, int count)
        {
            SendAndWait(RequestBuilder.Build(REMOVE_UNIT)
                                      .AddParam("cid", cityId)
                                      .AddParam("cnt", count)
                                      .AddParam("uid", (int)unitId));
        }

        /// <summary>
        /// Speed up recover units process
        /// </summary>
        /// <param name="cityId">Id of city with recovering units queue</param>
        /// <param name="queueKey">Key of queue speeding up</param>
        /// <param name="itemId">Id of speed up item</param>
        /// <param name="money">Whether the speed up is paid with money</param>
        /// <param name="count">Units count in queue after speed up</param>
        public void Speedup(int cityId, string queueKey, int itemId, bool money, int count)
        {
            SendAndWait(RequestBuilder.Build(SPEED_UP_RECOVER)
                                          .AddParam("cid", cityId)
                                          .AddParam("lkk", queueKey)
                                          .AddParam("iid", itemId)
                                          .AddParam("m", money ? 1 : 0)
                                          .AddParam("c", count));
        }

        /// <summary>
        /// Cancel current recover process
        /// </summary>
        /// <param name="cityId">Id of current active city(with recovering)</param>
        /// <param name="queueKey">Key of queue to cancel</param>
        public void CancelRecover(int cityId, string queueKey)
        {
            SendAndWait(RequestBuilder.Build(CANCEL_RECOVER)
                                          .AddParam("cid", cityId)
                                          .AddParam("lkk", queueKey));
        }
        #endregion

        #region Plugin Event handlers
        /// <summary>
        /// Handle finish speed up recover
        /// </summary>
        private void RecoverySuccessSpeedUpHandler(SocketEventData data)
        {
            if (SuccessSpeedUp != null)
            {
                SuccessSpeedUp(UpdateTypes.Update, new RecoveryEventData(data));
            }
        }
        /// <summary>
        /// Handle wounded units add command
        /// </summary>
        private void UnitsAddHandler(SocketEventData data)
        {
            if (RecoveryChanged != null)
            {
                RecoveryChanged(UpdateTypes.Add, new RecoveryEventData(data));
            }
        }

        /// <summary>
        /// Handle wounded units update command
        /// </summary>
        private void UnitsUpdateHandler(SocketEventData data)
        {
            if (RecoveryChanged != null)
            {
                RecoveryChanged(UpdateTypes.Update, new RecoveryEventData(data));
            }
        }

        /// <summary>
        /// Handle wounded units remove command
        /// </summary>
        private void UnitsRemoveHandler(SocketEventData data)
        {
            if (RecoveryChanged != null)
            {
                RecoveryChanged(UpdateTypes.Remove, new RecoveryEventData(data, true));
            }
        }

        /// <summary>
        /// Handle recover queues add event
        /// </summary>
        private void AddQueueHandler(SocketEventData data)
        {
            if (RecoveryQueueChanged != null)
            {
                RecoveryQueueChanged(UpdateTypes.Add, new RecoveryEventData(data));
            }
        }

        /// <summary>
        /// Handle recover queues update event
        /// </summary>
        private void UpdateQueueHandler(SocketEventData data)
        {
            if (RecoveryQueueChanged != null)
            {
                RecoveryQueueChanged(UpdateTypes.Update, new RecoveryEventData(data));
            }
        }

        /// <summary>
        /// Handle recover queues remove event
        /// </summary>
        private void RemoveQueueHandler(SocketEventData data)
        {
            if (RecoveryQueueChanged != null)
            {
                RecoveryQueueChanged(UpdateTypes.Remove, new RecoveryEventData(data));
            }
        }
        #endregion


    }
}
