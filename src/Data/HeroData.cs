/*
 * Holds a hero's server state alongside client-side values such as current spell power and the
 * phantom countdown. Construction and every Update run UpdateData, which derives State from "tid",
 * raises HeroStateChangeEvent when it changes and rebuilds Skills from "skl". UpdateFantom runs a
 * per-second countdown of FantomTime in a coroutine and requests server changes when it reaches
 * zero. HeroEventData pairs a hero with its city id.
 */
using SimpleJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Braredex.Vikings.Server.API;
using Debug = UnityEngine.Debug;
using Braredex.Vikings.Server.API.Dictionary;

namespace Data
{
    public class HeroData : BaseData
    {
        /// <summary>
        /// Raised by UpdateData only when the state read from "tid" differs from the previous
        /// State.
        /// </summary>
        public event ParameterHandler<HeroStateType> HeroStateChangeEvent;

        public readonly Dictionary<Int32, HeroSetData> Sets = new Dictionary<Int32, HeroSetData>();

        public readonly Dictionary<Int32, Int32> Skills = new Dictionary<Int32, Int32>();

        private IEnumerator _heroFantomTimerUpdateCoroutine;

        public HeroData(JSONNode data) : base(data)
        {
            // A node whose "skl" compares equal to null takes the skills array of the current
            // city's hero, so that hero must already exist when such a node arrives.
            if (data["skl"] == null) _data["skl"] = CoreBase.Game.User.CurrentCity.Hero._data["skl"];

            // Starting from None means UpdateData treats any other "tid" as a change; no handler
            // can be attached yet at this point.
            this.State = HeroStateType.None;
            this.UpdateData();
        }

        public String Name { get { return this.GetCachedString("n"); } }

        public HeroSexType Sex { get { return (HeroSexType)this.GetCachedInt("hid"); } }

        public Int32 SkinId { get { return this.GetCachedInt("sid"); } }

        public Int32 FreePoints { get { return GetCachedInt("p"); } }

        public Int32 FreePointsMonster { get { return GetCachedInt("pm"); } }

        /// <summary>
        /// Current power from server
        /// </summary>
        public float ServerSpellPower { get { return GetCachedFloat("sp"); } }

        public Int32 SpellPowerMax { get { return GetCachedInt("spm"); } }

        public Int32 ServerSpellPowerTime { get { return GetCachedInt("spt"); } }

        /// <summary>
        /// Current power on client
        /// </summary>
        public float SpellPowerFloat { get; set; }

        /// <summary>
        /// Truncates the client-side SpellPowerFloat, so 7.9 reads as 7.
        /// </summary>
        public Int32 SpellPower { get { return (Int32)this.SpellPowerFloat; } }

        public Int32 SpellPowerRestoreTime { get; set; }

        public Int32 Level { get { return this.GetCachedInt("l"); } }

        public float Xp { get { return this.GetCachedFloat("x"); } }

        public HeroStateType State { get; private set; }

        public int FantomId { get; set; }

        public int ServerFantomId { get { return GetCachedInt("fid"); } }

        public HeroStateType FantomState { get; set; }

        public Int32 FantomTime { get; set; }

        public Int32 FantomTotalTime { get; set; }

        public Int32 FantomExpiredTime { get { return this.GetCachedInt("fts"); } }

        public float ReceiveXp { get { return this.GetCachedFloat("rx"); } }

        public ArrayData<ArmorData> Armors { get { return this.GetCached<ArrayData<ArmorData>>("arm"); } }

        public HeroMonsterLastAttack HeroMonsterLastAttack { get { return this.GetCached<HeroMonsterLastAttack>("mlt"); } }

        public Int32 SelectedSetId { get; set; }

        public Int32 SetsPoints { get; set; }

        public override void Update(BaseData data)
        {
            base.Update(data);
            this.UpdateData();
        }

        public void UpdateFantom()
        {
            // Stopping the running countdown first keeps a single coroutine decrementing
            // FantomTime.
            if (this._heroFantomTimerUpdateCoroutine != null)
                CoreBase.Game.StopCoroutine(this._heroFantomTimerUpdateCoroutine);

            this._heroFantomTimerUpdateCoroutine = null;

            CoreBase.Game.StartCoroutine(this._heroFantomTimerUpdateCoroutine = HeroFantomUpdateTimeCoroutine());
        }

        public Int32 GetRestoreTimeFromCurrEnergy(float needPower)
        {
            var res = 0;
            if (needPower > 0)
            {
                // Percentage bonus: two research values plus the hero skill bonus.
                var restoreTime = DataHelper.GetUserResearchValue(ResearchType.XPRestoring) + DataHelper.GetUserResearchValue(ResearchType.XPRestoringRuins) + DataHelper.GetHeroBonusValue(HeroSkillsType.BettyHistoryKnowledge, null);
                // Divides by the per-minute rate raised by that percentage, then rounds: needPower
                // 30, rate 2 and bonus 50 give 30 / (2 × 1.5) = 10. Zero or negative needPower
                // returns 0.
                var xpRestoringRuins = needPower / (CoreBase.Game.Dictionary.Commons[Braredex.Vikings.Server.API.Dictionary.CommonConstants.HeroSPPerMinute].Value * (1 + restoreTime * 0.01));
                res = (Int32)Math.Round(xpRestoringRuins);
            }
            return res;
        }

        public Boolean FantomActivated()
        {
            return this.FantomId > 0;
        }

        public Boolean FantomBusy()
        {
            return this.FantomState == HeroStateType.Busy;
        }

        public Boolean FantomAvailable()
        {
            // True only while the hero itself is busy and an activated phantom is not busy.
            return this.HeroBusy() && this.FantomActivated() && !this.FantomBusy();
        }

        public Boolean HeroBusy()
        {
            // Any state other than Free counts as busy, including None.
            return this.State != HeroStateType.Free;
        }

        private void UpdateData()
        {
            var value = (HeroStateType)(this.GetCachedInt("tid"));
            if (this.State != value)
            {
                this.State = value;
                if (this.HeroStateChangeEvent != null) this.HeroStateChangeEvent(value);
            }

            // Cleared first so skills absent from the new array do not linger; repeated ids keep
            // the last level.
            this.Skills.Clear();

            var jsonArray = this.GetJsonNode("skl").AsArray;
            if (jsonArray != null)
            {
                foreach (JSONNode jsonNode in jsonArray)
                    this.Skills[jsonNode["sid"].AsInt] = jsonNode["l"].AsInt;
            }
        }

        private IEnumerator HeroFantomUpdateTimeCoroutine()
        {
            float updateTime = 1;

            while (true)
            {
                // Waits one frame per iteration and accumulates Time.deltaTime, so FantomTime
                // drops by one roughly every second.
                yield return null;

                updateTime -= Time.deltaTime;

                if (updateTime < 0f)
                {
                    this.FantomTime--;
                    updateTime = 1f;
                }

                // Checked every frame, so a FantomTime already at or below zero ends the loop
                // after the first frame; changes are requested 0.2 seconds later.
                if (this.FantomTime <= 0)
                {
                    Helper.Wait(0.2f, CoreBase.Server.Game.RequestChanges, "RequestChanged");
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Event payload pairing a city id with the hero built lazily from "her".
    /// </summary>
    public class HeroEventData : BaseData
    {
        public HeroEventData(JSONNode data) : base(data) { }

        public Int32 CityId { get { return this.GetCachedInt("cid"); } }

        public HeroData Hero { get { return this.GetCached<HeroData>("her"); } }
    }
}
