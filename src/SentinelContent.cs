/*
 * Shows world locations matching the current type and level filter in a scroll, nearest to the
 * user's city first. Every filter change, march event, item update or relevant competition
 * deletion calls SendMessage, which requests locations from the server. WorldLocationsUpdateEvent
 * then either rebuilds the tiles or updates them in place. Tile contents are created only while
 * visible and removed when they scroll out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

public abstract class SentinelContent : DynamicControl
{

	private Scroll _scroll;
	private SentinelSearchFilterBlock _info;
	private bool _preserveTilesOnUpdate;
	private SentinelSearchFilterController _filter;
	/// <summary>
	/// Called in CreateControls before the filter block is added, so a subclass can put controls
	/// above it.
	/// </summary>
	protected abstract void BeforeScrollSpacing();

	public SentinelContent() :
		base("EmptyControlWithBackground")
	{
		IsFlexibleWidth = IsFlexibleHeight = true;
	}

	public override void Clean()
	{
		if (_scroll != null)
		{
			_scroll.ItemVisibleChanged -= ItemVisibleChangedHandler;
		}
		if (_filter != null)
		{
			_filter.Clean();
			_filter.OnFilterChanged -= FilterOnOnFilterChanged;
		}
		CoreBase.Server.Kingdom.WorldLocationsUpdateEvent -= WorldLocationUpdateHandler;
		CoreBase.Server.March.MarchQueueChanged -= MarchOnMarchQueueChanged;
		CoreBase.Server.March.MarchReturn -= MarchOnMarchReturn;
		CoreBase.Game.CompetitionsManager.Deleted -= CompetitionDeleted;
		base.Clean();
	}

	protected override void CreateControls()
	{

		base.CreateControls();
		Data.Set("sentinel", this);
		_scroll = new Scroll();
		_info = new SentinelSearchFilterBlock();
		// Together with ItemVisibleChangedHandler, this keeps heavy item content alive only for
		// tiles currently in view.
		_scroll.DisableInvisibleItems = true;

		BeforeScrollSpacing();

		AddChild(_info);
		AddChild(new VBorderSpacingControl(3));
		AddChild(_scroll);
		AddChild(new VBorderSpacingControl(11));

		_filter = new SentinelSearchFilterController(_info);
		// A location type passed in Data preselects the matching filter; None keeps the selection
		// the controller restored.
		var locationType = Data.Get<Braredex.Vikings.Server.API.Dictionary.LocationType>("locationType");
		if (locationType != Braredex.Vikings.Server.API.Dictionary.LocationType.None)
			_filter.SelectFilterByLocationType(locationType);
		_scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
		_filter.OnFilterChanged += FilterOnOnFilterChanged;
		CoreBase.Server.Kingdom.WorldLocationsUpdateEvent += WorldLocationUpdateHandler;
		CoreBase.Server.March.MarchQueueChanged += MarchOnMarchQueueChanged;
		CoreBase.Server.March.MarchReturn += MarchOnMarchReturn;
		CoreBase.Game.CompetitionsManager.Deleted += CompetitionDeleted;
		SendMessage();
	}

	private void CompetitionDeleted(int v)
	{
		// Only the monsters filter needs a refresh, because CreateTiles hides monsters that are
		// not enabled in a competition.
		if (_filter.ActiveLocations.Locations[0] == Braredex.Vikings.Server.API.Dictionary.LocationType.Monsters)
		{
			OnUpdateItemData();
		}
	}

	private void MarchOnMarchQueueChanged(UpdateTypes type, MarchEventData data)
	{
		OnUpdateItemData();
	}

	private void MarchOnMarchReturn()
	{
		OnUpdateItemData();
	}

	private void FilterOnOnFilterChanged()
	{
		SendMessage();
	}

	private void CreateTiles(List<LocationData> locations)
	{
		var cityPoint = CoreBase.Game.User.CurrentCity.Point;
		// Sorts the list in place by squared distance, which orders the same as true distance; for
		// example, 3 and 4 become 9 and 16.
		locations.Sort(
			delegate(LocationData it1, LocationData it2)
			{
				return it1.Point.SqrDistanceTo(cityPoint).CompareTo(it2.Point.SqrDistanceTo(cityPoint));
			}
			);
		for (int i = 0; i < locations.Count; i++)
		{
			if (locations[i].Type != Braredex.Vikings.Server.API.Dictionary.LocationType.Monsters
				|| DataHelper.IsMonsterIsEnabledInCompetition(locations[i]))
				_scroll.AddChild(new SentinelItemContent(locations[i]));
		}
		_scroll.Update();
	}

	private void RemoveTiles()
	{
		for (int i = 0; i < _scroll.ChildCount; i++)
		{
			SentinelItemContent content = _scroll.GetChild(i) as SentinelItemContent;
			if (content == null)
				continue;
			if (content.SentinelItem != null)
			{
				content.SentinelItem.OnUpdateItemData -= OnUpdateItemData;
			}
		}
		_scroll.CleanChilds();
		_scroll.Update();
	}

	private void WorldLocationUpdateHandler(WorldSectorData v)
	{
		// Preserving is allowed only when the reply has as many locations as the scroll has
		// children, because UpdateTiles pairs them by index. Otherwise the tiles are rebuilt and
		// scrolled to the top.
		if (_preserveTilesOnUpdate && v.Locations.Count != _scroll.ChildCount)
			_preserveTilesOnUpdate = false;

		if (_preserveTilesOnUpdate)
		{
			UpdateTiles(v.Locations);
		}
		else
		{
			RemoveTiles();
			CreateTiles(v.Locations);
			_scroll.ResetPosition(Vector2.zero);
		}

		_preserveTilesOnUpdate = false;
		// Shows the total returned, including monsters that CreateTiles left out.
		_info.ResultText = v.Locations.Count.ToString();
	}

	private void OnUpdateItemData()
	{
		// The flag is consumed by the next WorldLocationUpdateHandler call and reset there, so
		// only this reply tries an in-place update.
		_preserveTilesOnUpdate = true;
		SendMessage();
	}

	public void SendMessage()
	{
		CoreBase.Server.Kingdom.RequestWorldLocationsByTypes(CoreBase.Game.User.CurrentCity.Id,
				_filter.ActiveLevels.MinLevel, _filter.ActiveLevels.MaxLevel, _filter.ActiveLocations.Locations);
	}

	private void UpdateTiles(List<LocationData> locations)
	{
		// Uses the same distance sort as CreateTiles so that location i lines up with scroll child
		// i.
		var cityPoint = CoreBase.Game.User.CurrentCity.Point;
		locations.Sort(
			delegate(LocationData it1, LocationData it2)
			{
				return it1.Point.SqrDistanceTo(cityPoint).CompareTo(it2.Point.SqrDistanceTo(cityPoint));
			}
			);
		for (int i = 0; i < _scroll.ChildCount; i++)
		{
			SentinelItemContent control = _scroll.GetChild(i) as SentinelItemContent;
			if (control == null)
				continue;
			control.UpdateLocationData(locations[i]);

			if(control.SentinelItem != null)
				control.SentinelItem.UpdateData(locations[i]);
		}
	}

	void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
	{
		var content = control as SentinelItemContent;
		if (content == null)
			return;
		// Content is created when a tile becomes visible and removed when it is hidden, with the
		// update subscription paired to each.
		if (content.SentinelItem == null && isVisible)
		{
			content.Create();
			content.SentinelItem.OnUpdateItemData += OnUpdateItemData;
		}
		else if (content.SentinelItem != null && !isVisible)
		{
			content.SentinelItem.OnUpdateItemData -= OnUpdateItemData;
			content.Remove();
		}
	}
}
