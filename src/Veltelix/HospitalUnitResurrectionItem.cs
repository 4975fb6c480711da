/*
 * Resurrection list item that, after the base updates the competition bonus, registers or
 * unregisters click hints for the bonus icons on the unit price and the total price.
 */
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class HospitalUnitResurrectionItem : global::HospitalUnitResurrectionItem
    {        
        public HospitalUnitResurrectionItem(UnitId unitId, int count) : base(unitId, count)
        {         
        }

        protected override void UpdateCompetitionBonus()
        {
            base.UpdateCompetitionBonus();
            // These four child paths must exist in the prefab, because .gameObject is read
            // directly from Find's result.
            var bonusUnit = Instance.transform.Find("UnitPriceBackground/CompetitionBonusUnit").gameObject;
            var bonusUnitHint = Instance.transform.Find("UnitPriceBackground/DonateIcon/CompetitionBonusUnitIcon").gameObject;
            var bonusTotal = Instance.transform.Find("TotalPriceBackground/CompetitionBonusTotal").gameObject;
            var bonusTotalHint = Instance.transform.Find("TotalPriceBackground/DonateIcon/CompetitionBonusTotalIcon").gameObject;
            if (CompetitionBonus)
            {
                _hint.RegisterTarget(bonusUnitHint, bonusUnit, this, BonusUnitClick, null, 5f, (int)_unit.Id);
                // The total-price hint uses id 10000 plus the unit id, which keeps it apart from
                // the unit hint; for example, unit 12 gives ids 12 and 10012.
                _hint.RegisterTarget(bonusTotalHint, bonusTotal, this, BonusTotalClick, null, 5f, 10000 + (int)_unit.Id);
            }
            else
            {
                _hint.UnregisterTarget((int)_unit.Id);
                _hint.UnregisterTarget(10000 + (int)_unit.Id);
            }
        }
    }
}
