/*
 * Lists other kingdom pairings in the competition under a title, appending one
 * KingdomsCompetitionOtherWarsBlock per pair from the user's rating data.
 */
using EZData;
using UnityEngine;

public class KingdomsCompetitionOtherWars : DynamicControl
{
	private CompetitionData _competitionData;

	private readonly Property<string> _privateTitleProperty = new Property<string>();

	public KingdomsCompetitionOtherWars() : base("Competitions/Kingdom/KingdomsCompetitionOtherWars")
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

	public override Transform ContentTransform
	{
		get { return Instance.transform.Find("childs"); }
	}

	public void UpdateView()
	{
		_competitionData = CoreBase.Game.User.CompetitionRating;
		// Each call appends blocks to the "childs" container; existing children are not removed
		// first.
		for (int i = 0; i < _competitionData.OtherKingdomsPairs.Count; i++)
		{
			AddChild(new KingdomsCompetitionOtherWarsBlock(_competitionData.OtherKingdomsPairs[i]));
		}
	}
	protected override void CreateControls()
	{
		base.CreateControls();

		Title = Language.KingdomsWar.OtherOppositions;

		UpdateView();
	}
}
