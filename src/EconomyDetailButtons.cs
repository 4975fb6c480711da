/*
 * Economy tab block that opens detail views through the owning
 * CastleStatisticsContent.OpenDatails. Five resource tiles each open a ResourceDetailStatistics
 * set to their resource. Two handlers open the total economy view and the convoy view.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class EconomyDetailButtons : DynamicControl
{
	private static readonly ResourceType[] ResourceTypes = new[] { ResourceType.Food, ResourceType.Wood, ResourceType.Metal, ResourceType.Stone, ResourceType.Silver };

	private readonly CastleStatisticsContent _content;
	private Transform _contentTransform;

	#region Constructor
	public EconomyDetailButtons(CastleStatisticsContent content)
		: base("BuildingsPanel/Castle/StatisticItems/Economy/EconomyDetailButtons")
	{
		_content = content;
		foreach (ResourceType resource in ResourceTypes)
		{
			// Each tile reports its own resource type on click, so one handler serves all five.
			var tileBlock = new ResourceStatisticsTileBlock(resource);
			tileBlock.Clicked += ResourceStatisticsTileClickedHandler;
			AddChild(tileBlock);
		}
	}
	#endregion Constructor

	#region Override
	public override Transform ContentTransform
	{
		// Returns null while no instance exists. Otherwise it finds the "content" child once and
		// caches it.
		get { return Instance == null ? null : _contentTransform ?? (_contentTransform = Instance.transform.Find("content")); }
	}
	#endregion Override

	#region Methods
	public void TotalInformationClicked()
	{
		_content.OpenDatails(IoCSetup.Resolve<TotalEconomyDetailStatistics>());
	}

	public void CaravanInforamtionClicked()
	{
		_content.OpenDatails(IoCSetup.Resolve<CaravanDetailStatistics>());
	}

	private void ResourceStatisticsTileClickedHandler(ResourceType resourceType)
	{
		ResourceDetailStatistics detail = IoCSetup.Resolve<ResourceDetailStatistics>();
		// The resource type is set before OpenDatails, which fills the view right away.
		detail.ResourceType = resourceType;
		_content.OpenDatails(detail);
	}
	#endregion Methods
}
