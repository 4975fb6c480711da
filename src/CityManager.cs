using System.Collections;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Data;
using DictionaryInfo;
using UnityEngine;

/// <summary>
/// Keeps each city's name, position, population, skin, phantom (cty.*, pop.upd) and resources (rss.upd), lets the
/// resources grow between the server's updates, and answers the clicks on the city's buildings and placements.
/// </summary>
public class CityManager : BaseManager
{
	public event EmptyHandler ResourcesChanged;
	public event ParameterHandler<int> CityChanged;
	public event EmptyHandler CityPhantomChanged;

	public CityManager()
	{
		Server.CityPlugin city = CoreBase.Server.City;
		city.CityResourceChanged += ResourceChangedHandler;
		city.CityNameChanged += (cityId, name) => ChangeCity(cityId, c => c.Name = name);
		city.CityPositionChanged += (cityId, point) => ChangeCity(cityId, c => c.Point = point);
		city.CitySkinChanged += (cityId, skinId) => ChangeCity(cityId, c => c.SkinId = skinId);
		city.PopulationChanged += (cityId, data) => ChangeCity(cityId, c =>
		{
			c.Population = data.Population;
			c.Idle = data.Idle;
			c.Workers = data.Workers;
		});
		city.CityPhantomChanged += PhantomChangedHandler;
	}

	/// <summary>
	/// Starts the once-a-second growth of the cities' resources by their gain.
	/// </summary>
	public void Init()
	{
		Game.StartCoroutine(ResourcesCoroutine());
	}

	private IEnumerator ResourcesCoroutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(1);
			if (User != null && Game.IsStarted)
				UpdateResourceTime(1);
		}
	}

	/// <summary>
	/// Adds the gain of the given seconds to every resource, kept between 0 and the capacity.
	/// </summary>
	public void UpdateResourceTime(float seconds)
	{
		if (User == null)
			return;

		foreach (CityData city in User.Cities.Values)
		{
			foreach (CityResourceData resource in city.Resources.Values)
			{
				if (resource.Gain > 0 && resource.Value >= resource.Capacity)
					continue;
				double value = System.Math.Max(resource.Value + resource.Gain * seconds, 0);
				resource.Value = resource.Gain > 0 ? System.Math.Min(value, resource.Capacity) : value;
			}
		}

		if (ResourcesChanged != null)
			ResourcesChanged();
	}

	public bool CheckCityMove(int cityId)
	{
		return DataHelper.CountMarchBlockedCityRelocation(cityId) <= 0
		       && DataHelper.CountAssaultMarchBlockedCityRelocation(cityId) <= 0
		       && DataHelper.CountGarissons(cityId) <= 0
		       && GetCity(cityId).DefenceMarch.Count <= 0;
	}

	/// <summary>
	/// The dictionary's buildings that may stand on a placement: same city and placement type, singletons not yet built.
	/// </summary>
	public List<Building> GetAvailableBuildings(int cityId, int placementId)
	{
		BuildingPlacement placement;
		if (!Dictionary.BuildingsPlacement.TryGetValue(placementId, out placement))
			return null;

		CityData city = GetCity(cityId);
		var result = new List<Building>();
		foreach (Building building in Dictionary.Buildings.Values)
		{
			if (building.PlacementType != placement.PlacementType || building.CityType != placement.CityType)
				continue;
			if (building.Singleton && IsBuilt(city, building.Id))
				continue;
			result.Add(building);
		}
		result.Sort((b1, b2) => b1.SortId.CompareTo(b2.SortId));
		return result;
	}

	private static bool IsBuilt(CityData city, int buildingId)
	{
		foreach (BuildingData data in city.Buildings.Values)
		{
			if (data.Id == buildingId)
				return true;
		}
		foreach (BuildingData data in city.BuildingsQueue.Values)
		{
			if (data.Id == buildingId)
				return true;
		}
		return false;
	}

	public void BuildingClicked(BuildingView view)
	{
		if (Game.BuildingManager.IsBuildingMode || view.Building == null)
			return;
		PanelManager.OpenBuildingPanel(view.Building);
	}

	/// <summary>
	/// In building mode the chosen building goes to the placement; otherwise the placement's store opens.
	/// </summary>
	public void PlacementClicked(CellView cell)
	{
		int cityId = cell.CityId > 0 ? cell.CityId : User.CurrentCityId;
		BuildingManager buildingManager = Game.BuildingManager;
		if (buildingManager.IsBuildingMode && buildingManager.Building != null)
		{
			Building building = buildingManager.Building;
			buildingManager.StopBuildingMode();
			PanelManager.OpenBuildingPanel(cityId, cell.PlacementId, building);
			return;
		}

		var data = new PanelData();
		data.CityId = cityId;
		data.PlacementId = cell.PlacementId;
		PanelManager.Instance.OpenPanel(typeof(BuildingsStorePanel), data);
	}

	private void ResourceChangedHandler(CityResourceEventData data)
	{
		CityData city = GetCity(data.CityId);
		foreach (CityResourceData resource in data.Resources.Values)
		{
			CityResourceData exist;
			if (city.Resources.TryGetValue(resource.Id, out exist))
				exist.Update(resource);
			else
				city.Resources[resource.Id] = resource;
		}

		if (ResourcesChanged != null)
			ResourcesChanged();
	}

	private void ChangeCity(int cityId, System.Action<CityData> change)
	{
		change(GetCity(cityId));
		if (CityChanged != null)
			CityChanged(cityId);
	}

	private void PhantomChangedHandler(CityPhantomData data)
	{
		User.CurrentCity.CityPhantom = data;
		if (CityPhantomChanged != null)
			CityPhantomChanged();
	}
}
