/*
 * Lays out one side's units in a report mail as rows of cards and sums its losses. CreateControls
 * zeroes the running totals and calls AddUnits. AddUnits copies the side's unit list, appends unit
 * types brought only by other parties, filters by battle type, merges each type's counts across
 * parties into one card, and fills horizontal rows of _lineCount cards. UpdateTexts then receives
 * the card count and the sums. Derived classes choose the unit source in GetUnits, the texts in
 * UpdateTexts and the padding of the last row in AddEmptyUnits. They must set _countDiedUnits
 * before the base CreateControls runs.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ReportMailUserUnitsBase : ReportMailBattlePartyBlock
{
    /// <summary>
    /// Cards per row. Rows are filled by counting up to it, and derived classes take remainders by
    /// it, so it must be above zero.
    /// </summary>
    protected readonly int _lineCount;
    /// <summary>
    /// Running sums over every card shown, including counts merged in from other parties. Zeroed in
    /// CreateControls before each build.
    /// </summary>
    protected int _lost;
    protected int _total;
    protected bool _unitViewIsSimple;
    protected List<UnitData> _units;

    private readonly EZData.Property<string> _privateLostTextProperty = new EZData.Property<string>();

    /// <summary>
    /// When false, unit types whose whole count was lost are skipped and not summed.
    /// </summary>
    protected bool _countDiedUnits = true;

    public EZData.Property<string> LostTextProperty
    {
        get { return _privateLostTextProperty; }
    }

    public string LostText
    {
        get { return LostTextProperty.GetValue(); }
        set { LostTextProperty.SetValue(value); }
    }

    public ReportMailUserUnitsBase(bool attacker, string prefabName, int lineCount = 3, bool unitViewIsSimple = true)
        : base(attacker, prefabName)
    {
        _lineCount = lineCount;
        _unitViewIsSimple = unitViewIsSimple;
    }

    public override Transform ContentTransform
    {
        get
        {
            return Instance.transform.Find("childs");
        }
    }

    public bool ShowReinforces
    {
        // Reinforcing parties are merged only into the defending side's block.
        get { return Battle != null && Battle.Reinforces.Count > 0 && !_attacker; }
    }

    public bool ShowAttackers
    {
        get
        {
            // Allied attacking parties are merged only on the attacking side, only for these three
            // battle types, and only when that list is non-empty.
            return (Battle != null && Battle.Type == BattleMailType.AttackOnCityFailed && _attacker && Battle.Attackers != null && Battle.Attackers.Count > 0) ||
                   (Battle != null && Battle.Type == BattleMailType.TragicLordDefeat && _attacker && Battle.Attackers != null && Battle.Attackers.Count > 0) ||
                   (Battle != null && Battle.Type == BattleMailType.SiegeOnCity && _attacker && Battle.Attackers != null && Battle.Attackers.Count > 0);
        }
    }

    private int AddUnits()
    {
        // A new list is filled so that the appends below go to it and not to the list returned by
        // GetUnits.
        var sourceUnits = GetUnits();
        _units = new List<UnitData>();
        foreach (var unitData in sourceUnits)
        {
            if (unitData.Total == 0) continue;
            _units.Add(unitData);
        }
        // Maps each unit id appended from a party to that party's index. The merge loop below uses
        // it so it does not add a party's counts again to the card that entry already forms.
        var usedIndexes = new Dictionary<UnitId, int>();
        if (ShowReinforces)
        {
            usedIndexes = AddReinforceUnits(_units);
        }
        else if (ShowAttackers)
        {
            usedIndexes = AddAttackerReinforcesUnits(_units);
        }

        // The cards end up ordered by Id, which the second sort sets.
        _units.Sort((it1, it2) => it2.Lost - it1.Lost);
        _units.Sort((it1, it2) => it1.Id.CompareTo(it2.Id));

        var addedIndex = 0;

        var layout = CreateLine();
        var cardCount = 0;

        foreach (var unitData in _units)
        {
            // Types with no units, or fully lost ones when died units are not counted, get no
            // card and are not counted in cardCount.
            if (unitData.Total == 0 || (!_countDiedUnits && unitData.Total == unitData.Lost))
            {
                continue;
            }

            // On the defending side, the battle type decides which unit types show. Sieges on
            // outposts and watchtowers show only rams. War on city, TragicLordDefeat, failed city
            // attacks and sieges on city hide rams.
            if (Battle != null && !_attacker)
            {
                if ((Battle.Type == BattleMailType.SiegeOnOutpost || Battle.Type == BattleMailType.SiegeOnWatchtower)
                    && unitData.Unit.Type != UnitType.Ram)
                    continue;

                if ((Battle.Type == BattleMailType.WarOnCity || Battle.Type == BattleMailType.TragicLordDefeat) && unitData.Unit.Type == UnitType.Ram)
                    continue;

                if (Battle.Type == BattleMailType.AttackOnCityFailed && unitData.Unit.Type == UnitType.Ram)
                    continue;

                if (Battle.Type == BattleMailType.SiegeOnCity && unitData.Unit.Type == UnitType.Ram)
                    continue;
            }

            //Та же логика, что и в DetailedBattleFormController.DisplayFightPartyUnits.str: 625
            var unitTotal = 0;
            var unitLost = 0;
            if (unitData != null)
            {
                // Each card starts from the side's own counts, and the block-wide sums grow by the
                // same amounts.
                if (unitData.Total == 0 && unitData.Lost == 0) continue;

                _total += unitData.Total;
                _lost += unitData.Lost;
                unitTotal += unitData.Total;
                unitLost += unitData.Lost;

                if (ShowReinforces)
                {
                    // Each reinforcing party adds its first entry with the same Id, skipping the
                    // party whose entry was itself appended as this card. E.g. a type appended
                    // from party 1 with 30, which party 2 also has with 10, gives a card of 40,
                    // not 70.
                    for (var i = 0; i < Battle.Reinforces.Count; i++)
                    {
                        var battlePartyData = Battle.Reinforces[i];
                        foreach (var reinfUnitData in battlePartyData.Units.List)
                        {
                            if (unitData.Id == reinfUnitData.Id && (!usedIndexes.ContainsKey(reinfUnitData.Id) || usedIndexes[reinfUnitData.Id] != i))
                            {
                                _total += reinfUnitData.Total;
                                _lost += reinfUnitData.Lost;
                                unitTotal += reinfUnitData.Total;
                                unitLost += reinfUnitData.Lost;
                                break;
                            }
                        }
                    }
                }
                else if (ShowAttackers)
                {
                    // Same merge over the allied attacking parties.
                    for (var i = 0; i < Battle.Attackers.Count; i++)
                    {
                        var battlePartyData = Battle.Attackers[i];
                        foreach (var reinfUnitData in battlePartyData.Units.List)
                        {
                            if (unitData.Id == reinfUnitData.Id && (!usedIndexes.ContainsKey(reinfUnitData.Id) || usedIndexes[reinfUnitData.Id] != i))
                            {
                                _total += reinfUnitData.Total;
                                _lost += reinfUnitData.Lost;
                                unitTotal += reinfUnitData.Total;
                                unitLost += reinfUnitData.Lost;
                                break;
                            }
                        }
                    }
                }
            }

            // Start a new row once the current one holds _lineCount cards.
            if (addedIndex >= _lineCount)
            {
                layout = CreateLine();
                addedIndex = 0;
            }

            // The ownership flag compares the party's user id with the current user's. Loot
            // overrides Battle and Reinforce overrides both. The Loot check can only mark cards on
            // the attacking side.
            var isMyUnit = false;
            if (Battle != null)
            {
                isMyUnit = _attacker ? Battle.Attacker.User.Id == CoreBase.Game.User.Id : Battle.Defender.User.Id == CoreBase.Game.User.Id;
            }

            if (Loot != null)
            {
                isMyUnit = _attacker && Loot.Attacker.User.Id == CoreBase.Game.User.Id;
            }

            if (Reinforce != null)
            {
                isMyUnit = true;
            }

            var unitItem = CreateUnitItem(unitData, unitTotal, unitLost, isMyUnit);
            layout.AddChild(unitItem);
            addedIndex++;
            cardCount++;
        }

        // addedIndex is the fill of the last row; it is passed on so padding continues that row.
        AddEmptyUnits(cardCount, addedIndex, layout);

        // Returns the number of cards placed.
        return cardCount;
    }

    protected virtual DynamicControl CreateUnitItem(UnitData unit, int unitTotal, int unitLost, bool isMyUnit)
    {
        return IoCSetup.Resolve<ReportMailUserUnitsItem>(unit, _attacker, _unitViewIsSimple, unitTotal, unitLost, isMyUnit);
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Totals are zeroed first because AddUnits only adds to them. UpdateTexts runs after
        // AddUnits so it sees the final sums.
        _layoutType = LayoutType.Vertical;
        _total = 0;
        _lost = 0;
        var cardCount = AddUnits();
        UpdateTexts(cardCount, _lost, _total);

        Update();
    }

    protected virtual List<UnitData> GetUnits()
    {
        List<UnitData> units = null;
        // Alliance mails always use the party's list. Otherwise the mail type picks the source,
        // and an unknown type logs a warning and returns null.
        if (Mail.IsAlliance)
        {
            units = Party.Units.List;
        }
        else
        {
            switch (Mail.Type)
            {
                case MailType.Battle:
                    units = Party.Units.List;
                    break;
                case MailType.Reinforce:
                    units = Mail.Reinforce.Sender.Units.List;
                    break;
                case MailType.Loot:
                    units = Mail.Loot.Attacker.Units.List;
                    break;
                default:
                    CoreBase.LogWarning("Unknown mail type " + Mail.Type);
                    break;
            }
        }
        return units;
    }

    protected Dictionary<UnitId, int> AddReinforceUnits(List<UnitData> units)
    {
        // Walks the reinforcing parties in order, applying the same ram rules as the card filter.
        // A unit is appended only if no entry with the same Unit.Id is already in the list and its
        // Total is non-zero.
        var usedIndexes = new Dictionary<UnitId, int>();
        if (Battle == null)
            return usedIndexes;
        var index = 0;
        foreach (var data in Battle.Reinforces)
        {
            foreach (var unitData in data.Units.List)
            {
                if (Battle.Type == BattleMailType.SiegeOnOutpost || Battle.Type == BattleMailType.SiegeOnWatchtower)
                {
                    if (unitData.Unit.Type != UnitType.Ram)
                    {
                        continue;
                    }
                }
                else if (Battle.Type == BattleMailType.WarOnCity || Battle.Type == BattleMailType.TragicLordDefeat)
                {
                    if (unitData.Unit.Type == UnitType.Ram)
                    {
                        continue;
                    }
                }
                var found = false;
                foreach (var unit in units)
                {
                    if (unitData.Unit.Id == unit.Unit.Id)
                    {
                        found = true;
                        break;
                    }
                }
                // Appended units join the list being searched, so a type found in several parties
                // is appended once, from the first party that has it.
                if (found || unitData.Total == 0) continue;
                usedIndexes[unitData.Id] = index;
                units.Add(unitData);
            }
            // The index counts every party, including those that add nothing, so it matches the
            // party's position in Reinforces.
            index++;
        }

        return usedIndexes;
    }

    protected Dictionary<UnitId, int> AddAttackerReinforcesUnits(List<UnitData> units)
    {
        var usedIndexes = new Dictionary<UnitId, int>();
        // Works like AddReinforceUnits over the allied attacking parties, except that rams are
        // always skipped whatever the battle type.
        var index = 0;
        for (var i = 0; i < Battle.Attackers.Count; i++)
        {
            var data = Battle.Attackers[i];
            foreach (var unitData in data.Units.List)
            {
                if (unitData.Unit.Type == UnitType.Ram)
                {
                    continue;
                }
                var found = false;
                foreach (var unit in units)
                {
                    if (unitData.Unit.Id == unit.Unit.Id)
                    {
                        found = true;
                        break;
                    }
                }
                if (found || unitData.Total == 0) continue;
                usedIndexes[unitData.Id] = index;
                units.Add(unitData);
            }
            index++;
        }

        return usedIndexes;
    }

    /// <summary>
    /// Hooks with no base behavior. UpdateTexts is called once from CreateControls, and
    /// AddEmptyUnits once at the end of AddUnits.
    /// </summary>
    protected virtual void UpdateTexts(int unitsCount, int lost, int total)
    {
    }

    protected virtual void AddEmptyUnits(int unitsCount, int added, HorizontalLayout layout)
    {
    }

    protected HorizontalLayout CreateLine()
    {
        // Each row is a centered horizontal layout added as a child of this block, so rows stack
        // in the vertical layout set in CreateControls.
        var layout = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
        AddChild(layout);
        return layout;
    }
}
