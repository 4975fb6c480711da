/*
 * The user's help points (cpn.upd): {lp: loyalty, vp: valor, t: seconds of cooldown left, s: cooldown length}.
 */
using System;

namespace Data
{
    public class AllianceHelpPointsData : TimerData
    {
        public AllianceHelpPointsData(SimpleJson.JSONNode data, DateTime receiveTime)
            : base(data, receiveTime)
        {
        }

        public double Loyalty
        {
            get { return GetCachedDouble("lp"); }
        }

        public double Valor
        {
            get { return GetCachedDouble("vp"); }
        }
    }
}
