/*
 * Base class for server-driven countdowns. At construction and on each Update, the remaining
 * seconds "t" are reduced by the time since receipt to give an absolute EndTime. StartTime is
 * EndTime minus the total duration "s". RemainingTime is recomputed at most once per rendered
 * frame.
 */
using System;

namespace Data
{
    public class TimerData : BaseData
    {
        private const float FreeAccelerateDisableSeconds = 5;
        private float _remainingTime;
        private int _frame = -1;

        public DateTime StartTime = DateTime.Now;
        public DateTime EndTime = DateTime.Now;


        public TimerData(SimpleJson.JSONNode data, DateTime receiveTime) : base(data)
        {
            ProcessTime(receiveTime);
        }


        public virtual string TimerKey
        {
            get { return "0"; }
        }

        public virtual int CityId { get; set; }

        public virtual float Time
        {
            get { return GetCachedFloat("t"); }
        }

        public virtual float TotalTime
        {
            get { return GetCachedFloat("s"); }
        }

        public bool Fired { get; set; }

        /// <summary>
        /// Caching by Unity frame count gives every reader in one frame the same value; Update sets
        /// _frame to -1 to force a recompute.
        /// </summary>
        public float RemainingTime
        {
            get
            {
                if (_frame != UnityEngine.Time.frameCount)
                {
                    _frame = UnityEngine.Time.frameCount;
                    _remainingTime = (float) (EndTime - DateTime.Now).TotalSeconds;
                }
                return _remainingTime;
            }
        }

        public DateTime ReceiveTime { get; private set; }

        public override void Update(BaseData data)
        {
            base.Update(data);
            Fired = false;
            _frame = -1;
            var timer = data as TimerData;
            ProcessTime((timer != null) ? timer.ReceiveTime : DateTime.Now);
        }

        protected virtual void ProcessTime(DateTime receiveTime)
        {
            ReceiveTime = receiveTime;
            // Example: t is 60 and the event was received 2 seconds ago, with a total of 100.
            // EndTime becomes now plus 58 seconds and StartTime now minus 42 seconds.
            var lag = DateTime.Now - ReceiveTime;
            var timeLag = Time - (float) lag.TotalSeconds;
            EndTime = DateTime.Now.AddSeconds(timeLag);
            StartTime = EndTime.AddSeconds(-TotalTime);
        }

        /// <summary>
        /// True in the last 5 seconds and also after the end, because RemainingTime goes negative
        /// then.
        /// </summary>
        public bool FreeAccelerateDisabled()
        {
            return (RemainingTime < TimerData.FreeAccelerateDisableSeconds);
        }
    }
}
