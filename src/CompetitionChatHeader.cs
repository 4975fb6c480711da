/*
 * Shows a competition header whose title depends on the competition's status and whose time field
 * counts down every frame. The constructor and UpdateCompetitionData store the CompetitionData,
 * and UpdateName picks the title from its status. FrameUpdate looks the competition up by TimerId
 * in the user's Competitions and formats the remaining seconds. Name and time are exposed as
 * bindable properties for the prefab.
 */
using Data;
using EZData;
using Veltelix;
using Newtonsoft.Json;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionChatHeader : DynamicControl
{
	private CompetitionData _competitionData;
	private readonly Property<string> _privateNameProperty = new Property<string>();
	private readonly Property<string> _privateTimeValueProperty = new Property<string>();
	public CompetitionChatHeader(CompetitionData competitionData) : base("ChatPanel/CompetitionChatHeader")
	{
		_competitionData = competitionData;
	}

	public Property<string> NameProperty
	{
		get { return _privateNameProperty; }
	}

	public string Name
	{
		get { return NameProperty.GetValue(); }
		set { NameProperty.SetValue(value); }
	}

	public Property<string> TimeValueProperty
	{
		get { return _privateTimeValueProperty; }
	}

	public string TimeValue
	{
		get { return TimeValueProperty.GetValue(); }
		set { TimeValueProperty.SetValue(value); }
	}

	public void UpdateCompetitionData(CompetitionData competitionData)
	{
		_competitionData = competitionData;
        UpdateName();
    }

	private void UpdateName()
	{
		// Only Open and Active choose a title; any other status keeps the previous Name.
		if (_competitionData.CompetitionStatus == CompetitionStatus.Open)
		{
			Name = Language.DailyCompetitions_Dialog.CompetitionWillStartIn;
		}
        else if (_competitionData.CompetitionStatus == CompetitionStatus.Active)
        {
            Name = Language.KingdomsWar.CompetitionEndsIn;
        }
    }

	protected override void CreateControls()
	{
		base.CreateControls();

		UpdateName();
	}

	protected override void FrameUpdate()
	{
		base.FrameUpdate();
		// Returns early while any link in the chain is missing or the timer is not yet in
		// Competitions, so the last shown time stays in place.
		if (_competitionData == null || CoreBase.Game.User == null || CoreBase.Game.User.Competitions == null || !CoreBase.Game.User.Competitions.ContainsKey(_competitionData.TimerId))
		{
			return;
		}
		var competition = CoreBase.Game.User.Competitions[_competitionData.TimerId];
		if (competition == null)
		{
			return;
		}

		TimeValue = Helper.SecondsToString(competition.RemainingTime, " ");
	}
}
