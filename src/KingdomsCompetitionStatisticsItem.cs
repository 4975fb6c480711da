/*
 * Shows one competition rule row that compares the two kingdoms' points. The constructor stores
 * the rule and both totals. CreateControls then turns them into a title, two formatted totals and
 * a ratio bar.
 */
using System;
using Braredex.Vikings.Server.API.Dictionary;

public class KingdomsCompetitionStatisticsItem : DynamicControl
{
	private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateKingdomPoints1Property = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateKingdomPoints2Property = new EZData.Property<string>();

	private readonly EZData.Property<float> _privateScrollValueFirstProperty = new EZData.Property<float>();

	private readonly EZData.Property<float> _privateScrollValueSecondProperty = new EZData.Property<float>();

	/// <summary>
	/// The rule's integer value also serves as an index into the localized task list.
	/// </summary>
	private readonly CompetitionRuleType _rule;

	private readonly double _kingdomPoints1;

	private readonly double _kingdomPoints2;

	public EZData.Property<string> TitleProperty => _privateTitleProperty;

	public string Title
	{
		get
		{
			return TitleProperty.GetValue();
		}
		set
		{
			TitleProperty.SetValue(value);
		}
	}

	public EZData.Property<string> KingdomPoints1Property => _privateKingdomPoints1Property;

	public string KingdomPoints1
	{
		get
		{
			return KingdomPoints1Property.GetValue();
		}
		set
		{
			KingdomPoints1Property.SetValue(value);
		}
	}

	public EZData.Property<string> KingdomPoints2Property => _privateKingdomPoints2Property;

	public string KingdomPoints2
	{
		get
		{
			return KingdomPoints2Property.GetValue();
		}
		set
		{
			KingdomPoints2Property.SetValue(value);
		}
	}

	public EZData.Property<float> ScrollValueFirstProperty => _privateScrollValueFirstProperty;

	public float ScrollValueFirst
	{
		get
		{
			return ScrollValueFirstProperty.GetValue();
		}
		set
		{
			ScrollValueFirstProperty.SetValue(value);
		}
	}

	public EZData.Property<float> ScrollValueSecondProperty => _privateScrollValueSecondProperty;

	public float ScrollValueSecond
	{
		get
		{
			return ScrollValueSecondProperty.GetValue();
		}
		set
		{
			ScrollValueSecondProperty.SetValue(value);
		}
	}

	public KingdomsCompetitionStatisticsItem(CompetitionRuleType rule, double kingdomPoints1, double kingdomPoints2)
		: base("Competitions/Kingdom/KingdomsCompetitionStatisticsItem")
	{
		_rule = rule;
		_kingdomPoints1 = kingdomPoints1;
		_kingdomPoints2 = kingdomPoints2;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// When the localized task list has no entry at the rule's integer value, the enum name is
		// shown as the title instead. For example, rule value 7 with only 5 entries shows its
		// name.
		if (Language.DailyCompetitions_Dialog.TasksForCompetition.Count <= (int)_rule)
		{
			Title = _rule.ToString();
		}
		else
		{
			Title = (string)Language.DailyCompetitions_Dialog.TasksForCompetition[(int)_rule];
		}
		// Totals are rounded to whole numbers before formatting with separators, the same way as
		// in the rating block.
		KingdomPoints1 = Helper.FormatNumberWithSeparator(Math.Round(_kingdomPoints1), 0);
		KingdomPoints2 = Helper.FormatNumberWithSeparator(Math.Round(_kingdomPoints2), 0);
		// The first bar value is kingdom 1's share of the combined total. For 30 and 10 it is
		// 0.75, with no rounding. A zero total gives 0.5, and the second value is fixed at 1.
		double points = _kingdomPoints1 + _kingdomPoints2;
		ScrollValueFirst = ((points > 0.0) ? ((float)(_kingdomPoints1 / points)) : 0.5f);
		ScrollValueSecond = 1f;
	}
}
