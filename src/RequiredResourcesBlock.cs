/*
 * Shows the resources needed for an improvement as five amounts: food, wood, ore, stone and
 * silver. The amounts come from the block's Data in one of two ways. Either a single "obtains"
 * entry is scaled by a count and an optional cost bonus, or the per-unit resources in an
 * "obtainsList" dictionary are summed. The result goes to a price-holder child that renders it.
 * The holder is created in CreateControls, and the amounts are recomputed on each city update once
 * the holder exists.
 */
using System.Collections.Generic;
using Data;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;

public class RequiredResourcesBlock : ImproveBlock
{
	/// <summary>
	/// Child that renders the five amounts. It stays null until CreateControls runs, and
	/// CityUpdated uses that as its readiness check.
	/// </summary>
	private BuildingImproveBlockPriceHolder _priceHolder;

	public RequiredResourcesBlock()
		: base("Blocks/RequiredResources")
	{
	}

	public override UnityEngine.Transform ContentTransform
	{
		get
		{
			return Instance.transform.Find("Table");
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		_priceHolder = new BuildingImproveBlockPriceHolder();
		AddChild(_priceHolder);
		// Fills the holder as soon as it is attached, so the table is not empty until the first
		// city update.
		UpdateData();
	}

	protected override void CityUpdated(int cityId)
	{
		// City updates can arrive before CreateControls. Without this check, UpdateData would call
		// SetPrices on a null holder.
		if (_priceHolder == null)
		{
			return;
		}
		UpdateData();
	}

	private void UpdateData()
	{
		if (Data == null)
		{
			return;
		}
		ImproveText = Language.ItemsOfResourseReplenishment_Dialog.NecessaryResources;
		long food = 0;
		long wood = 0;
		long ore = 0;
		long stone = 0;
		long silver = 0;
		if (Data.Contain("obtains"))
		{
			Obtains obtains = Data.Get<Obtains>("obtains");
			int count = Data.Get<int>("count");
			// A missing "costBonus" means no scaling (factor 1). Example: count 3, bonus 0.5 and
			// an upgrade price of 1000 give 1500. The long cast drops any fraction.
			float costBonus = Data.Contain("costBonus") ? Data.Get<float>("costBonus") : 1;
			food = (long)(costBonus * count * DataHelper.GetUpgradePrice(obtains, ResourceType.Food));
			wood = (long)(costBonus * count * DataHelper.GetUpgradePrice(obtains, ResourceType.Wood));
			ore = (long)(costBonus * count * DataHelper.GetUpgradePrice(obtains, ResourceType.Metal));
			stone = (long)(costBonus * count * DataHelper.GetUpgradePrice(obtains, ResourceType.Stone));
			silver = (long)(costBonus * count * DataHelper.GetUpgradePrice(obtains, ResourceType.Silver));
		}
		else if (Data.Contain("obtainsList"))
		{
			Dictionary<UnitId, RecoveryUnitObtainsData> obtainsList = Data.Get<Dictionary<UnitId, RecoveryUnitObtainsData>>("obtainsList");
			// Per-unit amounts are added up, and a resource missing from a unit's dictionary adds
			// 0. If neither key is present, all five amounts stay 0 and the holder is still
			// updated with zeros.
			foreach (KeyValuePair<UnitId, RecoveryUnitObtainsData> kvp in obtainsList)
			{
				food += kvp.Value.Resources.ContainsKey(ResourceType.Food) ? kvp.Value.Resources[ResourceType.Food] : 0;
				wood += kvp.Value.Resources.ContainsKey(ResourceType.Wood) ? kvp.Value.Resources[ResourceType.Wood] : 0;
				ore += kvp.Value.Resources.ContainsKey(ResourceType.Metal) ? kvp.Value.Resources[ResourceType.Metal] : 0;
				stone += kvp.Value.Resources.ContainsKey(ResourceType.Stone) ? kvp.Value.Resources[ResourceType.Stone] : 0;
				silver += kvp.Value.Resources.ContainsKey(ResourceType.Silver) ? kvp.Value.Resources[ResourceType.Silver] : 0;
			}
		}
		_priceHolder.SetPrices(food, wood, ore, stone, silver, "Blocks/RequiredResourcesInfoValue");
	}
}
