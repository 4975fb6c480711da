/*
 * One label/value row of the statistics panel. Three constructors fill LabelText and CountText:
 * from a StatisticType with a numeric value, from a name and a seconds value shown as whole days,
 * or from two ready strings. Each text and style flag lives in a Property that the getters and
 * setters wrap. CreateControls sets IsVisibleLine from the row's position in its parent.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class EnemyStatisticItem : DynamicControl
{
    private readonly Property<string> _privateLabelTextProperty = new Property<string>();
    private readonly Property<string> _privateCountTextProperty = new Property<string>();
    private readonly Property<bool> _privateIsLightLineProperty = new Property<bool>();
    private readonly Property<bool> _privateIsVisibleLineProperty = new Property<bool>();

    public EnemyStatisticItem(StatisticType type, double value) : base("EnemyPlayerPanel/StatsLine")
    {
        // The label is looked up by the enum's integer value in Statistics_List, so the enum order
        // and that list have to line up.
        LabelText = Language.Information_AboutOtherPlayers_Dialog.Statistics_List[(int)type];
        switch (type)
        {
            case StatisticType.statTotalDefeatesCount:
                // For this type the value is passed to Helper.SecondsToString after adding
                // Time.realtimeSinceStartup, the seconds since the app started.
                CountText = Helper.SecondsToString((float)value + Time.realtimeSinceStartup, " ");
                break;
            default:
                // Math.Round uses banker's rounding by default, so 2.5 shows as 2 and 3.5 as 4;
                // 1234.6 becomes 1235 before separators are added.
                CountText = Helper.FormatNumberWithSeparator(Math.Round(value), 0, ",");
                break;
        }
    }

    public EnemyStatisticItem(string name, float value) : base("EnemyPlayerPanel/StatsLine")
    {
        LabelText = name;
        // Seconds become whole days rounded up: 90000 / 86400 is about 1.04 and shows as 2, while
        // 0 stays 0.
        CountText = Helper.FormatNumberWithSeparator((double)Mathf.CeilToInt(value / 86400f), 0, ",");
    }
    public EnemyStatisticItem(string name, string value) : base("EnemyPlayerPanel/StatsLine")
    {
        LabelText = name;
        CountText = value;
    }

    public Property<string> LabelTextProperty
    {
        get { return _privateLabelTextProperty; }
    }

    public string LabelText
    {
        get
        {
            return LabelTextProperty.GetValue();
        }
        set
        {
            LabelTextProperty.SetValue(value);
        }
    }

    public Property<string> CountTextProperty
    {
        get { return _privateCountTextProperty; }
    }

    public string CountText
    {
        get
        {
            return CountTextProperty.GetValue();
        }
        set
        {
            CountTextProperty.SetValue(value);
        }
    }

    public Property<bool> IsLightLineProperty
    {
        get { return _privateIsLightLineProperty; }
    }

    public bool IsLightLine
    {
        get
        {
            return IsLightLineProperty.GetValue();
        }
        set
        {
            IsLightLineProperty.SetValue(value);
        }
    }

    public Property<bool> IsVisibleLineProperty
    {
        get { return _privateIsVisibleLineProperty; }
    }

    public bool IsVisibleLine
    {
        get
        {
            return IsVisibleLineProperty.GetValue();
        }
        set
        {
            IsVisibleLineProperty.SetValue(value);
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Every row except the first child of its parent gets IsVisibleLine true. The position is
        // read once, when the controls are created.
        IsVisibleLine = IndexInParent != 0;

    }
}
