using System.Collections.Generic;
using Data;

/// <summary>
/// Keeps each city's buildings (bld.*), construction queue (blq.*) and demolitions (drq.*), and the building
/// mode in which the player picks a free placement for a new building.
/// </summary>
public class BuildingManager : BaseManager
{
	public event Parameter3Handler<UpdateTypes, int, List<string>> Changed;
	public event Parameter3Handler<UpdateTypes, int, List<string>> QueueChanged;
	public event Parameter3Handler<UpdateTypes, int, List<string>> DestroyChanged;
	public event ParameterHandler<bool> BuildingModeChanged;

	public BuildingManager()
	{
		CoreBase.Server.Building.Changed += (type, data) => Raise(Changed, type, data, Apply(type, GetCity(data.CityId).Buildings, data, b => b.Key, false));
		CoreBase.Server.Building.QueueChanged += (type, data) => Raise(QueueChanged, type, data, Apply(type, GetCity(data.CityId).BuildingsQueue, data, b => b.QueueKey, true));
		CoreBase.Server.Building.DestroyChanged += (type, data) => Raise(DestroyChanged, type, data, Apply(type, GetCity(data.CityId).DestroyQueue, data, b => b.DestroyKey, true));
	}

	public bool IsBuildingMode { get; private set; }
	public bool ShowCellsAnimationMode { get; private set; }
	public DictionaryInfo.Building Building { get; private set; }

	/// <summary>
	/// Enters building mode for a building of the dictionary: the city shows the placements where it can stand.
	/// </summary>
	public bool StartBuildingMode(int buildingId, bool closePanels = true)
	{
		DictionaryInfo.Building building;
		if (Dictionary == null || !Dictionary.Buildings.TryGetValue(buildingId, out building))
			return false;
		if (!CheckBuildingTask(User.CurrentCityId))
			return false;

		if (closePanels)
			PanelManager.CloseAll();

		Building = building;
		IsBuildingMode = true;
		ShowCellsAnimationMode = true;
		if (BuildingModeChanged != null)
			BuildingModeChanged(true);
		return true;
	}

	public void StopBuildingMode()
	{
		if (!IsBuildingMode)
			return;

		Building = null;
		IsBuildingMode = false;
		ShowCellsAnimationMode = false;
		if (BuildingModeChanged != null)
			BuildingModeChanged(false);
	}

	/// <summary>
	/// Whether a builder is free in the city (a second one while the second builder's boost runs); if not, the
	/// "building in process" dialog opens.
	/// </summary>
	public bool CheckBuildingTask(int cityId)
	{
		CityData city = GetCity(cityId);
		int builders = User.Boosts.ContainsKey(Braredex.Vikings.Server.API.Dictionary.BoostType.SecondBuilderBoost) ? 2 : 1;
		if (city.BuildingsQueue.Count + city.DestroyQueue.Count < System.Math.Max(builders, city.Builders))
			return true;

		PanelManager.OpenBuildingIsInProcessDialog();
		return false;
	}

	private static List<string> Apply(UpdateTypes type, Dictionary<string, BuildingData> list, BuildingEventData data,
		System.Func<BuildingData, string> getKey, bool timers)
	{
		var keys = new List<string>();
		foreach (BuildingData building in data.List)
		{
			string key = getKey(building);
			keys.Add(key);
			BuildingData exist;
			list.TryGetValue(key, out exist);
			if (type == UpdateTypes.Remove)
			{
				if (exist != null && timers)
					RemoveTimer(exist);
				list.Remove(key);
			}
			else if (exist != null)
			{
				exist.Update(building);
			}
			else
			{
				list[key] = building;
				if (timers)
					AddTimer(building);
			}
		}
		return keys;
	}

	private static void Raise(Parameter3Handler<UpdateTypes, int, List<string>> handler, UpdateTypes type, BuildingEventData data, List<string> keys)
	{
		if (handler != null)
			handler(type, data.CityId, keys);
	}
}
