/*
 * Mirrors the server's march events into the player's cities. The constructor subscribes once, and
 * each handler inserts, updates in place or removes entries by key or id, then raises its own
 * event with the touched keys or entries. Static commands check whether a march may leave or
 * attack, and ask the server to cancel, recall or return marches. A static flag records that the
 * player accepted ending their peace treaty, and any queue removal clears it.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

/// <summary>
/// Keeps each city's marches (mrq.*), reinforcements sent (rnf), defenders received (def), marches while the
/// hero is captive (mnt) and the enemy marches seen on the map (min.*).
/// </summary>
public class MarchManager : BaseManager
{
	/// <summary>
	/// Each city event carries the update kind, the city id and every key in the server message,
	/// including keys not held locally.
	/// </summary>
	public event Parameter3Handler<UpdateTypes, int, List<string>> QueueChanged;
	public event Parameter3Handler<UpdateTypes, int, List<string>> ReinforceChanged;
	public event Parameter3Handler<UpdateTypes, int, List<string>> DefenceChanged;
	public event Parameter2Handler<UpdateTypes, List<string>> ForeignMarchChanged;
	public event Parameter2Handler<UpdateTypes, List<EnemyMarchData>> EnemyMarchesChanged;

	public readonly Dictionary<string, EnemyMarchData> EnemyMarches = new Dictionary<string, EnemyMarchData>();

	/// <summary>
	/// Set when the player answers Yes to the peace-treaty warning, so later checks pass; it is
	/// static, so every instance shares it.
	/// </summary>
	private static bool _peaceTreatyConfirmed;

	public MarchManager()
	{
		Server.MarchPlugin march = CoreBase.Server.March;
		march.MarchQueueChanged += QueueChangedHandler;
		march.ReinforceChanged += ReinforceChangedHandler;
		march.DefenceChanged += DefenceChangedHandler;
		march.ForeignMarchChanged += ForeignMarchChangedHandler;
		march.EnemyMarchAdd += EnemyMarchAddHandler;
		march.EnemyMarchUpdate += EnemyMarchUpdateHandler;
		march.EnemyMarchDelelete += EnemyMarchDeleteHandler;
	}

	#region Commands

	/// <summary>
	/// A march on its way out is cancelled (act.mrc); one that has arrived is called back (act.mrr).
	/// </summary>
	public static void CancelMarch(MarchData march)
	{
		if (march == null)
			return;

		// Marches still heading out are cancelled; any other direction gets the return request.
		if (march.Direction == MarchDirection.Outgoing || march.Direction == MarchDirection.ToDestination)
			CoreBase.Server.March.Cancel(march.CityId, march.Key, false);
		else
			CoreBase.Server.March.Return(march.CityId, march.Key);
	}

	public static void ReturnReinforce(int cityId, string key)
	{
		CoreBase.Server.March.ReturnReinforce(cityId, key);
	}

	/// <summary>
	/// Whether a new march may leave the city: with checkMarchesCount the Command Center's number of marches
	/// must not be used up; with checkPeaceTreaty an active peace treaty of the player's own is confirmed first.
	/// </summary>
	public static bool CanSendMarch(int cityId, bool checkMarchesCount = false, bool checkPeaceTreaty = false)
	{
		if (checkMarchesCount)
		{
			int max = GetMaxMarches(cityId);
			int count = GetCity(cityId).March.Count;
			// A max of 0, when no Command Center bonus is found, turns the limit off; with max 2
			// and 2 marches the alert reads 2/2 and the march is refused.
			if (max > 0 && count >= max)
			{
				PanelManager.OpenAlertDialog(Language.Message.Attention,
					string.Format("{0}: {1}/{2}", Language.RewardForBuildingsImprovement.MarchesNumber, count, max),
					PanelManager.Back, Language.Common.Close);
				return false;
			}
		}

		// While the treaty boost is active, the first call only shows the warning and returns
		// false; Yes sets the flag, so the caller must try again for the march to pass.
		if (checkPeaceTreaty && !_peaceTreatyConfirmed && User.Boosts.ContainsKey(BoostType.PeaceTreaty))
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention,
				Language.Message.IfYouWillSpyOrAttackEffectOfPeaceTreatyWillEndYouSureYouWantToContinue,
				() =>
				{
					_peaceTreatyConfirmed = true;
					PanelManager.Back();
				}, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
			return false;
		}

		return true;
	}

	public static bool CanAttackCity(LocationData location)
	{
		// A missing location or boost table counts as attackable.
		if (location == null || location.Boosts == null || !location.Boosts.ContainsKey(BoostType.PeaceTreaty))
			return true;

		PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.AttackImpossibleCityIsUnderPeaceTreaty,
			PanelManager.Back, Language.Common.Close);
		return false;
	}

	public static bool IsAssaultCreatorMarchExist(int cityId)
	{
		foreach (MarchData march in GetCity(cityId).March.Values)
		{
			if (march.IsAssault)
				return true;
		}
		return false;
	}

	private static int GetMaxMarches(int cityId)
	{
		int max = 0;
		// Sums the bonus of every Command Center, so bonuses 2 and 3 give 5; each float bonus is
		// truncated.
		foreach (BuildingData building in GetCity(cityId).Buildings.Values)
		{
			if (building.Building == null || building.Building.Type != DictionaryInfo.BuildingType.CommandCenter)
				continue;
			float value;
			if (building.CurrentLevelBuilding != null
			    && building.CurrentLevelBuilding.Bonuses.TryGetValue(DictionaryInfo.BuildingBonusType.MarchesNumber, out value))
				max += (int)value;
		}
		return max;
	}

	public void ClearEnemyMarches()
	{
		// Copied before clearing so listeners still get the dropped marches.
		var removed = new List<EnemyMarchData>(EnemyMarches.Values);
		EnemyMarches.Clear();
		if (EnemyMarchesChanged != null)
			EnemyMarchesChanged(UpdateTypes.Remove, removed);
	}

	#endregion

	#region Handlers

	private void QueueChangedHandler(UpdateTypes type, MarchEventData data)
	{
		Dictionary<string, MarchData> marches = GetCity(data.CityId).March;
		var keys = new List<string>();
		foreach (MarchData march in data.List)
		{
			keys.Add(march.Key);
			MarchData exist;
			// exist stays null for an unknown key, so Add and Update alike take the insert path.
			marches.TryGetValue(march.Key, out exist);
			switch (type)
			{
				case UpdateTypes.Add:
				case UpdateTypes.Update:
					if (exist != null)
					{
						exist.Update(march);
					}
					else
					{
						marches[march.Key] = march;
						AddTimer(march);
					}
					break;
				case UpdateTypes.Remove:
					if (exist != null)
					{
						// The stored instance goes to RemoveTimer, as it is the one AddTimer was
						// given.
						RemoveTimer(exist);
						marches.Remove(march.Key);
					}
					break;
			}
		}

		if (type == UpdateTypes.Remove)
			_peaceTreatyConfirmed = false;

		if (QueueChanged != null)
			QueueChanged(type, data.CityId, keys);
	}

	private void ReinforceChangedHandler(UpdateTypes type, ReinforceEventData data)
	{
		List<string> keys = Apply(type, GetCity(data.CityId).ReinforceMarch, data);
		if (ReinforceChanged != null)
			ReinforceChanged(type, data.CityId, keys);
	}

	private void DefenceChangedHandler(UpdateTypes type, ReinforceEventData data)
	{
		List<string> keys = Apply(type, GetCity(data.CityId).DefenceMarch, data);
		if (DefenceChanged != null)
			DefenceChanged(type, data.CityId, keys);
	}

	/// <summary>
	/// Shared by the reinforcement and defence handlers: Remove drops each key, other kinds update
	/// the held entry or insert the new one, and every key is returned either way.
	/// </summary>
	private static List<string> Apply(UpdateTypes type, Dictionary<string, ReinforceData> list, ReinforceEventData data)
	{
		var keys = new List<string>();
		foreach (ReinforceData reinforce in data.List)
		{
			keys.Add(reinforce.Key);
			if (type == UpdateTypes.Remove)
				list.Remove(reinforce.Key);
			else if (list.ContainsKey(reinforce.Key))
				list[reinforce.Key].Update(reinforce);
			else
				list[reinforce.Key] = reinforce;
		}
		return keys;
	}

	private void ForeignMarchChangedHandler(UpdateTypes type, ForeignMarchEventData data)
	{
		var keys = new List<string>();
		foreach (ForeignMarchData march in data.List)
		{
			keys.Add(march.Key);
			// Foreign marches are always filed under the current city.
			Dictionary<string, ForeignMarchData> list = User.CurrentCity.ForeignMarch;
			if (type == UpdateTypes.Remove)
				list.Remove(march.Key);
			else if (list.ContainsKey(march.Key))
				list[march.Key].Update(march);
			else
				list[march.Key] = march;
		}

		if (ForeignMarchChanged != null)
			ForeignMarchChanged(type, keys);
	}

	private void EnemyMarchAddHandler(List<EnemyMarchData> data)
	{
		foreach (EnemyMarchData march in data)
			EnemyMarches[march.Id] = march;
		if (EnemyMarchesChanged != null)
			EnemyMarchesChanged(UpdateTypes.Add, data);
	}

	private void EnemyMarchUpdateHandler(EnemyMarchData data)
	{
		EnemyMarchData exist;
		// An update for an unknown id is stored as new; either way, listeners get a one-item list
		// of the incoming data.
		if (EnemyMarches.TryGetValue(data.Id, out exist))
			exist.Update(data);
		else
			EnemyMarches[data.Id] = data;
		if (EnemyMarchesChanged != null)
			EnemyMarchesChanged(UpdateTypes.Update, new List<EnemyMarchData> { data });
	}

	private void EnemyMarchDeleteHandler(EnemyMarchData data)
	{
		EnemyMarches.Remove(data.Id);
		if (EnemyMarchesChanged != null)
			EnemyMarchesChanged(UpdateTypes.Remove, new List<EnemyMarchData> { data });
	}

	#endregion
}
