/*
 * Extends the unit-card block for the reinforcement, spy and loot report layouts, each with its
 * own heading and summary lines. The constructor only stores the reinforcement and spy flags. The
 * base builds the cards in CreateControls and then calls UpdateTexts, where those flags pick the
 * branch that fills MessageLost and MessageNoLost. Unit types whose whole count was lost get no
 * card. A partial last row is padded with placeholder cards only when the cards run past one row.
 */
using UnityEngine;

public class ReportMailUserUnits : ReportMailUserUnitsBase
{
    protected readonly bool _reinforcement;
    protected readonly bool _spy;

    /// <summary>
    /// Bound UI strings: MessageNoLost holds the line about attacks during the stay and MessageLost
    /// holds the colored summary line. Both are written only from UpdateTexts and the helpers it
    /// calls.
    /// </summary>
    private readonly EZData.Property<string> _privateMessageNoLostProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateMessageLostProperty = new EZData.Property<string>();

    /// <summary>
    /// The base gets a fixed prefab name and a simple-card flag that is the inverse of spy, so spy
    /// reports show detailed cards and every other variant shows simple ones.
    /// </summary>
    public ReportMailUserUnits(bool attacker, int lineCount = 3, bool reinforcement = false, bool spy = false)
        : base(attacker, "UserUnits", lineCount, !spy)
    {
        _reinforcement = reinforcement;
        _spy = spy;
    }

    public EZData.Property<string> MessageNoLostProperty
    {
        get { return _privateMessageNoLostProperty; }
    }

    public string MessageNoLost
    {
        get { return MessageNoLostProperty.GetValue(); }
        set { MessageNoLostProperty.SetValue(value); }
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

    public override Point PreferableSize
    {
        get
        {
            // Height comes from the bounds of everything laid out under the content transform,
            // rounded, plus a fixed 124. The width is always returned as 0.
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform);

            return new Point(Mathf.RoundToInt(0), Mathf.RoundToInt(bounds.size.y) + 124);
        }
    }

    protected override void CreateControls()
    {
        // This must be set before the base call, because the base's unit pass reads it while
        // adding cards. With it off, unit types whose whole count died get no card and add nothing
        // to the totals.
        _countDiedUnits = false;

        base.CreateControls();
    }

    protected override void UpdateTexts(int unitsCount, int lost, int total)
    {
        base.UpdateTexts(unitsCount, lost, total);

        // These are the defaults for the loot and plain case. The reinforcement and spy branches
        // overwrite ActionText, and Message is cleared in every case.
        ActionText = Language.ReportsMoreDetailed_Dialogs.Losses;
        Message = string.Empty;

        if (_reinforcement)
        {
            ActionText = Language.ReportsMoreDetailed_Dialogs.Reinforcements;
            // Reinforcement reports show only the total sent, formatted with separators after the
            // label; lost is not used here.
            MessageLost = string.Format(GetReinforcementFirstColor() + "{0}[-] " + GetReinforcementSecondColor() + "{1}[-]", Language.ReportsMoreDetailed_Dialogs.ForcesInReinforcement, Helper.FormatNumberWithSeparator(total));
        }
        else if (_spy)
        {
            ActionText = Language.ReportsMoreDetailed_Dialogs.Forces;
            // Spy reports show the surviving count, total minus lost; e.g. total 500 and lost 120
            // shows 380. When total is 0, the NoForces text replaces the number.
            if (total > 0)
                MessageLost = string.Format(GetReinforcementFirstColor() + "{0}:[-] " + GetReinforcementSecondColor() + "{1}[-]", Language.ReportsMoreDetailed_Dialogs.Total, Helper.FormatNumberWithSeparator(total - lost));
            else
                MessageLost = GetReinforcementFirstColor() + Language.ReportsMoreDetailed_Dialogs.NoForces + "[-]";
        }
        else
        {
            // The no-losses texts appear only when nothing was lost and no attacks are recorded.
            // Any attack count above zero still shows both lines, so 0 lost with 3 attacks shows
            // the attack-count line and 0/total.
            if (lost == 0 && (Loot == null || Loot.AttacksCount == 0))
            {
                SetNoLossesText();
            }
            else
            {

                SetMessageNoLost();

                SetMessageLost(lost, total);
            }
        }
    }

    protected virtual void SetMessageLost(int lost, int total)
    {
        // NGUI color tags wrap each part and [-] closes each one. E.g. 40 lost of 1000 gives the
        // TotalLoss label, then "40/" in the red tag and "1000" in the green tag.
        MessageLost = GetTitleMainColor() + Language.ReportsMoreDetailed_Dialogs.TotalLoss + ":[-] " + GetTitleRedColor() + Helper.FormatNumberWithSeparator(lost) + "/[-]" + GetTitleGreenColor() + Helper.FormatNumberWithSeparator(total) + "[-]";
    }

    protected virtual void SetMessageNoLost()
    {
        // This is also reached when lost is above zero with no loot data. In that case Loot is
        // null and the not-attacked text is used.
        MessageNoLost = Loot != null && Loot.AttacksCount > 0
                            ? string.Format(Language.ReportsMoreDetailed_Dialogs.YourTroopsWereAttackedByEnemyNumberOfAttacks, Helper.FormatNumberWithSeparator(Loot.AttacksCount))
                            : Language.ReportsMoreDetailed_Dialogs.DuringStayingInLocationYourForcesWerentAttacked;
    }

    protected override System.Collections.Generic.List<Data.UnitData> GetUnits()
    {
        // Spy reports always list the defending side's units from the battle, whatever the side
        // flag, instead of using the base's mail-type lookup.
        if (_spy)
        {
            return  Mail.Battle.Defender.Units.List;
        }

        return base.GetUnits();
    }

    protected override void AddEmptyUnits(int unitsCount, int added, HorizontalLayout layout)
    {
        // Cards that fit in a single row get no placeholders.
        if (unitsCount <= _lineCount)
        {
            return;
        }

        // Round up to the next multiple of the row length. E.g. 4 cards with 3 per row gives 6, so
        // 2 placeholders fill the second row.
        var minUnits = unitsCount;
        while (minUnits % _lineCount != 0)
        {
            minUnits++;
        }

        for (var i = 0; i < minUnits - unitsCount; i++)
        {
            // added carries the fill of the current row over from the base's pass, so placeholders
            // continue that row before a new one is created.
            if (added >= _lineCount)
            {
                layout = CreateLine();
                added = 0;
            }

            // This uses the same ownership rule as real cards: a later non-null source overrides
            // an earlier one, so Reinforce wins over Loot, which wins over Battle.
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

            // A null unit with -1 counts makes an empty placeholder card, shown in the simple
            // view.
            layout.AddChild(IoCSetup.Resolve<ReportMailUserUnitsItem>(null, _attacker, true, -1, -1, isMyUnit));
            added++;
        }
    }

    /// <summary>
    /// Overridable NGUI opening color tags for the summary lines; each one is closed by [-] in the
    /// format strings above.
    /// </summary>
    protected virtual string GetReinforcementFirstColor()
    {
        return "[E4BB5A]";
    }

    protected virtual string GetReinforcementSecondColor()
    {
        return "[ffe49c]";
    }

    protected virtual string GetTitleMainColor()
    {
        return "[ffe49c]";
    }

    protected virtual string GetTitleRedColor()
    {
        return "[8e0802]";
    }

    protected virtual string GetTitleGreenColor()
    {
        return "[81c422]";
    }

    protected virtual void SetNoLossesText()
    {
        // Used only in loot or plain reports with no losses and no recorded attacks.
        MessageNoLost = Language.ReportsMoreDetailed_Dialogs.DuringStayingInLocationYourForcesWerentAttacked;
        MessageLost = Language.ReportsMoreDetailed_Dialogs.NoLosses;
    }
}
