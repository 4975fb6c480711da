/*
 * Lays out the defending side's units from a spy report as a grid of unit tiles, lineCount tiles
 * to a horizontal line, and shows how many troops remain. AddUnits copies the defender's units
 * and, when the battle result is Win, appends unit types that only reinforcements brought. It adds
 * matching reinforcement counts to each tile and accumulates running totals in _total and _lost.
 * UpdateTexts then turns those totals into the survivors label, and the block's height follows the
 * bounds of the content.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ReportMailSpyUnitsInfoBlock : ReportMailBattlePartyBlock
{
    /// <summary>
    /// lineCount sets how many tiles fit on one line before a new line starts.
    /// </summary>
    public ReportMailSpyUnitsInfoBlock(bool attacker, int lineCount) : base(attacker, "UserUnits")
    {
        _lineCount = lineCount;
    }

    public EZData.Property<string> MessageLostProperty
    {
        get { return _privateMessageLostProperty; }
    }

    public string MessageLost
    {
        get { return MessageLostProperty.GetValue(); }
        set { MessageLostProperty.SetValue(value); }
    }

    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("childs"); }
    }

    /// <summary>
    /// Number of tiles reported by AddUnits, after the adjustments for units that were wiped out.
    /// </summary>
    protected int unitsCount;

    public override Point PreferableSize
    {
        get
        {
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform);
            // Width is left at zero; height is the tiles' bounds plus a fixed 124 for the
            // surrounding block.
            return new Point(Mathf.RoundToInt(0), Mathf.RoundToInt(bounds.size.y) + 124);
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _layoutType = LayoutType.Vertical;

        _total = 0;
        _lost = 0;

        // _total and _lost must be zeroed first, because AddUnits only adds to them.
        unitsCount = AddUnits();
        UpdateTexts(unitsCount, _lost, _total);
        Update();
    }

    /// <summary>
    /// Shows survivors, not losses: total 120 and lost 20 give the Total label with 100, and total
    /// 0 gives the no-forces label instead.
    /// </summary>
    protected virtual string GetMessageLostText(int total, int lost)
    {
        return total > 0 ? string.Format("[E4BB5A]{0}:[-] [ffcf0f]{1}[-]",
                                   Language.ReportsMoreDetailed_Dialogs.Total,
                                   Helper.FormatNumberWithSeparator(total - lost, 0)) : "[E4BB5A]" + Language.ReportsMoreDetailed_Dialogs.NoForces + "[-]";
    }

    readonly EZData.Property<string> _privateMessageLostProperty = new EZData.Property<string>();
    int _total;
    int _lost;
    List<UnitData> _units;

    private int AddUnits()
    {
        var srcUnits = Mail.Battle.Defender.Units.List;

        _units = new List<UnitData>();

        foreach (var unit in srcUnits)
        {
            _units.Add(unit);
        }

        // Maps a unit id to the index of the reinforcement that first brought that type, for types
        // the defender itself lacked.
        var reinforceUnits = new Dictionary<UnitId, int>();

        if (Battle.ResultType == BattleResultType.Win && Battle.Reinforces.Count > 0)
        {
            reinforceUnits = AddReinforceUnits(_units);
        }

        _units.Sort((it1, it2) => it2.Lost - it1.Lost);

        // After this sort the list is ordered by unit Id, which becomes the tile order.
        _units.Sort((it1, it2) => it1.Id.CompareTo(it2.Id));

        var added = 0;

        var layout = CreateLine();

        var unitsAdded = 0;
        var tilesPlaced = 0;

        foreach (var unit in _units)
        {
            int total = 0,
                lost = 0;

            if (unit != null)
            {
                // Entries with no troops at all are skipped without touching the counters.
                if (unit.Total == 0 && unit.Lost == 0)
                {
                    continue;
                }

                _total += unit.Total;
                _lost += unit.Lost;
                total += unit.Total;
                lost += unit.Lost;

                if (Battle.ResultType == BattleResultType.Win && Battle.Reinforces.Count > 0)
                {
                    // Adds, once per reinforcement, the first matching unit entry of that
                    // reinforcement, except the entry that was itself appended as this tile.
                    // Example: the defender had no archers and reinforcement 0 brought 10, so the
                    // tile already holds those 10 and reinforcement 0 is skipped, while a
                    // reinforcement 1 with archers still adds its count.
                    for (var i = 0; i < Battle.Reinforces.Count; i++)
                    {
                        foreach (var reInfUnit in Battle.Reinforces[i].Units.List)
                        {
                            if (unit.Id == reInfUnit.Id)
                            {
                                if (!(reinforceUnits.ContainsKey(reInfUnit.Id) && reinforceUnits[reInfUnit.Id] == i))
                                {
                                    _total += reInfUnit.Total;
                                    _lost += reInfUnit.Lost;
                                    total += reInfUnit.Total;
                                    lost += reInfUnit.Lost;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Units with nothing left, reinforcements included, get no tile. Each one also takes one
            // off unitsAdded while it is above zero, which lowers the returned value.
            if (total == lost)
            {
                _total -= total;
                _lost -= lost;

                if (unitsAdded > 0)
                {
                    unitsAdded--;
                }

                continue;
            }

            // Starts a new line once the current one holds lineCount tiles.
            if (added >= _lineCount)
            {
                layout = CreateLine();
                added = 0;
            }

            // Later checks override earlier ones: any reinforce report makes tiles selectable, and
            // a loot report allows it only on the attacker side for the current user.
            var canSelect = false;

            if (Battle != null)
                canSelect = _attacker ? Battle.Attacker.User.Id == CoreBase.Game.User.Id : Battle.Defender.User.Id == CoreBase.Game.User.Id;
            if (Loot != null)
                canSelect = _attacker && Loot.Attacker.User.Id == CoreBase.Game.User.Id;
            if (Reinforce != null)
                canSelect = true;

            // The tile item is resolved with its arguments in constructor order: unit, side, a
            // true flag, combined total, combined lost and selectable.
            layout.AddChild(IoCSetup.Resolve<ReportMailUserUnitsItem>(new object[] { unit, _attacker, true, total, lost, canSelect }));

            added++;
            unitsAdded++;
            tilesPlaced++;
        }

        // added and layout carry over, so the padding continues the last partial line.
        AddEmptyUnits(tilesPlaced, added, layout);

        return unitsAdded;
    }

    /// <summary>
    /// Appends reinforcement units whose type the list lacks and records the reinforcement index
    /// for each. The list grows as it goes, so a type brought by several reinforcements is appended
    /// once, from the first one, and mapped to that index.
    /// </summary>
    private Dictionary<UnitId, int> AddReinforceUnits(List<UnitData> units)
    {
        var reinforceUnits = new Dictionary<UnitId, int>();

        if (Battle == null)
        {
            return reinforceUnits;
        }

        var i = 0;

        foreach (var reInf in Battle.Reinforces)
        {
            foreach (var reinforceUnit in reInf.Units.List)
            {
                var wasUnitAdded = false;

                foreach (var unit in units)
                {
                    if (reinforceUnit.Unit.Id == unit.Unit.Id)
                    {
                        wasUnitAdded = true;
                        break;
                    }
                }

                if (wasUnitAdded == false)
                {
                    reinforceUnits[reinforceUnit.Id] = i;
                    units.Add(reinforceUnit);
                }
            }

            i++;
        }

        return reinforceUnits;
    }

    /// <summary>
    /// Pads the grid to full lines with empty tiles (total and lost -1), but only when more than
    /// one line is needed. Example: lineCount 5 and 7 units round up to 10, adding 3 blanks to the
    /// second line; 4 units add none.
    /// </summary>
    private void AddEmptyUnits(int unitsCount, int added, HorizontalLayout layout)
    {
        if (unitsCount <= _lineCount)
        {
            return;
        }

        var countUnits = unitsCount;

        while (countUnits % _lineCount != 0)
        {
            countUnits++;
        }

        for (var u = 0; u < countUnits - unitsCount; u++)
        {
            if (added >= _lineCount)
            {
                layout = CreateLine();
                added = 0;
            }

            var canSelect = false;

            if (Battle != null)
                canSelect = _attacker ? Battle.Attacker.User.Id == CoreBase.Game.User.Id : Battle.Defender.User.Id == CoreBase.Game.User.Id;
            if (Loot != null)
                canSelect = _attacker && Loot.Attacker.User.Id == CoreBase.Game.User.Id;
            if (Reinforce != null)
                canSelect = true;

            layout.AddChild(IoCSetup.Resolve<ReportMailUserUnitsItem>(new object[] { null, _attacker, true, -1, -1, canSelect }));

            added++;
        }
    }

    private void UpdateTexts(int unitsCount, int lost, int total)
    {
        ActionText = Language.ReportsMoreDetailed_Dialogs.Losses;
        Message = string.Empty;

        ActionText = Language.ReportsMoreDetailed_Dialogs.Forces;
        // Uses the totals accumulated by AddUnits.
        MessageLost = GetMessageLostText(total, lost);
    }

    private readonly int _lineCount;

    /// <summary>
    /// Each line is a centered horizontal layout added as a child of this block.
    /// </summary>
    private HorizontalLayout CreateLine()
    {
        var layout = new HorizontalLayout(HorizontalAnchor.Center);
        AddChild(layout);
        return layout;
    }
}
