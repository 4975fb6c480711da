/*
 * Builds one row of a battle report's bonus list from a ReportBonus. The constructor loads the row
 * prefab by path and fills two bindable strings: the bonus name, and the own-side value with its
 * sign written out explicitly.
 */
using Assets.Core.Scripts.Helpers.ReportBonuses;
using UnityEngine;

public class ArmyBonusItem : DynamicControl
{
	private EZData.Property<string> _privateBonusLabelProperty = new global::EZData.Property<string>();

	private EZData.Property<string> _privateBonusValueProperty = new global::EZData.Property<string>();

    #region Properties

    public EZData.Property<string> BonusLabelProperty
	{
		get
		{
			return _privateBonusLabelProperty;
		}
	}

	public string BonusLabel
	{
		get
		{
			return BonusLabelProperty.GetValue();
		}
		set
		{
			BonusLabelProperty.SetValue(value);
		}
	}

	public EZData.Property<string> BonusValueProperty
	{
		get
		{
			return _privateBonusValueProperty;
		}
	}

	public string BonusValue
	{
		get
		{
			return BonusValueProperty.GetValue();
		}
		set
		{
			BonusValueProperty.SetValue(value);
		}
	}

    #endregion

    public ArmyBonusItem(ReportBonus reportBonus) : base("Mail/Report/Block/ArmyBonusItem")
    {
        this.BonusLabel = reportBonus.Name;
        float value = reportBonus.GetValue(ReportBonus.Side.Self).GetValueOrDefault().Value;
        // The sign is chosen by hand and only the magnitude goes through Mathf.Abs and the
        // formatter. For example, 12 becomes "+" followed by the formatted 12, -3 becomes "-"
        // followed by 3, and 0 gets no sign.
        this.BonusValue = string.Format("{0}{1}", (value > 0f) ? "+" : ((value < 0f) ? "-" : string.Empty), Helper.FormatNumberWithSeparator((double)Mathf.Abs(value), 0, ",", true));
    }
}
