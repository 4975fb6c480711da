/*
 * Shows one side's units in a battle report with a lost/total line and a progress bar. The base
 * builds the cards. UpdateTexts then fills LostText, sets ScrollValue to the lost fraction, shows
 * the bar when any card exists, and copies the win state into Victory. In some lost battles the
 * total shows as a question mark and the bar stays at zero. PreferableSize estimates the block
 * height without building cards: it repeats the base's unit gathering and filtering to count
 * cards, then rounds up to whole rows.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class ReportMailUserUnitsBattle : ReportMailUserUnitsBase
{
    private readonly EZData.Property<float> _privateScrollValueProperty = new EZData.Property<float>();
    private readonly EZData.Property<bool> _privateProgressIsVisibleProperty = new EZData.Property<bool>();

    public ReportMailUserUnitsBattle(bool attacker, int lineCount = 3, bool unitViewIsSimple = true)
        : base(attacker, "UserUnitsBattle", lineCount, unitViewIsSimple)
    {
    }

    public EZData.Property<float> ScrollValueProperty
    {
        get { return _privateScrollValueProperty; }
    }

    public float ScrollValue
    {
        get { return ScrollValueProperty.GetValue(); }
        set { ScrollValueProperty.SetValue(value); }
    }

    public EZData.Property<bool> ProgressIsVisibleProperty
    {
        get { return _privateProgressIsVisibleProperty; }
    }

    public bool ProgressIsVisible
    {
        get { return ProgressIsVisibleProperty.GetValue(); }
        set { ProgressIsVisibleProperty.SetValue(value); }
    }

    public override Point PreferableSize
    {
        get
        {
            // The estimate works on a new list, so the appends below leave GetUnits' list
            // unchanged. A null source gives zero height at the base width.
            var unitList = GetUnits();
            if (unitList == null)
                return new Point(GetBaseWidth(), 0);
            var list = new List<UnitData>();
            foreach (var unitData in unitList)
            {
                list.Add(unitData);
            }
            if (ShowReinforces)
            {
                AddReinforceUnits(list);
            }
            else if (ShowAttackers)
            {
                AddAttackerReinforcesUnits(list);
            }

            var validUnitCount = 0;
            var isNeedShowAll = false;
            // Counts the cards to size for. Failed city attacks and sieges on city drop rams on
            // either side. The attacking side otherwise counts every unit. Defending sieges on
            // outposts and watchtowers count only rams. Other defending battles apply the base's
            // filter rules. With no battle, the count stays 0.
            if (Battle != null)
            {
                if (Battle.Type == BattleMailType.AttackOnCityFailed || Battle.Type == BattleMailType.SiegeOnCity)
                {
                    foreach (var data in list)
                    {
                        if (data.Unit.Type == UnitType.Ram)
                        {
                            continue;
                        }
                        validUnitCount++;
                    }
                }
                else if (_attacker)
                {
                    isNeedShowAll = true;
                }
                else if (Battle.Type == BattleMailType.SiegeOnOutpost || Battle.Type == BattleMailType.SiegeOnWatchtower)
                {
                    foreach (var data in list)
                    {
                        if (data.Unit.Type != UnitType.Ram)
                        {
                            continue;
                        }
                        validUnitCount++;
                    }
                }
                else
                {
                    if (Battle != null && !_attacker)
                    {
                        foreach (var data in list)
                        {
                            if ((Battle.Type == BattleMailType.SiegeOnOutpost || Battle.Type == BattleMailType.SiegeOnWatchtower)
                                   && data.Unit.Type != UnitType.Ram)
                                continue;

                            if ((Battle.Type == BattleMailType.WarOnCity || Battle.Type == BattleMailType.TragicLordDefeat) &&
                                data.Unit.Type == UnitType.Ram)
                                continue;

                            if (Battle.Type == BattleMailType.AttackOnCityFailed && data.Unit.Type == UnitType.Ram)
                                continue;

                            if (Battle.Type == BattleMailType.SiegeOnCity && data.Unit.Type == UnitType.Ram)
                                continue;

                            validUnitCount++;
                        }
                    }
                    else
                    {
                        isNeedShowAll = true;
                    }
                }
            }
            // Unlike AddUnits, this count does not skip types whose Total is 0.
            if (isNeedShowAll)
            {
                validUnitCount = list.Count;
            }
            // Rows round up. E.g. 7 units with 3 per row gives 3 rows, so the height is 3 × 166 +
            // 145 = 643 with the default sizes.
            var lineCount = validUnitCount / _lineCount;
            if (validUnitCount % _lineCount != 0)
            {
                lineCount++;
            }
            return new Point(GetBaseWidth(), lineCount * GetItemHeight() + GetAdditionalHeight());
        }
    }

    protected override void AddEmptyUnits(int unitsCount, int added, HorizontalLayout layout)
    {
        // Unlike the other variant, this pads any partial last row, even when there is only one
        // row, and marks placeholders as the current user's. E.g. 5 cards with 3 per row adds one
        // placeholder; 0 cards adds none.
        var minUnits = unitsCount;
        while (minUnits % _lineCount != 0)
        {
            minUnits++;
        }

        for (var i = 0; i < minUnits - unitsCount; i++)
        {
            if (added >= _lineCount)
            {
                layout = CreateLine();
                added = 0;
            }

            layout.AddChild(IoCSetup.Resolve<ReportMailUserUnitsItem>(null, _attacker, true, -1, -1, true));
            added++;
        }
    }

    protected override void UpdateTexts(int unitsCount, int lost, int total)
    {
        base.UpdateTexts(unitsCount, lost, total);

        ActionText = Language.ReportsMoreDetailed_Dialogs.Losses;

        // unitsCount is the base's card count, so no cards means the no-losses text and, below, a
        // hidden bar.
        if (unitsCount == 0)
        {
            SetNoLostText();
        }
        else
        {
            if (Mail.IsAlliance) //В черепахах неизвестно, потеряли мы юнитов или нет. Всегда показываем общие потери противника до загрузки состава нападающего.
            {
                // In these lost battles the total shows as "?" and the bar is zero: a failed city
                // attack on the defending side, a siege on city on the attacking side, war on city
                // or a siege on an outpost on the defending side, and TragicLordDefeat or a siege
                // on a watchtower on the attacking side.
                if (Battle.Type == BattleMailType.AttackOnCityFailed && Battle.ResultType != BattleResultType.Victory && !_attacker)
                {
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), "?");
                    ScrollValue = 0f;
                }
                else if (Battle.Type == BattleMailType.SiegeOnCity && Battle.ResultType != BattleResultType.Victory && _attacker)
                {
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), "?");
                    ScrollValue = 0f;
                }
                else if ((Battle.Type == BattleMailType.WarOnCity || Battle.Type == BattleMailType.SiegeOnOutpost) &&
                         Battle.ResultType != BattleResultType.Victory && !_attacker)
                {
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), "?");
                    ScrollValue = 0f;
                }
                else if ((Battle.Type == BattleMailType.TragicLordDefeat || Battle.Type == BattleMailType.SiegeOnWatchtower) &&
                         Battle.ResultType != BattleResultType.Victory && _attacker)
                {
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), "?");
                    ScrollValue = 0f;
                }
                else
                {
                    // Otherwise both numbers show and the bar is the lost fraction; e.g. 250 of
                    // 1000 gives 0.25. With total 0, ScrollValue keeps its previous value.
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), Helper.FormatNumberWithSeparator(total));
                    if (total > 0)
                    {
                        ScrollValue = (float)lost / total;
                    }
                }
            }
            else
            {
                // Non-alliance mails hide the total in the same cases as the alliance branch,
                // checked in a different order.
                if ((Battle.Type == BattleMailType.WarOnCity || Battle.Type == BattleMailType.SiegeOnOutpost)
                    && Battle.ResultType != BattleResultType.Victory && !_attacker)
                {
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), "?");
                    ScrollValue = 0f;
                }
                else if (Battle.Type == BattleMailType.AttackOnCityFailed && Battle.ResultType != BattleResultType.Victory && !_attacker)
                {
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), "?");
                    ScrollValue = 0f;
                }
                else if (Battle.Type == BattleMailType.SiegeOnCity && Battle.ResultType != BattleResultType.Victory && _attacker)
                {
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), "?");
                    ScrollValue = 0f;
                }
                else if ((Battle.Type == BattleMailType.TragicLordDefeat || Battle.Type == BattleMailType.SiegeOnWatchtower) &&
                         Battle.ResultType != BattleResultType.Victory && _attacker)
                {
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), "?");
                    ScrollValue = 0f;
                }
                else
                {
                    LostText = string.Format(GetLostTextFormat(), Helper.FormatNumberWithSeparator(lost), Helper.FormatNumberWithSeparator(total));
                    if (total > 0)
                    {
                        ScrollValue = (float)lost / total;
                    }
                }
            }
        }

        // The bar shows only when at least one card was placed, whatever the texts above chose.
        ProgressIsVisible = unitsCount > 0;

        Victory = IsWon;
    }

    protected virtual string GetLostTextFormat()
    {
        // {0} is the lost count and {1} is the total or "?", each inside its own NGUI color tag.
        return "[FF0000]{0}/[-][81c422]{1}[-]";
    }

    protected virtual void SetNoLostText()
    {
        // Also used when every type was skipped, so no cards were placed.
        LostText = Language.ReportsMoreDetailed_Dialogs.NoLosses;
    }

    /// <summary>
    /// Width and heights used only by PreferableSize; overriding them changes the size estimate.
    /// </summary>
    protected virtual int GetBaseWidth()
    {
        return 368;
    }

    protected virtual int GetItemHeight()
    {
        return ReportMailUserUnitsItem.HEIGHT;
    }

    protected virtual int GetAdditionalHeight()
    {
        return 115 + 30;
    }
}
