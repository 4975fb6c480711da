/*
 * Sends unit actions for a city and turns unit pushes into events. The request methods build
 * commands with RequestBuilder, each including the city id as cid, and pass them to SendAndWait.
 * The constructor registers handlers for city units, the unit queue, units hidden behind the wall
 * and the speed-up reply. Each handler wraps SocketEventData in a UnitEventData and raises
 * Changed, QueueChanged, HideoutChanged or SuccessSpeedUp with an UpdateTypes value taken from the
 * command. Subscribers must attach before messages arrive, since handlers drop messages nobody
 * listens to.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

namespace Server
{
    public class UnitPlugin : BasePlugin
    {
        /// <summary>
        /// No add command is registered for city units, so Changed is raised only with Update or
        /// Remove.
        /// </summary>
        public const string UNITS_UPDATE = "unt.upd";
        public const string UNITS_DELETE = "unt.del";

        /// <summary>
        /// Queue pushes, routed to QueueChanged with Add, Update or Remove.
        /// </summary>
        public const string UNITS_ADD_QUEUE = "utq.add";
        public const string UNITS_UPDATE_QUEUE = "utq.upd";
        public const string UNITS_DELETE_QUEUE = "utq.del";

        /// <summary>
        /// Wall pushes raise HideoutChanged, again only with Update or Remove; Hide and Unhide send
        /// the matching requests.
        /// </summary>
        public const string UNITS_WALL_UPDATE = "wll.upd";
        public const string UNITS_WALL_DELETE = "wll.del";

        /// <summary>
        /// Buy units to queue.
        /// </summary>
        public const string UNITS_SUCCESS_BUY = "act.uta";
        /// <summary>
        /// Request commands; UNITS_SUCCESS_SPEED_UP is the only one also registered as a listener.
        /// </summary>
        public const string UNITS_SUCCESS_SPEED_UP = "act.uts";
        public const string UNITS_SUCCESS_DELETE = "act.utd";
        public const string UNITS_SUCCESS_ADD_WALL = "act.wla";
        public const string UNITS_SUCCESS_DELETE_WALL = "act.wld";

        /// <summary>
        /// Despite the name, this is a request sent by Remove, not a pushed command.
        /// </summary>
        public const string UNITS_REMOVE = "act.und";


        public const string UNITS_ACCESS_UPDATE = "aut.upd";


        public UnitPlugin(ServerController server)
        {
            server.AddServerEventListener(UNITS_UPDATE, UnitsUpdateHandler);
            server.AddServerEventListener(UNITS_DELETE, UnitsDeleteHandler);

            server.AddServerEventListener(UNITS_ADD_QUEUE, UnitsAddQueueHandler);
            server.AddServerEventListener(UNITS_UPDATE_QUEUE, UnitsUpdateQueueHandler);
            server.AddServerEventListener(UNITS_DELETE_QUEUE, UnitsDeleteQueueHandler);

            server.AddServerEventListener(UNITS_WALL_UPDATE, UnitsWallUpdateHandler);
            server.AddServerEventListener(UNITS_WALL_DELETE, UnitsWallDeleteHandler);

            server.AddServerEventListener(UNITS_SUCCESS_SPEED_UP, UnitsSuccessSpeedUpHandler);
        }

        #region Event Handler

        public event UpdateHandler<UnitEventData> Changed;
        public event UpdateHandler<UnitEventData> SuccessSpeedUp;
        public event UpdateHandler<UnitEventData> QueueChanged;
        public event UpdateHandler<UnitEventData> HideoutChanged;

        #endregion

        #region request methods

        /// <summary>
        /// Buy units to queue.
        /// </summary>
        public void Buy(int cityId, UnitId id, int count, ObtainType obtains)
        {
            // UnitId and ObtainType go as their integer values under uid and oid; count is sent as
            // given under c.
            SendAndWait(RequestBuilder.Build(UNITS_SUCCESS_BUY)
                .AddParam("cid", cityId)
                .AddParam("uid", (int) id)
                .AddParam("c", count)
                .AddParam("oid", (int) obtains)
            );
        }

        /// <summary>
        /// queueKey is sent as tkk, the same parameter DeleteQueue uses; Speedup(3, "q", 10, true,
        /// 2) sends cid=3, tkk=q, iid=10, m=1, c=2.
        /// </summary>
        public void Speedup(int cityId, string queueKey, int itemId, bool money, int count)
        {
            SendAndWait(RequestBuilder.Build(UNITS_SUCCESS_SPEED_UP)
                .AddParam("cid", cityId)
                .AddParam("tkk", queueKey)
                .AddParam("iid", itemId)
                .AddParam("m", money ? 1 : 0)
                .AddParam("c", count)
            );
        }

        /// <summary>
        /// Remove units to queue.
        /// </summary>
        public void DeleteQueue(int cityId, string key)
        {
            SendAndWait(RequestBuilder.Build(UNITS_SUCCESS_DELETE)
                .AddParam("cid", cityId)
                .AddParam("tkk", key)
            );
        }

        public void Hide(int cityId, Dictionary<UnitId, int> units)
        {
            // Units are serialised by DataHelper.CreateUnitsJson into unt; unlike
            // ResurrectionPlugin.Resurrect, an empty dictionary is still sent.
            SendAndWait(RequestBuilder.Build(UNITS_SUCCESS_ADD_WALL)
                .AddParam("cid", cityId)
                .AddParam("unt", DataHelper.CreateUnitsJson(units))
            );
        }

        public void Unhide(int cityId, Dictionary<UnitId, int> units)
        {
            SendAndWait(RequestBuilder.Build(UNITS_SUCCESS_DELETE_WALL)
                .AddParam("cid", cityId)
                .AddParam("unt", DataHelper.CreateUnitsJson(units))
            );
        }

        /// <summary>
        /// Unlike ResurrectionPlugin.RemoveUnit, this also sends a count under c.
        /// </summary>
        public void Remove(int cityId, UnitId unitId, int count)
        {
            SendAndWait(RequestBuilder.Build(UNITS_REMOVE)
                .AddParam("cid", cityId)
                .AddParam("uid", (int) unitId)
                .AddParam("c", count)
            );
        }

        #endregion

        #region EventHandler

        private void UnitsSuccessSpeedUpHandler(SocketEventData data)
        {
            // The null check leaves the message dropped when nobody has subscribed, since invoking
            // a null event would throw NullReferenceException.
            if (SuccessSpeedUp != null)
            {
                SuccessSpeedUp(UpdateTypes.Update, new UnitEventData(data));
            }
        }

        private void UnitsUpdateHandler(SocketEventData data)
        {
            if (Changed != null)
            {
                Changed(UpdateTypes.Update, new UnitEventData(data));
            }
        }

        private void UnitsDeleteHandler(SocketEventData data)
        {
            if (Changed != null)
            {
                Changed(UpdateTypes.Remove, new UnitEventData(data));
            }
        }

        private void UnitsAddQueueHandler(SocketEventData data)
        {
            if (QueueChanged != null)
            {
                QueueChanged(UpdateTypes.Add, new UnitEventData(data));
            }
        }

        private void UnitsUpdateQueueHandler(SocketEventData data)
        {
            if (QueueChanged != null)
            {
                QueueChanged(UpdateTypes.Update, new UnitEventData(data));
            }
        }

        private void UnitsDeleteQueueHandler(SocketEventData data)
        {
            if (QueueChanged != null)
            {
                QueueChanged(UpdateTypes.Remove, new UnitEventData(data));
            }
        }

        /// <summary>
        /// Wall updates arrive as UpdateTypes.Update and deletions below as Remove, both on
        /// HideoutChanged.
        /// </summary>
        private void UnitsWallUpdateHandler(SocketEventData data)
        {
            if (HideoutChanged != null)
            {
                HideoutChanged(UpdateTypes.Update, new UnitEventData(data));
            }
        }

        private void UnitsWallDeleteHandler(SocketEventData data)
        {
            if (HideoutChanged != null)
            {
                HideoutChanged(UpdateTypes.Remove, new UnitEventData(data));
            }
        }
        #endregion
    }
}
