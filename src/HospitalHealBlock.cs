/*
 * Holds the cost and the actions for healing a selection. UpdateBlock takes per-unit counts, sums
 * their resource prices, currency price and time, and keeps only the non-zero counts in
 * _recoveredUnits, with their total in _selectedUnitsNumber. ImproveClick compares each summed
 * resource with the city's stock, opening the resource buy panel on any shortfall and otherwise
 * sending Recover with OtRecover. DonateImproveClick compares Money with _donatePrice and sends
 * OtDonateRecover. Both clear the selection after sending, so UpdateBlock must run again before
 * the next heal.
 */
using System.Collections.Generic;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HospitalHealBlock : ImproveBlock
{
    private UnitTrainBlockPriceHolder _priceHolder;

    /// <summary>
    /// Holds only the units with a count above zero, filled by UpdateBlock and cleared after each
    /// Recover request.
    /// </summary>
    private Dictionary<UnitId, int> _recoveredUnits;

    private int _selectedUnitsNumber;
    /// <summary>
    /// Sum of each selected count multiplied by that unit's hospital upgrade money, compared with
    /// User.Money in DonateImproveClick.
    /// </summary>
    private long _donatePrice;

    public HospitalHealBlock()
        : base("BuildingsPanel/Hospital/HospitalImproveBlock") { }

    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("Table"); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _recoveredUnits = new Dictionary<UnitId, int>();

        DonateImproveButtonText = Language.Common.Heal;
        ImproveButtonText = Language.Common.Heal;
        // At creation _selectedUnitsNumber is still 0, so the text shows 0 until UpdateBlock runs.
        ImproveText = string.Format("[E4BB5A]"+Language.Lazaret_Dialog.CostOfRecovery+"[-]",
            "[FFE49C]" + Helper.FormatNumberWithSeparator(_selectedUnitsNumber, 0, ",", false) + "[-]");

        _priceHolder = new UnitTrainBlockPriceHolder();
        _priceHolder.OpenResource += OpenResourceHandler;

        AddChild(_priceHolder);
    }

    /// <summary>
    /// Runs the same shortfall scan as ImproveClick but sends no request. It does nothing when
    /// nothing is selected or when every resource is covered.
    /// </summary>
    private void OpenResourceHandler()
    {
        var lackingUnits = new Dictionary<UnitId, RecoveryUnitObtainsData>();
        var lackingResources = new Dictionary<ResourceType, long>();

        foreach (var unit in _recoveredUnits)
        {
            var lackingUnit = new RecoveryUnitObtainsData(CoreBase.Game.Dictionary.Units[unit.Key], unit.Value);

            lackingUnits.Add(unit.Key, lackingUnit);

            foreach (var resource in lackingUnit.Resources)
            {
                if (lackingResources.ContainsKey(resource.Key))
                {
                    lackingResources[resource.Key] += resource.Value;
                }
                else
                {
                    lackingResources.Add(resource.Key, resource.Value);
                }
            }
        }

        // The first resource whose need exceeds the city's stock opens the buy panel and stops the
        // loop. The whole lackingUnits set is passed, not just the units needing that resource.
        foreach (var res in lackingResources)
        {
            var ownCount = DataHelper.GetResourceCount(res.Key, Data.CityId);

            if (res.Value <= ownCount) continue;

            PanelManager.OpenResourceBuyPanel(Data.CityId, lackingUnits);
            return;
        }
    }

    public override void Clean()
    {
        base.Clean();

        _recoveredUnits.Clear();
        _priceHolder.Clean();
    }

    public override void ImproveClick()
    {
        base.ImproveClick();

        if (_selectedUnitsNumber == 0)
        {
            PanelManager.OpenAlertDialog(Language.Units_Dialog.ImpossibleAction, Language.Message.YouHaventChosenAnyWarriorToRecover, () => { PanelManager.Back(); }, Language.Common.Close, null);
            return;
        }

        var lackingUnits = new Dictionary<UnitId, RecoveryUnitObtainsData>();
        var lackingResources = new Dictionary<ResourceType, long>();

        // Needs are summed per resource across all units. For example, two unit types needing 100
        // and 50 of the same resource are checked as 150 against the stock.
        foreach (var unit in _recoveredUnits)
        {
            var lackingUnit = new RecoveryUnitObtainsData(CoreBase.Game.Dictionary.Units[unit.Key], unit.Value);

            lackingUnits.Add(unit.Key, lackingUnit);

            foreach (var resource in lackingUnit.Resources)
            {
                if (lackingResources.ContainsKey(resource.Key))
                {
                    lackingResources[resource.Key] += resource.Value;
                }
                else
                {
                    lackingResources.Add(resource.Key, resource.Value);
                }
            }
        }

        foreach (var res in lackingResources)
        {
            var ownCount = DataHelper.GetResourceCount(res.Key, Data.CityId);

            if (res.Value <= ownCount) continue;

            PanelManager.OpenResourceBuyPanel(Data.CityId, lackingUnits);
            return;
        }

        CoreBase.Server.Recovery.Recover(Data.CityId, _recoveredUnits, ObtainType.OtRecover);

        // The selection is cleared only after the request has been sent. A shortfall or an empty
        // selection keeps it as it was.
        _selectedUnitsNumber = 0;
        _recoveredUnits.Clear();
    }

    public override void DonateImproveClick()
    {
        base.DonateImproveClick();

        // This click is ignored while the user's recovery queue has entries, and this check comes
        // before the empty-selection check.
        if (CoreBase.Game.User.RecoveryQueue.Count > 0) return;

        if (_selectedUnitsNumber == 0)
        {
            PanelManager.OpenAlertDialog(Language.Units_Dialog.ImpossibleAction, Language.Message.YouHaventChosenAnyWarriorToRecover, () => { PanelManager.Back(); }, Language.Common.Close, null);
            return;
        }

        if (CoreBase.Game.User.Money < _donatePrice)
        {
            // Unit ids are passed to billing statistics as their integer values in string form.
            string[] recoveredUnitId = new string[_recoveredUnits.Count];
            int counter = 0;
            foreach (var recoveredUnit in _recoveredUnits)
            {
                recoveredUnitId[counter] = ((int) recoveredUnit.Key).ToString();
                counter++;
            }

            BillingStatistics.SetTriggerType(DepositTriggerType.RecoverUnits, recoveredUnitId);

            PanelManager.OpenAlertDialog(Language.Message.Attention,
                Language.Message.NotEnoughGoldForHealingChosenWarriorsGoToBankToBuyGold,
                               () => { PanelManager.OpenBank(); },
                               Language.Common.Yes,
                               () => { PanelManager.Back(); },
                               Language.Common.Noo,
                false);

            return;
        }

        SoundManager.Instance.PlaySoundByName("treatment_complete");

        CoreBase.Server.Recovery.Recover(Data.CityId, _recoveredUnits, ObtainType.OtDonateRecover);

        _selectedUnitsNumber = 0;
        _recoveredUnits.Clear();
    }

    public void UpdateBlock(Dictionary<UnitId, int> units)
    {
        long food = 0;
        long wood = 0;
        long stone = 0;
        long iron = 0;
        long gold = 0;
        bool hasFoodPrice = false;
        bool hasWoodPrice = false;
        bool hasStonePrice = false;
        bool hasIronPrice = false;
        bool hasGoldPrice = false;
        float time = 0;

        _selectedUnitsNumber = 0;
        _recoveredUnits.Clear();

        _donatePrice = 0;
        foreach (var unit in units)
        {
            // The price flags are set before the zero-count skip, so a unit with a count of 0 can
            // still switch on a price slot while adding nothing to the totals.
            var prices = new RecoveryUnitObtainsData(CoreBase.Game.Dictionary.Units[unit.Key], unit.Value).Resources;
            
            if(!hasFoodPrice && prices.ContainsKey(ResourceType.Food))
                hasFoodPrice = true;

            if (!hasWoodPrice && prices.ContainsKey(ResourceType.Wood))
                hasWoodPrice = true;

            if (!hasStonePrice && prices.ContainsKey(ResourceType.Stone))
                hasStonePrice = true;

            if (!hasIronPrice && prices.ContainsKey(ResourceType.Gold))
                hasIronPrice = true;

            if (!hasGoldPrice && prices.ContainsKey(ResourceType.VictoryPoints))
                hasGoldPrice = true;

            if (unit.Value == 0)
            {
                continue;
            }

            _recoveredUnits.Add(unit.Key, unit.Value);
            food += prices.ContainsKey(ResourceType.Food) ? prices[ResourceType.Food] : 0;
            wood += prices.ContainsKey(ResourceType.Wood) ? prices[ResourceType.Wood] : 0;
            stone += prices.ContainsKey(ResourceType.Stone) ? prices[ResourceType.Stone] : 0;
            iron += prices.ContainsKey(ResourceType.Gold) ? prices[ResourceType.Gold] : 0;
            gold += prices.ContainsKey(ResourceType.VictoryPoints) ? prices[ResourceType.VictoryPoints] : 0;
            _donatePrice += unit.Value * DataHelper.GetUpgradeMoneyForHospital(CoreBase.Game.Dictionary.Units[unit.Key]);
            time += unit.Value * DataHelper.GetTrainTimeForHospital(CoreBase.Game.Dictionary.Units[unit.Key]);

            _selectedUnitsNumber += unit.Value;
        }
        // The research value acts as a percentage speed-up. For example, 600 seconds with a value
        // of 20 gives 600 / 1.2 = 500 seconds.
        time /= 1 + DataHelper.GetUserResearchValue(ResearchType.LazzaretTime) * 0.01f;

        _priceHolder.SetPriceItems(hasFoodPrice, hasWoodPrice, hasStonePrice, hasIronPrice, hasGoldPrice);
        _priceHolder.SetPrices(food, wood, stone, iron, gold);

        DonatePrice = Helper.FormatNumberWithSeparator(_donatePrice, 0, ",", false);

        ImproveText = string.Format("[E4BB5A]" + Language.Lazaret_Dialog.CostOfRecovery + "[-]",
            "[FFE49C]" + Helper.FormatNumberWithSeparator(_selectedUnitsNumber, 0, ",", false) + "[-]");

        // Zero time is shown as "0" plus the seconds label rather than passed to SecondsToString.
        if (time == 0)
        {
            ImproveTime = "0" + Language.Common.Timer_Second;
        }
        else
        {
            ImproveTime = Helper.SecondsToString(time);
        }
    }
}
