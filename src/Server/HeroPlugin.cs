/*
 * Connects the hero screens to the game server in both directions. The constructor registers
 * private handlers for incoming hero, phantom and equipment-set messages on the given
 * ServerController. Each handler wraps the payload and raises one or more public events. The
 * public methods build outgoing action requests through RequestBuilder and pass them to
 * SendAndWait; they return nothing. Some message names share a handler: HERO_UPD and HER_STATE_UPD
 * both reach HeroUpdateHandler, and the two phantom update names both reach
 * HeroFantomUpdateHandler. Beyond event subscriptions the class holds no state of its own.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Data;

namespace Server
{
    public class HeroPlugin : BasePlugin
    {
        #region Constants

        /// <summary>
        /// The names in this group with the act. prefix are outgoing actions used by the request
        /// methods; the rest are incoming messages registered in the constructor.
        /// </summary>
        public const string HERO_ADD = "her.add";
        public const string HERO_PRF = "her.prf";
        public const string HERO_UPD = "her.lvl";
        public const string HER_STATE_UPD = "her.stt";
        public const string HERO_ARMOR_UPD = "her.arm";
        public const string SUCCESS_HERO_RENAME = "act.hrn";
        public const string HERO_UPGRADE_SKILL = "act.hru";
        public const string HERO_SPELLPOWER_UPD = "her.spl";
        public const string HERO_LAST_MONSTER_ATTACK_UPD = "her.mlt";
        public const string HERO_UPD_SKIN = "act.hrs";
        public const string HERO_ADD_ARMOR = "act.gaa2";
        public const string HERO_REMOVE_ARMOR = "act.gar2";
        public const string HERO_RESET_SKILLS = "act.hrr";

        /// <summary>
        /// All four phantom names are incoming. HERO_FANTOM_UPDATE ("fnt") and
        /// HERO_FANTOM_UPDATE_STATE ("fnm") differ only in prefix and lead to the same update
        /// handler.
        /// </summary>
        public const string HERO_FANTOM_ADD = "fnm.add";
        public const string HERO_FANTOM_UPDATE = "fnt.upd";
        public const string HERO_FANTOM_UPDATE_STATE = "fnm.upd";
        public const string HERO_FANTOM_DELETE = "fnm.del";

        /// <summary>
        /// These incoming set messages are registered in the constructor and raise HeroSetChanged
        /// or one of the two set parameter events.
        /// </summary>
        public const string HERO_SET_ADD = "set.add";
        public const string HERO_SET_DELETE = "set.del";
        public const string HERO_SET_UPDATE = "set.upd";
        public const string HERO_SET_UPDATE_POINTS = "set.upp";
        public const string HERO_SET_UPDATE_SELECTED_SLOT = "set.ups";

        /// <summary>
        /// Outgoing set actions, each sent by one of the set request methods, from CreateSet
        /// through ResaveSet.
        /// </summary>
        public const string HERO_CREATE_SET = "act.sec";
        public const string HERO_ACTIVATE_SET = "act.sea";
        public const string HERO_UPDATE_SET_NAME = "act.sen";
        public const string HERO_DELETE_SET = "act.sed";
        public const string HERO_SET_RESAVE = "act.seu";
        #endregion

        #region Events

        /// <summary>
        /// UpdateHandler events receive an UpdateTypes value (Add, Update or Remove) and the
        /// payload. ParameterHandler events receive only the payload.
        /// </summary>
        public event UpdateHandler<HeroEventData> HeroChanged;
        /// <summary>
        /// Unlike the other events, this one passes the raw SocketEventData without wrapping it.
        /// </summary>
        public event UpdateHandler<SocketEventData> HeroFantomChanged;
        public event UpdateHandler<HeroEventData> HeroLevelChanged;
        public event UpdateHandler<HeroEventData> HeroArmorChanged;
        public event ParameterHandler<HeroEventData> HeroSpellPowerChanged;
        public event UpdateHandler<HeroSetEventData> HeroSetChanged;
        public event ParameterHandler<HeroSetEventData> HeroSetUpdatePointsChanged;
        public event ParameterHandler<HeroSetEventData> HeroSetUpdateSelectedSlotChanged;
        #endregion

        /// <summary>
        /// Every incoming name must be registered here before the server delivers it. A handler
        /// added to the class but not registered here is never called.
        /// </summary>
        public HeroPlugin(ServerController server)
        {
            server.AddServerEventListener(HERO_ADD, HeroAddHandler);
            server.AddServerEventListener(HERO_UPD, HeroUpdateHandler);
            server.AddServerEventListener(HER_STATE_UPD, HeroUpdateHandler);
            server.AddServerEventListener(HERO_PRF, HeroRenameHandler);
            server.AddServerEventListener(HERO_ARMOR_UPD, HeroArmorUpdate);
            server.AddServerEventListener(HERO_SPELLPOWER_UPD, HeroSpellPowerUpdate);
            server.AddServerEventListener(HERO_LAST_MONSTER_ATTACK_UPD, HeroMonsterLastAttackUpdate);

            server.AddServerEventListener(HERO_FANTOM_ADD, HeroFantomAddHandler);
            server.AddServerEventListener(HERO_FANTOM_UPDATE, HeroFantomUpdateHandler);
            server.AddServerEventListener(HERO_FANTOM_UPDATE_STATE, HeroFantomUpdateHandler);
            server.AddServerEventListener(HERO_FANTOM_DELETE, HeroFantomDeleteHandler);

            server.AddServerEventListener(HERO_SET_ADD, HeroSetAddHandler);
            server.AddServerEventListener(HERO_SET_DELETE, HeroSetDeleteHandler);
            server.AddServerEventListener(HERO_SET_UPDATE, HeroSetUpdateHandler);
            server.AddServerEventListener(HERO_SET_UPDATE_POINTS, HeroSetUpdatePointsHandler);
            server.AddServerEventListener(HERO_SET_UPDATE_SELECTED_SLOT, HeroSetUpdateSelectedSlotHandler);
        }
        /// <summary>
        /// обновление имени героя 
        /// </summary>
        /// <param name="cityId">номер города</param>
        /// <param name="name"> новое имя</param>
        /// <param name="money">true если за деньги, false если за голду</param>
        public void RenameHero(int cityId, string name, bool money)
        {
            // The bool is sent as an integer flag, so money true gives m=1 and false gives m=0.
            SendAndWait(RequestBuilder.Build(SUCCESS_HERO_RENAME).AddParam("cid", cityId).
               AddParam("n", name).AddParam("m", money ? 1 : 0));
        }

        /// <summary>
        /// Прокачка скилла героя
        /// </summary>
        /// <param name="cityId">ид города</param>
        /// <param name="skillId">ид скилла</param>
        public void UpgradeHeroSkill(int cityId, int skillId)
        {
            SendAndWait(RequestBuilder.Build(HERO_UPGRADE_SKILL).
                AddParam("cid", cityId).AddParam("sid", skillId));
        }

        /// <summary>
        /// Обновляет скин персоанажа
        /// </summary>
        /// <param name="cityId">ид города</param>
        /// <param name="skinId">ид скина</param>
        /// <param name="heroSex">пол героя</param>
        /// <param name="forMoney">за деньги или голду</param>
        public void UpdateSkin(int cityId, int skinId,HeroSexType heroSex, bool forMoney)
        {
            // The hero sex is sent under "hid" as the integer value of its HeroSexType member, and
            // the payment choice is sent as 1 or 0 under "m".
            SendAndWait(RequestBuilder.Build(HERO_UPD_SKIN).AddParam("cid", cityId).
                AddParam("sid", skinId).AddParam("hid", (int)heroSex).AddParam("m", forMoney ? 1:0));
        }

        /// <summary>
        /// Sends the armor key under "akk" and the target slot under "sid" for the hero in the
        /// given city.
        /// </summary>
        public void AddArmor(int cityId, int armorKey, int slotId)
        {
            SendAndWait(RequestBuilder.Build(HERO_ADD_ARMOR).
                AddParam("cid", cityId).AddParam("akk", armorKey).AddParam("sid", slotId));
        }

        public void RemoveArmor(int cityId, int slotId)
        {
            SendAndWait(RequestBuilder.Build(HERO_REMOVE_ARMOR).
                AddParam("cid", cityId).AddParam("sid", slotId));
        }

        /// <summary>
        /// Sends the payment choice as 1 for money and 0 otherwise.
        /// </summary>
        public void ResetSkills(int cityId, bool forMoney)
        {
            SendAndWait(RequestBuilder.Build(HERO_RESET_SKILLS).
                AddParam("cid", cityId).AddParam("m", forMoney ? 1 : 0));
        }


        /// <summary>
        /// The caller chooses the set id, which is sent under "sid" together with the name under
        /// "n".
        /// </summary>
        public void CreateSet(int cityId, int setId, string setName)
        {
            SendAndWait(RequestBuilder.Build(HERO_CREATE_SET).
                AddParam("cid", cityId).AddParam("sid", setId).AddParam("n", setName));
        }

        /// <summary>
        /// Uses the same 1/0 payment flag under "m" as the other paid hero actions.
        /// </summary>
        public void ActivateSet(int cityId, int setId, bool forMoney)
        {
            SendAndWait(RequestBuilder.Build(HERO_ACTIVATE_SET).
                AddParam("cid", cityId).AddParam("sid", setId).AddParam("m", forMoney ? 1 : 0));
        }

        public void UpdateSetName(int cityId, int setId, string setName)
        {
            SendAndWait(RequestBuilder.Build(HERO_UPDATE_SET_NAME).
                AddParam("cid", cityId).AddParam("sid", setId).AddParam("n", setName));
        }

        public void DeleteSet(int cityId, int setId)
        {
            SendAndWait(RequestBuilder.Build(HERO_DELETE_SET).
                AddParam("cid", cityId).AddParam("sid", setId));
        }

        public void ResaveSet(int cityId, int setId)
        {
            SendAndWait(RequestBuilder.Build(HERO_SET_RESAVE).
                AddParam("cid", cityId).AddParam("sid", setId));
        }


        #region Handlers

        /// <summary>
        /// The three phantom handlers differ only in the UpdateTypes value they pass: Remove here,
        /// Update and Add below.
        /// </summary>
        void HeroFantomDeleteHandler(SocketEventData data)
        {
            if (HeroFantomChanged != null)
                HeroFantomChanged(UpdateTypes.Remove, data);
        }

        void HeroFantomUpdateHandler(SocketEventData data)
        {
            if (HeroFantomChanged != null)
                HeroFantomChanged(UpdateTypes.Update, data);
        }

        void HeroFantomAddHandler(SocketEventData data)
        {
            if (HeroFantomChanged != null)
                HeroFantomChanged(UpdateTypes.Add, data);
        }


        /// <summary>
        /// Raises the same HeroChanged Update as a rename, so subscribers cannot tell these two
        /// messages apart by event alone.
        /// </summary>
        void HeroMonsterLastAttackUpdate(SocketEventData data)
        {
            if (HeroChanged != null)
                HeroChanged(UpdateTypes.Update, new HeroEventData(data.Data));
        }

        /// <summary>
        /// Handles the incoming HERO_PRF message and reports it to subscribers as a general hero
        /// Update.
        /// </summary>
        void HeroRenameHandler(SocketEventData data)
        {
            if (HeroChanged != null)
                HeroChanged(UpdateTypes.Update, new HeroEventData(data.Data));
        }

        /// <summary>
        /// Handles both the level and the state messages. HeroLevelChanged is raised first and
        /// HeroChanged second, and each receives its own HeroEventData built from the same
        /// data.Data.
        /// </summary>
        void HeroUpdateHandler(SocketEventData data)
        {
            if (HeroLevelChanged != null)
                HeroLevelChanged(UpdateTypes.Update, new HeroEventData(data.Data));
            if (HeroChanged != null)
                HeroChanged(UpdateTypes.Update, new HeroEventData(data.Data));
        }

        /// <summary>
        /// This is the only hero handler that reports Add. All the other hero handlers report
        /// Update.
        /// </summary>
        void HeroAddHandler(SocketEventData data)
        {
            if (HeroChanged != null)
                HeroChanged(UpdateTypes.Add, new HeroEventData(data.Data));
        }

        void HeroArmorUpdate(SocketEventData data)
        {
            if (HeroArmorChanged != null)
                HeroArmorChanged(UpdateTypes.Update, new HeroEventData(data.Data));
        }

        /// <summary>
        /// Spell power changes go through a ParameterHandler, so subscribers get the hero data
        /// without an update type.
        /// </summary>
        void HeroSpellPowerUpdate(SocketEventData data)
        {
            if (HeroSpellPowerChanged != null)
                HeroSpellPowerChanged(new HeroEventData(data.Data));
        }

        /// <summary>
        /// The set handlers pass the whole SocketEventData to HeroSetEventData, whereas the hero
        /// handlers pass only data.Data.
        /// </summary>
        void HeroSetAddHandler(SocketEventData data)
        {
            if (HeroSetChanged != null)
                HeroSetChanged(UpdateTypes.Add, new HeroSetEventData(data));
        }

        void HeroSetDeleteHandler(SocketEventData data)
        {
            if (HeroSetChanged != null)
                HeroSetChanged(UpdateTypes.Remove, new HeroSetEventData(data));
        }

        void HeroSetUpdateHandler(SocketEventData data)
        {
            if (HeroSetChanged != null)
                HeroSetChanged(UpdateTypes.Update, new HeroSetEventData(data));
        }

        /// <summary>
        /// Point changes and selected-slot changes have their own parameter events and do not raise
        /// HeroSetChanged.
        /// </summary>
        void HeroSetUpdatePointsHandler(SocketEventData data)
        {
            if (HeroSetUpdatePointsChanged != null)
                HeroSetUpdatePointsChanged(new HeroSetEventData(data));
        }

        void HeroSetUpdateSelectedSlotHandler(SocketEventData data)
        {
            if (HeroSetUpdateSelectedSlotChanged != null)
                HeroSetUpdateSelectedSlotChanged(new HeroSetEventData(data));
        }

        #endregion
    }
}
