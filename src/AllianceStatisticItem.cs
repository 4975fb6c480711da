/*
 * Shows one label and value line of an alliance statistics list. The constructor chooses the label
 * by indexing a localized array with the statistic type's integer value, and formats the value as
 * a number with separators. IsLightLine is set by the caller to alternate shading between lines.
 * BackgroundHeightIncrease is an empty virtual hook that subclasses can override.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API;

public class AllianceStatisticItem : DynamicControl
{
    readonly Property<string> _privateLabelTextProperty = new Property<string>();
    readonly Property<string> _privateCountTextProperty = new Property<string>();
    readonly Property<bool> _privateIsLightLineProperty = new Property<bool>();

    public AllianceStatisticItem(AllianceStatisticsType type, double value, bool isRate, bool withBack = false) : base("EnemyPlayerPanel/StatsLine")
    {
        LabelText = (string)Language.Alliance_PlayerIn_Statistics_Screen.AllianceStatistics[(int)type];
        // Values that are not rates are floored before formatting, so 12.9 is shown as 12. Rate
        // values are passed to the formatter unchanged, with 0 decimals.
        CountText = Helper.FormatNumberWithSeparator(isRate ? value : Math.Floor(value), 0, ",", false);
    }

    public Property<string> LabelTextProperty
    {
        get { return _privateLabelTextProperty; }
    }

    public string LabelText
    {
        get { return LabelTextProperty.GetValue(); }
        set { LabelTextProperty.SetValue(value); }
    }

    public Property<string> CountTextProperty
    {
        get { return _privateCountTextProperty; }
    }

    public string CountText
    {
        get { return CountTextProperty.GetValue(); }
        set { CountTextProperty.SetValue(value); }
    }

    public Property<bool> IsLightLineProperty
    {
        get { return _privateIsLightLineProperty; }
    }

    public bool IsLightLine
    {
        get { return IsLightLineProperty.GetValue(); }
        set { IsLightLineProperty.SetValue(value); }
    }

    /// <summary>
    /// Does nothing in this class. The statistics list calls it on its first line with the number
    /// of lines that follow.
    /// </summary>
    public virtual void BackgroundHeightIncrease(int count)
    {

    }
}
