/*
 * Award built from a bare number rather than JSON: the base receives null data and no key, and the
 * power amount is then written to Value.
 */
using Braredex.Vikings.Server.API;

namespace DictionaryInfo
{
    public class PowerAward : AwardBase
    {
        public PowerAward(int power) : base(null, string.Empty)
        {
            Value = power;
        }

        public override string GetLocalizedDescription()
        {
            return Language.Common.Power;
        }

        public override string GetIconPath()
        {
            return CoreBase.Game.Dictionary.ClientSettings.PowerIconPath;
        }
    }
}
