/*
 * Builds a command-center tab that shows two unit lists inside one scroll, the player's own forces
 * and the reinforcements stationed in the city, and keeps both current through game events.
 * CreateControls creates both blocks before subscribing, so the handlers find them set. Each
 * handler recomputes one list, sorts it by unit id and hands it to its block, and Clean removes
 * all three subscriptions. Subclasses supply only the spacing between sections.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public abstract class CommandCenterUnitsContent : DynamicControl
{
    private CommandCenterUnitsBlock _myArmy;
    private CommandCenterUnitsBlock _defenceArmy;

    protected abstract void TopSpacing();
    protected abstract void TabDescriptionSpacing();
    protected abstract void UnitsSpacing(DynamicControl control);
    protected abstract void BottomSpacing();

	protected CommandCenterUnitsContent() : base("EmptyControlWithBackground")
	{
        IsFlexibleWidth = IsFlexibleHeight = true;
	}

    protected override void CreateControls()
    {
        base.CreateControls();

        TopSpacing();
        AddChild(new CommandCenterTabDescriptionControl(Language.CommandCenter_Dialog.HereIsCompleteInformationOnNumberOfForcesInYourCityTakingIntoAccountReceivedReinforcements));
        TabDescriptionSpacing();

        var scroll = AddChild<Scroll>();

        BottomSpacing();

        var units = GetMyUnits();
        // Sorts by numeric unit id, ascending; the comparer subtracts the ids, e.g. ids 7 and 3
        // give 4, so 3 comes first.
        units.Sort((u1, u2) => (int)u1.Id - (int)u2.Id);
        _myArmy = IoCSetup.Resolve<CommandCenterUnitsBlock>(Language.CommandCenter_Dialog.YourForces, true, true, true);
        _myArmy.SetUnits(units);
        scroll.AddChild(_myArmy);

        UnitsSpacing(scroll);

        units = GetDefendUnits();
        units.Sort((u1, u2) => (int)u1.Id - (int)u2.Id);
        _defenceArmy = IoCSetup.Resolve<CommandCenterUnitsBlock>(Language.CommandCenter_Dialog.ReceivedReinforcements, true, false, false);
        _defenceArmy.SetUnits(units);

        scroll.AddChild(_defenceArmy);

        // Subscribed only after _myArmy and _defenceArmy are assigned, because every handler calls
        // SetUnits on one of them; Clean undoes each subscription.
        CoreBase.Game.UnitsManager.Changed += UnitsChangedHandler;
        CoreBase.Game.MarchManager.QueueChanged += MarchQueueChangedHandler;
        CoreBase.Game.MarchManager.DefenceChanged += DefenceChangedHandler;
    }

    /// <summary>
    /// Marches feed GetMyUnits through GetUnitInAssault, so a queue change refreshes only the
    /// own-forces list.
    /// </summary>
    private void MarchQueueChangedHandler(UpdateTypes v1, int v2, List<string> v3)
    {
        var units = GetMyUnits();
        units.Sort((u1, u2) => (int)u1.Id - (int)u2.Id);
        _myArmy.SetUnits(units);
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.UnitsManager.Changed -= UnitsChangedHandler;
        CoreBase.Game.MarchManager.QueueChanged -= MarchQueueChangedHandler;
        CoreBase.Game.MarchManager.DefenceChanged -= DefenceChangedHandler;
    }

    private void UnitsChangedHandler(UpdateTypes v1, int v2, List<UnitId> v3)
    {
        var units = GetMyUnits();
        units.Sort((u1, u2) => (int)u1.Id - (int)u2.Id);
        _myArmy.SetUnits(units);
    }

    /// <summary>
    /// Only the reinforcement list depends on defence marches, so only _defenceArmy is refreshed.
    /// </summary>
    private void DefenceChangedHandler(UpdateTypes v1, int v2, List<string> v3)
    {
        var units = GetDefendUnits();
        units.Sort((u1, u2) => (int)u1.Id - (int)u2.Id);
        _defenceArmy.SetUnits(units);
    }

    private List<ArmyBaseBlock.UnitData> GetMyUnits()
    {
        var result = new List<ArmyBaseBlock.UnitData>();
        foreach (var pair in CoreBase.Game.Dictionary.Units)
        {
            var unitId = pair.Key;
            // Own count is the stored unit count (0 when the player has no record for that id)
            // plus units out on building assaults, e.g. 20 at home and 5 assaulting give 25.
            var count = (DataHelper.GetUnitById(unitId) != null ? DataHelper.GetUnitById(unitId).Count : 0) + GetUnitInAssault(unitId);
            // Unit types with a zero total are left out of the own-forces list.
            if (count > 0)
                result.Add(new ArmyBaseBlock.UnitData { Id = unitId, Count = count });
        }
        return result;
    }

    private List<ArmyBaseBlock.UnitData> GetDefendUnits()
    {
        // Sums survivors per unit id across all defence marches, e.g. two marches holding 5 and 3
        // of one unit give one entry of 8; unlike GetMyUnits, zero sums are kept.
        var tempDictionary = new Dictionary<UnitId, int>();
        foreach (var pair in Data.City.DefenceMarch)
        {
            foreach (var unit in pair.Value.Units.List)
            {
                if (!tempDictionary.ContainsKey(unit.Id))
                    tempDictionary[unit.Id] = 0;
                tempDictionary[unit.Id] += unit.Survived;
            }
        }
        var result = new List<ArmyBaseBlock.UnitData>();
        foreach (var pair in tempDictionary)
            result.Add(new ArmyBaseBlock.UnitData { Id = pair.Key, Count = pair.Value });
        return result;
    }

    public int GetUnitInAssault(UnitId unitId)
    {
        // Without bound data there is no city to read, so nothing is counted.
        if (Data == null)
            return 0;
        var city = DataHelper.GetCity(Data.CityId);
        var total = 0;
        foreach (var marchpair in city.March)
        {
            // Only assault marches headed for a building assault count; every other march is
            // skipped.
            if (marchpair.Value.Type != MarchType.Assault)
                continue;

            if (marchpair.Value.Direction != MarchDirection.BuildingAssault)
                continue;

            foreach (var units in marchpair.Value.UnitList)
            {
                if (units.Id == unitId)
                    total += units.Total;
            }
        }
        return total;
    }
}
