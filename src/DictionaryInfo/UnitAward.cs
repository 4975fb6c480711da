/*
 * Unit award: the amount comes from count and the unit from unitId. The name comes from the unit
 * language table, and the icon from the round icon helper applied to the unit's dictionary entry.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

namespace DictionaryInfo
{
    public class UnitAward : AwardBase
    {
        public UnitAward(JSONNode data) : base(data, "count")
        {
            Id = (UnitId)data["unitId"].AsInt;
        }

        public UnitId Id { get; private set; }

        public override string GetLocalizedDescription()
        {
            return (string) Language.Units.Name[(int) Id];
        }

        public override string GetIconPath()
        {
            return DataHelper.GetUnitRoundIcon(CoreBase.Game.Dictionary.Units[Id]);
        }
    }
}
