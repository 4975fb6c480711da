using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

/// <summary>
/// Keeps the events and competitions (evn.*) in User.Competitions, the one opened (evn.opn, and what evn.upp/ups/upr change in it) and its rating
/// (evn.trn), and answers for the kingdoms battle: the competition marked "kb".
/// </summary>
public class CompetitionsManager : BaseManager
{
	public event ParameterHandler<List<int>> Added;
	public event EmptyHandler Changed;
	public event ParameterHandler<int> Deleted;
	public event ParameterHandler<CompetitionData> Opened;
	public event ParameterHandler<CompetitionData> UpdatePoints;
	public event ParameterHandler<CompetitionData> UpdateStatus;
	public event ParameterHandler<CompetitionData> UpdatePresents;

	public CompetitionsManager()
	{
		Server.CompetitionsPlugin competitions = CoreBase.Server.Competitions;
		competitions.EventAdd += AddHandler;
		competitions.EventOpen += OpenHandler;
		competitions.EventRating += data => User.CompetitionRating = data;
		competitions.EventDelete += DeleteHandler;
		competitions.EventUpdatePoints += data => Raise(UpdatePoints, UpdateCompetition(data), false);
		competitions.EventUpdateStatus += data => Raise(UpdateStatus, UpdateCompetition(data), true);
		competitions.EventUpdatePresents += data => Raise(UpdatePresents, UpdateCompetition(data), false);
	}

	#region Kingdoms battle

	public CompetitionData KingdomBattleCompetition
	{
		get
		{
			if (User == null)
				return null;
			foreach (CompetitionData competition in User.Competitions.Values)
			{
				if (competition.IsSpecialKingdomCompetition)
					return competition;
			}
			return null;
		}
	}

	public int KingdomBattleCompetitionId
	{
		get
		{
			CompetitionData competition = KingdomBattleCompetition;
			return competition != null ? competition.TimerId : 0;
		}
	}

	public bool KingdomCompetitionIsActive
	{
		get { return HasKingdomBattleStatus(CompetitionStatus.Started); }
	}

	public bool KingdomCompetitionIsPreview
	{
		get { return HasKingdomBattleStatus(CompetitionStatus.Ready); }
	}

	/// <summary>
	/// Whether the player's own kingdom fights in the kingdoms battle: it is one of the battle's "own" kingdoms.
	/// </summary>
	public bool KingdomCompetitionIsMember
	{
		get { return OwnKingdom(true) != null; }
	}

	/// <summary>
	/// The kingdom that the player's own kingdom fights (the other "own" kingdom), 0 without a battle.
	/// </summary>
	public int EnemyKingdomId
	{
		get
		{
			CompetitionKingdomsPair enemy = KingdomCompetitionIsMember ? OwnKingdom(false) : null;
			return enemy != null ? enemy.KingdomId1 : 0;
		}
	}

	/// <summary>
	/// The battle's "own" list holds one entry per kingdom of the player's pair (kid1/k1p or kid2/k2p, as
	/// KingdomsCompetitionRatingInfoBlock reads them): the player's kingdom's entry, or the other one.
	/// </summary>
	private CompetitionKingdomsPair OwnKingdom(bool mine)
	{
		CompetitionData competition = KingdomBattleCompetition;
		if (competition == null)
			return null;
		int kingdomId = User.GetUserBaseKingdomId();
		foreach (CompetitionKingdomsPair pair in competition.OwnKingdomsPair)
		{
			if ((pair.KingdomId1 == kingdomId) == mine)
				return pair;
		}
		return null;
	}

	private bool HasKingdomBattleStatus(CompetitionStatus status)
	{
		CompetitionData competition = KingdomBattleCompetition;
		return competition != null && competition.CompetitionStatus == status;
	}

	#endregion

	/// <summary>
	/// The sum of the bonuses of this type that the running competitions give.
	/// </summary>
	public int GetCurrentAndEqualBonusesValue(BonusType type)
	{
		int value = 0;
		if (User == null)
			return value;
		foreach (CompetitionData competition in User.Competitions.Values)
		{
			if (competition.CompetitionStatus != CompetitionStatus.Started || competition.Bonuses == null)
				continue;
			foreach (CompetitionBonusData bonus in competition.Bonuses.List)
			{
				if (bonus.Id == type)
					value += bonus.Value;
			}
		}
		return value;
	}

	public CompetitionMonsterData GetMonsterInformation(int monsterId, int timerId)
	{
		CompetitionData competition;
		if (!User.Competitions.TryGetValue(timerId, out competition))
			return null;
		return competition.Monsters.Find(monster => monster.Id == monsterId);
	}

	#region Handlers

	private void AddHandler(CompetitionEventData data)
	{
		var ids = new List<int>();
		foreach (CompetitionData competition in data.Events)
		{
			CompetitionData exist;
			if (User.Competitions.TryGetValue(competition.TimerId, out exist))
				exist.Update(competition);
			else
				User.Competitions[competition.TimerId] = competition;
			ids.Add(competition.TimerId);
		}

		if (Added != null)
			Added(ids);
		if (Changed != null)
			Changed();
	}

	private void OpenHandler(CompetitionData data)
	{
		User.CompetitionOpened = data;
		if (Opened != null)
			Opened(data);
	}

	private void DeleteHandler(CompetitionData data)
	{
		User.Competitions.Remove(data.TimerId);
		if (User.CompetitionOpened != null && User.CompetitionOpened.TimerId == data.TimerId)
			User.CompetitionOpened = null;

		if (Deleted != null)
			Deleted(data.TimerId);
		if (Changed != null)
			Changed();
	}

	private CompetitionData UpdateCompetition(CompetitionData data)
	{
		if (User.CompetitionOpened != null && User.CompetitionOpened.TimerId == data.TimerId)
			User.CompetitionOpened.Update(data);
		CompetitionData exist;
		if (!User.Competitions.TryGetValue(data.TimerId, out exist))
			return data;
		exist.Update(data);
		return exist;
	}

	private void Raise(ParameterHandler<CompetitionData> handler, CompetitionData data, bool changed)
	{
		if (handler != null)
			handler(data);
		if (changed && Changed != null)
			Changed();
	}

	#endregion
}
