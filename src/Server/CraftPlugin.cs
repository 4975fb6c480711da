/*
 * Connects the game server's socket messages about materials, jewels, jewel crafts, armor crafts
 * and armor pieces to typed C# events, and sends crafting requests back to the server. The
 * constructor registers private handlers for string message keys on the given ServerController.
 * Each handler wraps the incoming SocketEventData in a data object and raises the matching event,
 * tagged with an UpdateTypes value where the event takes one. When nobody is subscribed, the
 * handler does nothing. Request methods build a keyed message with RequestBuilder, attach short
 * parameter names and pass it to SendAndWait from BasePlugin. They return nothing to the caller.
 */
using System;
using System.Collections.Generic;
using Data;
using Server;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace Server
{
    /// <summary>
    /// Keeps no state of its own beyond event subscriptions. The ServerController passed to the
    /// constructor is used only to register listeners and is not stored.
    /// </summary>
    public class CraftPlugin : BasePlugin
    {
        #region Fields

        #region Materials

        /// <summary>
        /// Each material key is registered in the constructor. The handlers map add, update, delete
        /// and refresh to UpdateTypes.Add, Update, Remove and Refresh, in that order.
        /// </summary>
        public const string MATERIAL_ADD = "mat.add";
        public const string MATERIAL_UPDATE = "mat.upd";
        public const string MATERIAL_DELETE = "mat.del";
        public const string MATERIAL_REFRESH = "mat.rfr";

        #endregion

        #region Jewels

        /// <summary>
        /// Incoming jewel keys all raise JewelChanged. JEWEL_REMOVE is reported as
        /// UpdateTypes.Remove.
        /// </summary>
        public const string JEWEL_ADD = "jwr.add";
        public const string JEWEL_REMOVE = "jwr.del";
        public const string JEWEL_UPDATE = "jwr.upd";

        /// <summary>
        /// Jewel craft keys are registered inside the constructor's Materials region, but they
        /// raise JewelCraftChanged, not MaterialChanged.
        /// </summary>
        public const string JEWEL_CRAFT_ADD = "jct.add";
        public const string JEWEL_CRAFT_DEL = "jct.del";
        public const string JEWEL_CRAFT_UPDATE = "jct.upd";

        #endregion

        #region Crafts
        
        /// <summary>
        /// Craft keys raise CraftChanged, with Add, Update or Remove matching the key's suffix.
        /// </summary>
        public const string CRAFT_ADD = "cft.add";
        public const string CRAFT_UPDATE = "cft.upd";
        public const string CRAFT_DELETE = "cft.del";

        #endregion

        #region Actions

        /// <summary>
        /// Most keys in this region are only sent. CRAFT_SPEED_UP, JEWEL_CRAFT_SPEED_UP,
        /// ARMOR_DESTROY and the arm.* keys are also registered as listeners in the constructor.
        /// </summary>
        public const string CRAFT_MATERIAL = "act.crm";

        /// <summary>
        /// INSERT_JEWEL and REMOVE_JEWEL are sent with the same addressing fields (cid, h, akk,
        /// sid, jsid), so one slot is identified the same way for both calls.
        /// </summary>
        public const string INSERT_JEWEL = "act.inj";
        public const string REMOVE_JEWEL = "act.rmj";

        /// <summary>
        /// Sent by CraftArmor. The materials array travels under "mtr".
        /// </summary>
        public const string CRAFT_ARMOR = "act.crs";
        public const string CRAFT_CANCEL = "act.acc";
        public const string CRAFT_SPEED_UP = "act.asd";
        /// <summary>
        /// Sent by CombineJewel, not by a method named after crafting jewels.
        /// </summary>
        public const string CRAFT_JEWEL = "act.scj";

        /// <summary>
        /// Jewel craft cancel and complete use "jkk" for the craft key, while armor craft calls use
        /// "ckk".
        /// </summary>
        public const string JEWEL_CRAFT_CANCEL = "act.ccj";
        public const string JEWEL_CRAFT_SPEED_UP = "act.csj";

        /// <summary>
        /// Serves two roles. DestroyArmor sends it as a request key, and the constructor also
        /// listens to it and routes it to ArmorRemoveHandler, so an incoming message under this key
        /// is reported as an armor Remove.
        /// </summary>
        public const string ARMOR_DESTROY = "act.arr";
        /// <summary>
        /// Incoming messages under the arm.* keys must carry an "arm" array, which the armor
        /// handlers cast to JSONArray.
        /// </summary>
        public const string ARMOR_ADD = "arm.add";
        public const string ARMOR_REMOVE = "arm.del";
        public const string ARMOR_UPDATE = "arm.upd";
        public const string ARMOR_RESET = "arm.rst";

        /// <summary>
        /// Sent by CompleteCraft and CompleteJewelCraft. No listener is registered for these keys.
        /// </summary>
        public const string CRAFT_COMPLETE = "act.acm";
        public const string JEWEL_CRAFT_COMPLETE = "act.cjc";

        /// <summary>
        /// Used only as the request key of DestoryArmorOnHero.
        /// </summary>
        public const string ARMOR_DESTROY_ON_HERO = "act.har2";

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// The UpdateHandler events receive an UpdateTypes value plus a payload. The
        /// ParameterHandler events receive only the payload.
        /// </summary>
        public event UpdateHandler<MaterialEventData> MaterialChanged;
        public event UpdateHandler<JewelEventData> JewelChanged;
        public event UpdateHandler<JewelCraftEventData> JewelCraftChanged;
        public event UpdateHandler<CraftEventData> CraftChanged;
        /// <summary>
        /// Raised when the server sends CRAFT_SPEED_UP, always with UpdateTypes.Update.
        /// </summary>
        public event UpdateHandler<CraftEventData> SuccessSpeedUp;
        /// <summary>
        /// Raised when the server sends JEWEL_CRAFT_SPEED_UP, always with UpdateTypes.Update.
        /// </summary>
        public event UpdateHandler<JewelCraftEventData> JewelSuccessSpeedUp;
        /// <summary>
        /// The payload is an ArrayData of ArmorData built from the message's "arm" array and its
        /// receive time.
        /// </summary>
        public event UpdateHandler<ArrayData<ArmorData>> ArmorChanged;
        /// <summary>
        /// Raised for ARMOR_RESET with the armor array and no UpdateTypes value.
        /// </summary>
        public event ParameterHandler<ArrayData<ArmorData>> ArmorReseted;
        /// <summary>
        /// Raised locally by DestroyArmor with the armor id the caller passed in, not in response
        /// to any server message.
        /// </summary>
        public event ParameterHandler<int> WaitingForDestroyArmor;

        #endregion

        #region Constructor

        /// <summary>
        /// Registers every incoming key this plugin handles. ARMOR_DESTROY and ARMOR_REMOVE share
        /// ArmorRemoveHandler. Keys that are only sent, such as CRAFT_MATERIAL, are not registered
        /// here.
        /// </summary>
        public CraftPlugin(ServerController server)
            : base()
        {
            #region Jewels
            
            server.AddServerEventListener(JEWEL_ADD, JewelAddHandler);
            server.AddServerEventListener(JEWEL_REMOVE, JewelRemoveHandler);
            server.AddServerEventListener(JEWEL_UPDATE, JewelUpdateHandler);

            #endregion

            #region Materials

            server.AddServerEventListener(MATERIAL_ADD, MaterialAddHandler);
            server.AddServerEventListener(MATERIAL_UPDATE, MaterialUpdateHandler);
            server.AddServerEventListener(MATERIAL_DELETE, MaterialDeleteHandler);
			server.AddServerEventListener(MATERIAL_REFRESH, MaterialRefreshHandler);
            server.AddServerEventListener(JEWEL_CRAFT_ADD, JewelCraftAddHandler);
            server.AddServerEventListener(JEWEL_CRAFT_UPDATE, JewelCraftUpdateHandler);
            server.AddServerEventListener(JEWEL_CRAFT_DEL, JewelCraftDeleteHandler);

			#endregion
			
			#region Crafts

            server.AddServerEventListener(CRAFT_ADD, CraftAddHandler);
            server.AddServerEventListener(CRAFT_UPDATE, CraftUpdateHandler);
            server.AddServerEventListener(CRAFT_DELETE, CraftDeleteHandler);

			#endregion
			
            server.AddServerEventListener(ARMOR_DESTROY, ArmorRemoveHandler);
            server.AddServerEventListener(ARMOR_ADD, ArmorAddHandler);
            server.AddServerEventListener(ARMOR_REMOVE, ArmorRemoveHandler);
            server.AddServerEventListener(ARMOR_UPDATE, ArmorUpdateHandler);
            server.AddServerEventListener(ARMOR_RESET, ArmorResetHandler);

            server.AddServerEventListener(CRAFT_SPEED_UP, CraftSuccessSpeedUpHandler);
            server.AddServerEventListener(JEWEL_CRAFT_SPEED_UP, JewelCraftSuccessSpeedUpHandler);
        }

        #endregion

        #region Handlers
        
        #region Success SpeedUp

        /// <summary>
        /// Every handler in this class checks its event for null before raising it, because raising
        /// an event with no subscribers would throw NullReferenceException. Messages that arrive
        /// with no subscriber are therefore dropped.
        /// </summary>
        private void CraftSuccessSpeedUpHandler(SocketEventData data)
        {
            if (SuccessSpeedUp != null)
                SuccessSpeedUp(UpdateTypes.Update,
                               new CraftEventData(data));
        }

        /// <summary>
        /// Turns the raw message into JewelCraftEventData, so listeners of JewelSuccessSpeedUp
        /// never see the SocketEventData itself.
        /// </summary>
        private void JewelCraftSuccessSpeedUpHandler(SocketEventData data)
        {
            if (JewelSuccessSpeedUp != null)
                JewelSuccessSpeedUp(UpdateTypes.Update,
                                    new JewelCraftEventData(data));
        }

        #endregion

        #region Jewels
        
        /// <summary>
        /// The three jewel handlers differ only in the UpdateTypes value they pass with the same
        /// JewelEventData wrapping.
        /// </summary>
        private void JewelAddHandler(SocketEventData data)
        {
            if (JewelChanged != null)
                JewelChanged(UpdateTypes.Add,
                             new JewelEventData(data));
        }

        private void JewelUpdateHandler(SocketEventData data)
        {
            if (JewelChanged != null)
                JewelChanged(UpdateTypes.Update,
                             new JewelEventData(data));
        }

        private void JewelRemoveHandler(SocketEventData data)
        {
            if (JewelChanged != null)
                JewelChanged(UpdateTypes.Remove,
                             new JewelEventData(data));
        }

        #endregion

        #region Materials

        /// <summary>
        /// Each material handler builds a new MaterialEventData from the message and differs only
        /// in the update type.
        /// </summary>
        private void MaterialAddHandler(SocketEventData data)
        {
            if (MaterialChanged != null)
                MaterialChanged(UpdateTypes.Add,
                                new MaterialEventData(data));
        }

        private void MaterialDeleteHandler(SocketEventData data)
        {
            if (MaterialChanged != null)
                MaterialChanged(UpdateTypes.Remove,
                                new MaterialEventData(data));
        }

        /// <summary>
        /// The only handler in this class that reports UpdateTypes.Refresh.
        /// </summary>
        private void MaterialRefreshHandler(SocketEventData data)
        {
            if (MaterialChanged != null)
                MaterialChanged(UpdateTypes.Refresh,
                                new MaterialEventData(data));
        }

        private void MaterialUpdateHandler(SocketEventData data)
        {
            if (MaterialChanged != null)
                MaterialChanged(UpdateTypes.Update,
                                new MaterialEventData(data));
        }

        #endregion

        #region Crafts

        /// <summary>
        /// CraftEventData is built from the whole message here, the same way as in
        /// CraftSuccessSpeedUpHandler.
        /// </summary>
        private void CraftAddHandler(SocketEventData data)
        {
            if (CraftChanged != null)
            {
                CraftChanged(UpdateTypes.Add,
                             new CraftEventData(data));
            }
        }

        private void CraftUpdateHandler(SocketEventData data)
        {
            if (CraftChanged != null)
                CraftChanged(UpdateTypes.Update,
                             new CraftEventData(data));
        }

        private void CraftDeleteHandler(SocketEventData data)
        {
            if (CraftChanged != null)
                CraftChanged(UpdateTypes.Remove,
                             new CraftEventData(data));
        }

        #endregion

        #region Jewels

        /// <summary>
        /// Jewel craft add, update and delete all feed JewelCraftChanged, with Add, Update and
        /// Remove respectively.
        /// </summary>
        private void JewelCraftAddHandler(SocketEventData data)
        {
            if (JewelCraftChanged != null)
            {
                JewelCraftChanged(UpdateTypes.Add,
                                  new JewelCraftEventData(data));
            }
        }

        private void JewelCraftUpdateHandler(SocketEventData data)
        {
            if (JewelCraftChanged != null)
                JewelCraftChanged(UpdateTypes.Update,
                                  new JewelCraftEventData(data));
        }

        private void JewelCraftDeleteHandler(SocketEventData data)
        {
            if (JewelCraftChanged != null)
                JewelCraftChanged(UpdateTypes.Remove,
                                  new JewelCraftEventData(data));
        }

        #endregion

        #region Requests

        /// <summary>
        /// Начало крафта материала
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="count">Количество материалов, добавленных к крафту</param>
        /// <param name="materialId">Id материала</param>
        /// <param name="classType">Класс материала (обычный или дополнительный)</param>
        public void CraftMaterial(int cityId, int count, int materialId, MaterialClassType classType, ObtainType obtainType)
        {
            // Both enums are cast to int, so the message carries their numeric values. Renumbering
            // MaterialClassType or ObtainType changes what the server receives.
            SendAndWait(RequestBuilder.Build(CRAFT_MATERIAL)
                                      .AddParam("cid", cityId)
                                      .AddParam("mid", materialId)
                                      .AddParam("oid", (int)obtainType)
                                      .AddParam("clid", (int)classType)
                                      .AddParam("c", count));
        }

        /// <summary>
        /// Вставить в слот драгоценность
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="heroArmor">Является ли броня слота героической</param>
        /// <param name="armorKey">Id брони, в которой находится слот</param>
        /// <param name="heroArmorSlotId">id слота в броне</param>
        /// <param name="jewelrySlotId">id слота в слоте</param>
        /// <param name="classType">Обычная или дополнительная драгоценность</param>
        /// <param name="jewerlyType">id драгоценности</param>
        public void InsertJewel(int cityId, bool heroArmor, int armorKey, int heroArmorSlotId, int jewelrySlotId, MaterialClassType classType, int jewerlyType)
        {
            // heroArmor goes out as a bool, while the speed-up methods turn their money flag into
            // 1 or 0 before sending.
            SendAndWait(RequestBuilder.Build(INSERT_JEWEL)
                                      .AddParam("cid", cityId)
                                      .AddParam("h", heroArmor)
                                      .AddParam("akk", armorKey)
                                      .AddParam("sid", heroArmorSlotId)
                                      .AddParam("jsid", jewelrySlotId)
                                      .AddParam("clid", (int)classType)
                                      .AddParam("jid", jewerlyType));
        }

        /// <summary>
        /// Убрать драгоценность из слота
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="heroArmor">Является ли броня слота героической</param>
        /// <param name="armorKey">Id брони, в которой находится слот</param>
        /// <param name="heroArmorSlotId">id слота в броне</param>
        /// <param name="jewelrySlotId">id слота в слоте</param>
        /// <param name="itemId">id драгоценности</param>
        /// <param name="money">оплатить или заплатить день</param>
        public void RemoveJewel(int cityId, bool heroArmor, int armorKey, int heroArmorSlotId, int jewelrySlotId, int itemId, bool money)
        {
            // Uses the same slot addressing as InsertJewel and adds the item id under "iid". The
            // money flag is sent as a bool without conversion.
            SendAndWait(RequestBuilder.Build(REMOVE_JEWEL)
                                      .AddParam("cid", cityId)
                                      .AddParam("h", heroArmor)
                                      .AddParam("akk", armorKey)
                                      .AddParam("sid", heroArmorSlotId)
                                      .AddParam("jsid", jewelrySlotId)
                                      .AddParam("iid", itemId)
                                      .AddParam("m", money));
        }

        /// <summary>
        /// Начало крафта брони
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="armorId">Id брони, которая будет создаваться</param>
        /// <param name="obtainType">Режим крафта (обычный или массовый)</param>
        /// <param name="materials">Список параметров для материалов, которые будут использованы в процессе крафта</param>
        public void CraftArmor(int cityId, int armorId, ObtainType obtainType, JSONArray materials)
        {
            // The JSONArray of material parameters is attached as given under "mtr". Its contents
            // are not checked here.
            SendAndWait(RequestBuilder.Build(CRAFT_ARMOR)
                                      .AddParam("cid", cityId)
                                      .AddParam("aid", armorId)
                                      .AddParam("oid", (int)obtainType)
                                      .AddParam("mtr", materials));
        }

        /// <summary>
        /// Добавить драгоценность в корзину
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="jewelId">Id драгоценности</param>
        /// <param name="obtainType">Режим крафта (обычный или массовый)</param>
        /// <param name="classType">Класс драгоценности (обычная или дополнительная)</param>
        public void CombineJewel(int cityId, int jewelId, ObtainType obtainType, MaterialClassType classType)
        {
            // Carries no count, unlike CraftMaterial, so each call names a single jewel id and
            // class.
            SendAndWait(RequestBuilder.Build(CRAFT_JEWEL)
                                      .AddParam("cid", cityId)
                                      .AddParam("jid", jewelId)
                                      .AddParam("oid", (int)obtainType)
                                      .AddParam("clid", (int)classType));
        }

        /// <summary>
        /// Сократить время крафта
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="craftKey">Id крафта</param>
        /// <param name="itemId">Id предмета, за счет которого сокращается время</param>
        /// <param name="money">Оплатить или заплатить</param>
        /// <param name="count">Количество</param>
        public void SpeedupCraft(int cityId, String craftKey, int itemId, bool money, int count)
        {
            // The money flag becomes 1 for true and 0 for false. For example, money true and count
            // 3 sends m=1 and c=3, along with the craft key under "ckk".
            SendAndWait(RequestBuilder.Build(CRAFT_SPEED_UP)
                                      .AddParam("cid", cityId)
                                      .AddParam("ckk", craftKey)
                                      .AddParam("iid", itemId)
                                      .AddParam("m", money ? 1 : 0)
                                      .AddParam("c", count));
        }

        /// <summary>
        /// Сократить время ковки драгоценности
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="craftKey">Id крафта</param>
        /// <param name="itemId">Id предмета, за счет которого сокращается время</param>
        /// <param name="money">Оплатить или заплатить</param>
        public void SpeedupJewelCraft(int cityId, String craftKey, int itemId, bool money)
        {
            // Same shape as SpeedupCraft, but the key travels under "jkk" and no count is sent.
            SendAndWait(RequestBuilder.Build(JEWEL_CRAFT_SPEED_UP)
                                      .AddParam("cid", cityId)
                                      .AddParam("jkk", craftKey)
                                      .AddParam("iid", itemId)
                                      .AddParam("m", money ? 1 : 0));
        }

        /// <summary>
        /// Отмена крафта
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="craftKey">Ключ крафта</param>
        public void CancelCraft(int cityId, String craftKey)
        {
            // Sends only the city and the string craft key. Any resulting change to the craft list
            // would have to come through the registered craft listeners.
            SendAndWait(RequestBuilder.Build(CRAFT_CANCEL)
                                      .AddParam("cid", cityId)
                                      .AddParam("ckk", craftKey));
        }

        /// <summary>
        /// Отмена ковки драгоценности
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="craftKey">Ключ крафта</param>
        public void CancelJewelCraft(int cityId, String craftKey)
        {
            // Mirrors CancelCraft, using the jewel craft cancel key and "jkk".
            SendAndWait(RequestBuilder.Build(JEWEL_CRAFT_CANCEL)
                                      .AddParam("cid", cityId)
                                      .AddParam("jkk", craftKey));
        }

        /// <summary>
        /// Завершение крафта
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="craftKey">Ключ крафта</param>
        public void CompleteCraft(int cityId, String craftKey)
        {
            // Uses CRAFT_COMPLETE with the same city and "ckk" pair as CancelCraft.
            SendAndWait(RequestBuilder.Build(CRAFT_COMPLETE)
                                      .AddParam("cid", cityId)
                                      .AddParam("ckk", craftKey));
        }

        /// <summary>
        /// Завершение ковки драгоценности
        /// </summary>
        /// <param name="cityId">Id города</param>
        /// <param name="craftKey">Ключ драгоценности</param>
        public void CompleteJewelCraft(int cityId, String craftKey)
        {
            // Uses JEWEL_CRAFT_COMPLETE with "jkk", matching the other jewel craft requests.
            SendAndWait(RequestBuilder.Build(JEWEL_CRAFT_COMPLETE)
                                      .AddParam("cid", cityId)
                                      .AddParam("jkk", craftKey));
        }

        /// <summary>
        /// The armor id is sent under "akk", the same field name InsertJewel and RemoveJewel use
        /// for the armor key.
        /// </summary>
        public void DestroyArmor(int cityId, int armorId)
        {
            SendAndWait(RequestBuilder.Build(ARMOR_DESTROY)
                                      .AddParam("cid", cityId)
                                      .AddParam("akk", armorId));
            // Raised after SendAndWait returns, with the caller's armorId. It does not depend on
            // anything the server sends back.
            if (WaitingForDestroyArmor != null)
                WaitingForDestroyArmor(armorId);
        }

        #endregion

        #region Armors

        /// <summary>
        /// The cast of data.Data["arm"] to JSONArray throws InvalidCastException if the value is
        /// some other type. The message's ReceiveTime is passed into the ArrayData.
        /// </summary>
        private void ArmorAddHandler(SocketEventData data)
        {
            if (ArmorChanged != null)
                ArmorChanged(UpdateTypes.Add,
                             new ArrayData<ArmorData>((SimpleJson.JSONArray)data.Data["arm"],
                                                      data.ReceiveTime));
        }

        /// <summary>
        /// Handles both ARMOR_DESTROY and ARMOR_REMOVE messages, so listeners cannot tell from the
        /// event which key arrived.
        /// </summary>
        private void ArmorRemoveHandler(SocketEventData data)
        {
            if (ArmorChanged != null)
                ArmorChanged(UpdateTypes.Remove,
                             new ArrayData<ArmorData>((SimpleJson.JSONArray)data.Data["arm"],
                                                      data.ReceiveTime));
        }

        /// <summary>
        /// Same wrapping as the add and remove handlers, tagged UpdateTypes.Update.
        /// </summary>
        private void ArmorUpdateHandler(SocketEventData data)
        {
            if (ArmorChanged != null)
                ArmorChanged(UpdateTypes.Update,
                             new ArrayData<ArmorData>((SimpleJson.JSONArray)data.Data["arm"],
                                                      data.ReceiveTime));
        }

        /// <summary>
        /// Raises ArmorReseted instead of ArmorChanged, so subscribers to ArmorChanged are not told
        /// about a reset.
        /// </summary>
        private void ArmorResetHandler(SocketEventData data)
        {
            if (ArmorReseted != null)
                ArmorReseted(new ArrayData<ArmorData>((SimpleJson.JSONArray)data.Data["arm"],
                                                      data.ReceiveTime));
        }
            
        /// <summary>
        /// Sends the hero slot id under "sid". Unlike DestroyArmor, it raises no local event.
        /// </summary>
        public void DestoryArmorOnHero(int cityId, int slotId)
        {
            SendAndWait(RequestBuilder.Build(ARMOR_DESTROY_ON_HERO)
                                      .AddParam("cid", cityId)
                                      .AddParam("sid", slotId));
        }

        #endregion
        #endregion
    }
}
