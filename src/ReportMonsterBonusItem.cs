/*
 * Turns one report bonus into a bound title and a signed value label for the monster report. The
 * value is read from the Self side of the bonus. Most bonus types are formatted as percentages,
 * while a fixed set of count-like types is formatted as plain numbers.
 */
using System;
using Assets.Core.Scripts.Helpers.ReportBonuses;
using Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems;
using EZData;
using UnityEngine;

public class ReportMonsterBonusItem : DynamicControl
{
    /// <summary>
    /// Field initializers run before the constructor body, so both properties already exist when
    /// the constructor sets Title and Value.
    /// </summary>
    readonly Property<String> _privateTitleProperty = new Property<String>();

    public ReportMonsterBonusItem(Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonus bonus) : base("Mail/Report/Block/ReportMonsterBonusItem")
    {
        Title = bonus.Name;

        // A bonus with no Self value shows as 0.
        var value = bonus.GetValue(ReportBonus.Side.Self)?.Value ?? 0f;
        var measure = "%";
        // Positive values get a "+" sign, negative values a "-" sign and 0 no sign; the magnitude is formatted
        // from Mathf.Abs.
        var prefix = value > 0 ? "+" : value < 0 ? "-" : string.Empty;

        // These types are counts rather than percentages, so they get no "%" measure.
        if (bonus.Type == ReportBonusType.HeroMaximumSpellPower ||
            bonus.Type == ReportBonusType.HeroAttackSeriesCount||
            bonus.Type == ReportBonusType.AttackSeriesCount||
            bonus.Type == ReportBonusType.MarchQuantity2||
            bonus.Type == ReportBonusType.MaximumSpellPower)
        {
            measure = string.Empty;
        }

        // Example: -12 on a percent type gives "-" followed by FormatNumberWithSeparator(12, 0,
        // ",", true). The non-percent path passes false instead and appends the empty measure.
        Value = measure == "%" ? string.Format("{0}{1}", prefix, Helper.FormatNumberWithSeparator(Mathf.Abs(value), 0, ",", true)) :
            string.Format("{0}{1}{2}", prefix, Helper.FormatNumberWithSeparator(Mathf.Abs(value), 0, ",", false), measure);
    }

    public Property<String> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public String Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    readonly Property<String> _privateValueProperty = new Property<String>();

    public Property<String> ValueProperty
    {
        get { return _privateValueProperty; }
    }

    public String Value
    {
        get { return ValueProperty.GetValue(); }
        set { ValueProperty.SetValue(value); }
    }
}
