/*
 * Turns the game server's march-related socket messages into client-side events, and sends march
 * commands back to the server. The constructor registers one private handler per incoming message
 * name. Each handler checks for subscribers, wraps the raw SocketEventData in a typed object and
 * raises the matching event with Add, Update or Remove. Own marches, reinforcements, defences and
 * foreign marches all follow that pattern. Enemy march info is raised through ParameterHandler
 * events that carry no update type. Outgoing requests are built with RequestBuilder under short
 * parameter keys and passed to SendAndWait.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;
using UnityEngine;

namespace Server
{
    public class MarchPlugin : BasePlugin
    {
        /// <summary>
        /// Command name used by SendAttackMonster.
        /// </summary>
        public const string MARCH_SUCCESS_SEND_MONSTER_ATTACK = "act.mrh";

        /// <summary>
        /// Command name used by Send, whose x, y and unt parameters carry the target point and the
        /// army.
        /// </summary>
        public const string MARCH_SUCCESS_SEND_UNITS = "act.mra";

        /// <summary>
        /// Sent by Cancel, which then raises MarchReturn locally.
        /// </summary>
        public const string MARCH_SUCCESS_CANCEL = "act.mrc";

        /// <summary>
        /// Used in both directions: Speedup sends it as a command, and the constructor also listens
        /// for a server message of the same name and raises SuccessSpeedUp.
        /// </summary>
        public const string MARCH_SUCCESS_SPEED_UP_MARCH = "act.mrs";

        /// <summary>
        /// Sent by Return, which then raises MarchReturn locally.
        /// </summary>
        public const string MARCH_RETURN = "act.mrr";

        /// <summary>
        /// Own march queue messages; add, upd and del map to UpdateTypes.Add, Update and Remove on
        /// MarchQueueChanged.
        /// </summary>
        public const string MARCH_ADD_QUEUE_MARCH = "mrq.add";

        public const string MARCH_UPDATE_QUEUE_MARCH = "mrq.upd";

        public const string MARCH_UPDATE_ATTACKED_INFO_MARCH = "mrq.upt";

        public const string MARCH_DELETE_QUEUE_MARCH = "mrq.del";

        public const string MARCH_ADD_QUEUE_NOTES = "ntc.add";

        public const string MARCH_UPDATE_QUEUE_NOTES = "ntc.upd";

        public const string MARCH_DELETE_QUEUE_NOTES = "ntc.del";

        /// <summary>
        /// Defence messages are parsed into ReinforceEventData, the same type reinforcements use,
        /// and raised through DefenceChanged.
        /// </summary>
        public const string MARCH_DEFENCE_ADD = "def.add";

        public const string MARCH_DEFENCE_UPDATE = "def.upd";

        public const string MARCH_DEFENCE_REMOVE = "def.del";

        public const string MARCH_DEFENCE_CITY_NAME_UPDATE = "def.upc";

        /// <summary>
        /// Reinforcement messages, raised through ReinforceChanged with the matching update type.
        /// </summary>
        public const string MARCH_REINFORCE_ADD = "rnf.add";

        public const string MARCH_REINFORCE_UPDATE = "rnf.upd";

        public const string MARCH_REINFORCE_REMOVE = "rnf.del";

        /// <summary>
        /// Sent by ReturnReinforce, with the reinforcement key under rkk.
        /// </summary>
        public const string MARCH_SUCCESS_REINFORCE_RETURN = "act.rnr";

        /// <summary>
        /// Sent by ReturnDefence, with the defence key under dkk.
        /// </summary>
        public const string MARCH_SUCCESS_DEFENCE_REMOVE = "act.dfr";

        public const string MARCH_SEARCH_LOCATION = "act.gwl";

        public const string MARCH_FINDED_LOCATION = "wld.lcn";

        public const string MARCH_REINFORCE_UPDATE_LOCATION = "rnf.upl";

        public const string MARCH_REINFORCE_UPDATE_ALLIANCE = "rnf.upa";

        public const string MARCH_DEFENCE_UPDATE_ALLIANCE = "def.upa";

        public const string DEFENCE_ALLIANCE_LOCATIONS_REMOVE = "act.dar";

        /// <summary>
        /// Sent by TutorialSend.
        /// </summary>
        public const string TUTORIAL_SEND_MARCH = "act.msq";

        public const string MARCH_COOPERATIVE_SUCCESS_SEND = "act.cmr";

        /// <summary>
        /// Sent by SendSupport.
        /// </summary>
        public const string MARCH_SEND_SUPPORT = "act.msa";

        /// <summary>
        /// Fantom removal messages for marches, reinforcements and defences; each is raised as an
        /// Update on the matching changed event, not as a Remove.
        /// </summary>
        public const string REMOVE_FANTOM_FROM_MARCH = "mrq.rmh";

        public const string REMOVE_FANTOM_FROM_REINFORCE = "rnf.rmh";

        public const string REMOVE_FANTOM_FROM_DEFENCE = "def.hrm";

        /// <summary>
        /// Enemy march info messages: add carries an array under min, while upd and del carry a
        /// single march in the message body.
        /// </summary>
        public const string MARCH_INFO_ADD = "min.add";

        public const string MARCH_INFO_UPDATE = "min.upd";

        public const string MARCH_INFO_DELETE = "min.del";

        /// <summary>
        /// Receives every march from one add message as one list; update and delete each deliver a
        /// single EnemyMarchData.
        /// </summary>
        public event ParameterHandler<List<EnemyMarchData>> EnemyMarchAdd;
        public event ParameterHandler<EnemyMarchData> EnemyMarchUpdate;
        public event ParameterHandler<EnemyMarchData> EnemyMarchDelelete;

        /// <summary>
        /// Foreign march message names are private; outside code sees these messages only through
        /// ForeignMarchChanged.
        /// </summary>
        private const string FOREIGN_MARCH_ADD = "mnt.add";

        private const string FOREIGN_MARCH_UPDATE = "mnt.upd";

        private const string FOREIGN_MARCH_REMOVE = "mnt.del";

        /// <summary>
        /// Raised with Add, Update or Remove for queue messages, and with Update when a fantom is
        /// removed from a march.
        /// </summary>
        public event UpdateHandler<MarchEventData> MarchQueueChanged;

        public event UpdateHandler<MarchEventData> SuccessSpeedUp;

        public event UpdateHandler<ReinforceEventData> ReinforceChanged;

        /// <summary>
        /// Carries the same ReinforceEventData type as ReinforceChanged, so only the event itself
        /// tells a defence apart from a reinforcement.
        /// </summary>
        public event UpdateHandler<ReinforceEventData> DefenceChanged;

        public event UpdateHandler<ForeignMarchEventData> ForeignMarchChanged;

        public event ParameterHandler<SocketEventData> FantomRemovedFromMarch;

        /// <summary>
        /// Raised by Cancel and Return after their request call, never by a server message.
        /// </summary>
        public event EmptyHandler MarchReturn;

        /// <summary>
        /// Registers 19 listeners. Each handler reads its event field at call time, so subscribers
        /// added after construction still receive messages.
        /// </summary>
        public MarchPlugin(ServerController server)
        {
            server.AddServerEventListener(MARCH_ADD_QUEUE_MARCH, AddQueueMarchHandler);
            server.AddServerEventListener(MARCH_UPDATE_QUEUE_MARCH, UpdateQueueMarchHandler);
            server.AddServerEventListener(MARCH_DELETE_QUEUE_MARCH, DeleteQueueMarchHandler);
            server.AddServerEventListener(MARCH_DEFENCE_ADD, MarchDefenceAddHandler);
            server.AddServerEventListener(MARCH_DEFENCE_UPDATE, MarchDefenceUpdateHandler);
            server.AddServerEventListener(MARCH_DEFENCE_REMOVE, MarchDefenceRemoveHandler);
            server.AddServerEventListener(MARCH_REINFORCE_ADD, MarchReinforceAddHandler);
            server.AddServerEventListener(MARCH_REINFORCE_UPDATE, MarchReinforceUpdateHandler);
            server.AddServerEventListener(MARCH_REINFORCE_REMOVE, MarchReinforceRemoveHandler);
            server.AddServerEventListener(FOREIGN_MARCH_ADD, ForeignMarchAddHandler);
            server.AddServerEventListener(FOREIGN_MARCH_UPDATE, ForeignMarchUpdateHandler);
            server.AddServerEventListener(FOREIGN_MARCH_REMOVE, ForeignMarchRemoveHandler);
            server.AddServerEventListener(MARCH_SUCCESS_SPEED_UP_MARCH, MarchSuccessSpeedUpHandler);
            server.AddServerEventListener(MARCH_INFO_ADD, MarchInfoAdd);
            server.AddServerEventListener(MARCH_INFO_UPDATE, MarchInfoUpdate);
            server.AddServerEventListener(MARCH_INFO_DELETE, MarchInfoDelelete);
            server.AddServerEventListener(REMOVE_FANTOM_FROM_MARCH, RemoveFantomFromMarchHandler);
            server.AddServerEventListener(REMOVE_FANTOM_FROM_REINFORCE, RemoveFantomFromReinforceHandler);
            server.AddServerEventListener(REMOVE_FANTOM_FROM_DEFENCE, RemoveFantomFromDefenceHandler);
        }

        /// <summary>
        /// Reports the removal as an Update, so defence listeners get the same kind of signal as
        /// for def.upd.
        /// </summary>
        private void RemoveFantomFromDefenceHandler(SocketEventData data)
        {
            if (DefenceChanged != null)
            {
                DefenceChanged(UpdateTypes.Update, (new ReinforceEventData(data)));
            }
        }

        /// <summary>
        /// Same as the defence case: the removal reaches ReinforceChanged as an Update.
        /// </summary>
        private void RemoveFantomFromReinforceHandler(SocketEventData data)
        {
            if (ReinforceChanged != null)
            {
                ReinforceChanged(UpdateTypes.Update, (new ReinforceEventData(data)));
            }
        }

        /// <summary>
        /// The fantom removal reaches MarchQueueChanged as an Update, exactly like mrq.upd.
        /// </summary>
        private void RemoveFantomFromMarchHandler(SocketEventData data)
        {
            if (MarchQueueChanged != null)
            {
                MarchQueueChanged(UpdateTypes.Update, (new MarchEventData(data)));
            }
        }

        /// <summary>
        /// Returns before any parsing when nobody listens. With subscribers, a min array of 3
        /// entries yields a list of 3 EnemyMarchData, all stamped with the same ReceiveTime; an
        /// empty array still raises EnemyMarchAdd with an empty list.
        /// </summary>
        private void MarchInfoAdd(SocketEventData data)
        {
            if (EnemyMarchAdd == null) return;
            var parsedData = new List<EnemyMarchData>();

            // The min array is looked up again on every pass through the loop.
            for (int i = 0; i < data.Data["min"].AsArray.Count; ++i)
            {
                var item = data.Data["min"].AsArray[i];
                parsedData.Add(new EnemyMarchData(item, data.ReceiveTime));
            }

            EnemyMarchAdd(parsedData);
        }

        /// <summary>
        /// Parses the whole message body as one march, unlike the min array handled by
        /// MarchInfoAdd.
        /// </summary>
        private void MarchInfoUpdate(SocketEventData data)
        {
            if (EnemyMarchUpdate != null)
            {
                EnemyMarchUpdate(new EnemyMarchData(data.Data, data.ReceiveTime));
            }
        }

        /// <summary>
        /// Builds a full EnemyMarchData from the body with the same constructor as the update path,
        /// so listeners can match the deleted march by its parsed fields.
        /// </summary>
        private void MarchInfoDelelete(SocketEventData data)
        {
            if (EnemyMarchDelelete != null)
            {
                EnemyMarchDelelete(new EnemyMarchData(data.Data, data.ReceiveTime));
            }
        }

        private void MarchSuccessSpeedUpHandler(SocketEventData data)
        {
            if (SuccessSpeedUp != null)
            {
                SuccessSpeedUp(UpdateTypes.Update, new MarchEventData(data));
            }
        }

        /// <summary>
        /// The three queue handlers differ only in the UpdateTypes value. Each message gets a fresh
        /// MarchEventData, so separate messages never share a parsed object.
        /// </summary>
        private void AddQueueMarchHandler(SocketEventData data)
        {
            if (MarchQueueChanged != null)
            {
                MarchQueueChanged(UpdateTypes.Add, new MarchEventData(data));
            }
        }

        private void UpdateQueueMarchHandler(SocketEventData data)
        {
            if (MarchQueueChanged != null)
            {
                MarchQueueChanged(UpdateTypes.Update, new MarchEventData(data));
            }
        }

        private void DeleteQueueMarchHandler(SocketEventData data)
        {
            if (MarchQueueChanged != null)
            {
                MarchQueueChanged(UpdateTypes.Remove, new MarchEventData(data));
            }
        }

        /// <summary>
        /// Defence add, update and remove mirror the reinforcement handlers below; only the event
        /// raised differs.
        /// </summary>
        private void MarchDefenceAddHandler(SocketEventData data)
        {
            if (DefenceChanged != null)
            {
                DefenceChanged(UpdateTypes.Add, new ReinforceEventData(data));
            }
        }

        private void MarchDefenceUpdateHandler(SocketEventData data)
        {
            if (DefenceChanged != null)
            {
                DefenceChanged(UpdateTypes.Update, new ReinforceEventData(data));
            }
        }

        private void MarchDefenceRemoveHandler(SocketEventData data)
        {
            if (DefenceChanged != null)
            {
                DefenceChanged(UpdateTypes.Remove, new ReinforceEventData(data));
            }
        }

        private void MarchReinforceAddHandler(SocketEventData data)
        {
            if (ReinforceChanged != null)
            {
                ReinforceChanged(UpdateTypes.Add, new ReinforceEventData(data));
            }
        }

        private void MarchReinforceUpdateHandler(SocketEventData data)
        {
            if (ReinforceChanged != null)
            {
                ReinforceChanged(UpdateTypes.Update, new ReinforceEventData(data));
            }
        }

        private void MarchReinforceRemoveHandler(SocketEventData data)
        {
            if (ReinforceChanged != null)
            {
                ReinforceChanged(UpdateTypes.Remove, new ReinforceEventData(data));
            }
        }

        /// <summary>
        /// Foreign march handlers wrap the message in ForeignMarchEventData and pass the update
        /// type that matches the message name.
        /// </summary>
        private void ForeignMarchAddHandler(SocketEventData data)
        {
            if (ForeignMarchChanged != null)
            {
                ForeignMarchChanged(UpdateTypes.Add, new ForeignMarchEventData(data));
            }
        }

        private void ForeignMarchUpdateHandler(SocketEventData data)
        {
            if (ForeignMarchChanged != null)
            {
                ForeignMarchChanged(UpdateTypes.Update, new ForeignMarchEventData(data));
            }
        }

        private void ForeignMarchRemoveHandler(SocketEventData data)
        {
            if (ForeignMarchChanged != null)
            {
                ForeignMarchChanged(UpdateTypes.Remove, new ForeignMarchEventData(data));
            }
        }

        /// <summary>
        /// Booleans go out as lowercase text: true.ToString() is "True", which becomes "true". The
        /// march type is sent as its integer value under mid. When no fantom is given, fid is sent
        /// as 0.
        /// </summary>
        public void Send(int cityId, MarchType type, Point p, Dictionary<UnitId, int> units, bool sendHero,
                         bool attackAnyway, int fantomId = 0)
        {
            SendAndWait(RequestBuilder.Build(MARCH_SUCCESS_SEND_UNITS)
                                      .AddParam("cid", cityId)
                                      .AddParam("mid", (int)type)
                                      .AddParam("x", p.X)
                                      .AddParam("y", p.Y)
                                      .AddParam("h", sendHero.ToString().ToLowerInvariant())
                                      .AddParam("unt", DataHelper.CreateUnitsJson(units))
                                      .AddParam("r", attackAnyway.ToString().ToLower())
                                      .AddParam("fid", fantomId));
        }

        /// <summary>
        /// Sends no unit list: only the city, the target point, the power flag as "true" or
        /// "false", and the fantom id, which defaults to 0.
        /// </summary>
        public void SendAttackMonster(int cityId, Point point, bool PowerAttack, int fantomId = 0)
        {
            SendAndWait(RequestBuilder.Build(MARCH_SUCCESS_SEND_MONSTER_ATTACK)
                                      .AddParam("cid", cityId)
                                      .AddParam("x", point.X)
                                      .AddParam("y", point.Y)
                                      .AddParam("p", PowerAttack.ToString().ToLowerInvariant())
                                      .AddParam("fid", fantomId));
        }

        /// <summary>
        /// Only the unit dictionary goes into this request, serialized as JSON under unt.
        /// </summary>
        public void TutorialSend(int cityId, MarchType type, Point p, Dictionary<UnitId, int> units, bool sendHero)
        {
            SendAndWait(RequestBuilder.Build(TUTORIAL_SEND_MARCH)
                                      .AddParam("unt", DataHelper.CreateUnitsJson(units)));
        }

        /// <summary>
        /// MarchReturn is raised as soon as SendAndWait returns, without checking any server
        /// result.
        /// </summary>
        public void Cancel(int cityId, string queueKey, bool money)
        {
            SendAndWait(RequestBuilder.Build(MARCH_SUCCESS_CANCEL)
                                      .AddParam("cid", cityId)
                                      .AddParam("mkk", queueKey)
                                      .AddParam("m", money.ToString().ToLowerInvariant()));

            if (MarchReturn != null)
            {
                MarchReturn();
            }
        }

        /// <summary>
        /// Like Cancel, this raises MarchReturn right after the request call returns.
        /// </summary>
        public void Return(int cityId, string queueKey)
        {
            SendAndWait(RequestBuilder.Build(MARCH_RETURN)
                                      .AddParam("cid", cityId)
                                      .AddParam("mkk", queueKey));

            if (MarchReturn != null)
            {
                MarchReturn();
            }
        }

        /// <summary>
        /// The money flag is sent as lowercase "true" or "false" under m, and the item id under
        /// iid.
        /// </summary>
        public void Speedup(int cityId, string queueKey, int itemId, bool money)
        {
            SendAndWait(RequestBuilder.Build(MARCH_SUCCESS_SPEED_UP_MARCH)
                                      .AddParam("cid", cityId)
                                      .AddParam("mkk", queueKey)
                                      .AddParam("iid", itemId)
                                      .AddParam("m", money.ToString().ToLowerInvariant()));
        }

        /// <summary>
        /// Resources are converted by GetResourceArray and sent under rss, together with the target
        /// coordinates.
        /// </summary>
        public void SendSupport(int cityId, Point point, Dictionary<ResourceType, int> resources)
        {
            SendAndWait(RequestBuilder.Build(MARCH_SEND_SUPPORT)
                                      .AddParam("cid", cityId)
                                      .AddParam("x", point.X)
                                      .AddParam("y", point.Y)
                                      .AddParam("rss", GetResourceArray(resources)));
        }

        /// <summary>
        /// Identifies the reinforcement by its string key rather than by position.
        /// </summary>
        public void ReturnReinforce(int cityId, string key)
        {
            SendAndWait(RequestBuilder.Build(MARCH_SUCCESS_REINFORCE_RETURN)
                                      .AddParam("cid", cityId)
                                      .AddParam("rkk", key));
        }

        /// <summary>
        /// Same shape as ReturnReinforce, but the key goes under dkk.
        /// </summary>
        public void ReturnDefence(int cityId, string key)
        {
            SendAndWait(RequestBuilder.Build(MARCH_SUCCESS_DEFENCE_REMOVE)
                                      .AddParam("cid", cityId)
                                      .AddParam("dkk", key));
        }
    }
}
