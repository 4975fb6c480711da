/*
 * Builds the convoy detail statistics screen from the player's statistic values. FillStatistics
 * runs the base fill and then adds four groups: total convoys sent and received with their ratio,
 * resources given per type, resources received per type, and the Market bonuses. After that it
 * adds a bottom spacer, runs CheckVisibility and refreshes the scroll. In each resource group, the
 * heading is created with zero and overwritten once the per-resource rows have been summed.
 */
using UnityEngine;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class CaravanDetailStatistics : StatisticDetails
{
	public CaravanDetailStatistics() {}

	/// <summary>
	/// Order matters here: every group is created after the base fill, and CheckVisibility and the
	/// scroll update run only once all rows, including the spacer, exist.
	/// </summary>
	public override void FillStatistics()
	{
		base.FillStatistics();
		CreateCommonStatistics();
		CreateProvidedHelpStatistics();
		CreateRequestHelpStatistics();
		CreateCaravansStatistics();
		_scroll.AddChild(new VBorderSpacingControl(3));
		CheckVisibility();
		_scroll.Update();
	}

	public override string GetCaption()
	{
		return Language.NewStrongholdStatistics.Convoys;
	}

	private void CreateCommonStatistics()
	{
		var group = CreateGroup();
		var sent = GetStatisticValue(StatisticType.ReinforcementAndTransportSend);
		var recived = GetStatisticValue(StatisticType.ReinforcementAndTransportReceived);
		// The heading shows the sum of both directions, so sent 3 and received 5 displays 8.
		CreateHead(group, Language.NewStrongholdStatistics.TotalNumberConvoys, sent + recived, ValueInfo.SimplePositive);
		CreateValue(group, Language.Stronghold_Statistics_HelpByResources_Screen.SentToOtherPlayers, sent, ValueInfo.SimplePositive);
		CreateValue(group, Language.Stronghold_Statistics_HelpByResources_Screen.ReceivedFromOtherPlayers, recived, ValueInfo.SimplePositive);
		// Mathf.Approximately treats values within float epsilon of zero as zero. The ratio row
		// appears only when both counts are non-zero, which also keeps sent out of the divisor
		// when it is zero.
		if (!Mathf.Approximately((float)sent, 0f) && !Mathf.Approximately((float)recived, 0f))
		{
			CreateValue(group, Language.Stronghold_Statistics_HelpByResources_Screen.RatioOfRequestedProvidedHelp, recived / sent,
						ValueInfo.DecimalPositive);
		}
	}

	private void CreateProvidedHelpStatistics()
	{
		var group = CreateGroup();
		// The heading starts at 0 because the total is only known after every resource row below
		// has been added.
		var head = CreateHead(group, Language.Stronghold_Statistics_HelpByResources_Screen.ProvidedHelpToClan, 0d);
		// Each call adds one row and returns the running sum: food 100 then wood 50 gives 150,
		// which feeds the next call.
		double total = CreateValue(StatisticType.ReinforcementAndTransportResourceFood, group, Language.Stronghold_Statistics_HelpByResources_Screen.Food);
		total = CreateValue(StatisticType.ReinforcementAndTransportResourceWood, group, Language.Stronghold_Statistics_HelpByResources_Screen.Wood, total);
		total = CreateValue(StatisticType.ReinforcementAndTransportResourceGold, group, Language.Stronghold_Statistics_HelpByResources_Screen.Metal, total);
		total = CreateValue(StatisticType.ReinforcementAndTransportResourceStone, group, Language.Stronghold_Statistics_HelpByResources_Screen.Stone, total);
		total = CreateValue(StatisticType.ReinforcementAndTransportResourceSilver, group, Language.Stronghold_Statistics_HelpByResources_Screen.Silver, total);
		// The heading text is replaced with the formatted sum of all five resource rows.
		head.Value = FormatValue(total, ValueInfo.SimplePositive);
	}

	private void CreateRequestHelpStatistics()
	{
		var group = CreateGroup();
		// Mirrors the provided-help group but reads the received-resource statistics.
		DetailTownStatisticHead head = CreateHead(group, Language.Stronghold_Statistics_HelpByResources_Screen.RequestedHelpOfClan,
												  0d);
		double total = CreateValue(StatisticType.ReinforcementAndTransportReceivedResourceFood, group, Language.Stronghold_Statistics_HelpByResources_Screen.Food);
		total = CreateValue(StatisticType.ReinforcementAndTransportReceivedResourceWood, group, Language.Stronghold_Statistics_HelpByResources_Screen.Wood, total);
		total = CreateValue(StatisticType.ReinforcementAndTransportReceivedResourceGold, group, Language.Stronghold_Statistics_HelpByResources_Screen.Metal, total);
		total = CreateValue(StatisticType.ReinforcementAndTransportReceivedResourceStone, group, Language.Stronghold_Statistics_HelpByResources_Screen.Stone, total);
		total = CreateValue(StatisticType.ReinforcementAndTransportReceivedResourceSilver, group, Language.Stronghold_Statistics_HelpByResources_Screen.Silver, total);
		head.Value = FormatValue(total, ValueInfo.SimplePositive);
	}

	private void CreateCaravansStatistics()
	{
		DetailTownStatisticsGroup group = CreateGroup();
		// The caption is buildParams formatted with the localized Market name. That name is looked
		// up by the id of the capital's Market building info.
		CreateHead(group, string.Format(Language.NewStrongholdStatistics.buildParams, Language.Buildings.Name[DataHelper.GetBuildingInfo(DictionaryInfo.BuildingType.Market, CityType.Capital).Id]), 0.0);

		BuildingValue(DictionaryInfo.BuildingType.Market, DictionaryInfo.BuildingBonusType.MaxSizeOfResourcesHelp, group, ValueInfo.SimplePositive,
			LanguageHelper.GetDescriptionByBuildingBonusType(DictionaryInfo.BuildingBonusType.MaxSizeOfResourcesHelp));
		BuildingValue(DictionaryInfo.BuildingType.Market, DictionaryInfo.BuildingBonusType.DecreaseOfMarketFee, group, ValueInfo.PersentPositive,
					  LanguageHelper.GetDescriptionByBuildingBonusType(DictionaryInfo.BuildingBonusType.DecreaseOfMarketFee));
		BuildingValue(DictionaryInfo.BuildingType.Market, DictionaryInfo.BuildingBonusType.MarchSpeedup, group, ValueInfo.PersentPositiveWithSign,
			LanguageHelper.GetDescriptionByBuildingBonusType(DictionaryInfo.BuildingBonusType.MarchSpeedup));
	}

	/// <summary>
	/// Reads one statistic, adds it as a plain positive row to the group, and returns headValue
	/// plus that value. The default of 0 starts a chain of calls.
	/// </summary>
	private double CreateValue(StatisticType statisticType, DetailTownStatisticsGroup group, string caption, double headValue = 0d)
	{
		double value = GetStatisticValue(statisticType);
		headValue += value;
		CreateValue(group, caption, value, ValueInfo.SimplePositive);
		return headValue;
	}
}
