/*
 * Shows a collapsible list of competition statistics rows comparing the user's kingdom with its
 * opponent. Expanding builds one row per rule from the rating data read at creation; collapsing
 * removes the rows, and the parent is asked to relayout either way.
 */
using EZData;
using UnityEngine;

public class KingdomCompetitionStatisticsList : DynamicControl
{
	private CompetitionData _competitionData;

	private readonly Property<string> _privateTitleProperty = new Property<string>();
	private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
	private readonly Property<bool> _privateIsExpandedProperty = new Property<bool>();

	public KingdomCompetitionStatisticsList() : base("Competitions/Kingdom/KingdomCompetitionStatisticsList")
	{
	}

	public Property<string> TitleProperty
	{
		get { return _privateTitleProperty; }
	}

	public string Title
	{
		get { return TitleProperty.GetValue(); }
		set { TitleProperty.SetValue(value); }
	}

	public Property<bool> ClickEffectEnableProperty
	{
		get { return _privateClickEffectEnableProperty; }
	}

	public bool ClickEffectEnable
	{
		get { return ClickEffectEnableProperty.GetValue(); }
		set { ClickEffectEnableProperty.SetValue(value); }
	}

	public Property<bool> IsExpandedProperty
	{
		get { return _privateIsExpandedProperty; }
	}

	public bool IsExpanded
	{
		get { return IsExpandedProperty.GetValue(); }
		set { IsExpandedProperty.SetValue(value); }
	}


	public void ShowBtnClick()
	{
		// Rows are rebuilt on every expand and cleared on every collapse, so they always reflect
		// the data held when expanded.
		IsExpanded = !IsExpanded;

		SoundManager.Instance.PlaySoundByName("click_base");

		if (IsExpanded)
		{
			AddItems();
		}
		else
		{
			CleanChilds();
		}

		Parent.Update();
	}

	public void OnPressStart()
	{
		ClickEffectEnable = true;
	}

	public void OnPressEnd()
	{
		ClickEffectEnable = false;
	}

	public override Transform ContentTransform
	{
		get { return Instance.transform.Find("childs"); }
	}

	/// <summary>
	/// Width is 0 and height is the measured bounds of the "childs" content plus 80 when expanded
	/// or 60 when collapsed; content 200 high gives 280 or 260.
	/// </summary>
	public override Point PreferableSize
	{
		get
		{
			var messageBounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform);

			Vector3 initialSize = messageBounds.size;

			return new Point(Mathf.RoundToInt(0), IsExpanded ? Mathf.RoundToInt(initialSize.y) + 80 : Mathf.RoundToInt(initialSize.y) + 60);
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		Title = Language.KingdomsWar.CompetitionStatistics;

		// Rating data is captured once here; AddItems reads this copy, not a fresh one.
		_competitionData = CoreBase.Game.User.CompetitionRating;
	}

	private void AddItems()
	{
		// The first pair's rules fix the row count and types, and rule i of each side is assumed
		// to line up with rule i of the other.
		var pairs = _competitionData.OwnKingdomsPair;
		var rules = pairs[0].Rules;

		var index = 1;

		// index picks the user's side: 0 when the first pair's KingdomId1 is the current city's
		// kingdom (or the phantom city's Point.Z), otherwise 1. The opponent is 1 - index, so the
		// list needs at least two pairs.
		if ((CoreBase.Game.User.CurrentCity.CityPhantom == null && _competitionData.OwnKingdomsPair[0].KingdomId1 == CoreBase.Game.User.CurrentCity.KingdomId) ||
			(CoreBase.Game.User.CurrentCity.CityPhantom != null && _competitionData.OwnKingdomsPair[0].KingdomId1 == CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z))
		{
			index = 0;
		}

		for (var i = 0; i < rules.Count; i++)
		{
			AddChild(new KingdomsCompetitionStatisticsItem(rules[i].Type, pairs[index].Rules[i].Value, pairs[1 - index].Rules[i].Value));
		}
	}
}
