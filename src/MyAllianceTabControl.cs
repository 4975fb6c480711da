/*
 * Tab for a player's own alliance: a scroll with an info block, description, menu title and a row
 * of menu blocks keyed by id, each opening a panel or action when selected. CreateScroll builds
 * the scroll and rebuilds it in place when the player's own membership changes. Counters on blocks
 * 4 and 6 are set on creation and again on the manager events. Those events are subscribed in
 * CreateControls after the blocks exist and removed in Clean.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class MyAllianceTabControl : DynamicControl
{
	protected Scroll _scroll;
	/// <summary>
	/// Menu blocks by id; rebuilt with the scroll, so it holds only the ids shown for the current
	/// role.
	/// </summary>
	private Dictionary<int, AllianceMenuBlockControl> _blocks;

	public MyAllianceTabControl() : base("EmptyControlWithBackground")
	{
		
	}
	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		TopBorder();
		AddSpacing();
		CreateScroll();
		AddSpacing();
		Parent.Update();

		CoreBase.Game.AllianceManager.AllianceHelpRequestsChanged += HelpRequestsChangedHandler;
		CoreBase.Game.AssaultManager.AssaultCountUpdate += AssaultCountUpdateHandler;
		CoreBase.Game.AllianceManager.AllianceMemberChanged += AllianceMemberChangedHandler;

		// Counters are set right away rather than waiting for the first event; this needs _blocks,
		// which CreateScroll has already filled.
		HelpRequestsChangedHandler();
		AssaultCountUpdateHandler();
	}

	protected virtual void TopBorder()
	{
	}

	protected virtual void AddSpacing()
	{
		AddChild(new VBorderSpacingControl(14));
	}

	protected virtual void AddScrollTopSpacing()
	{
		_scroll.AddChild(new SpacingControl(0, 16));
	}

	protected virtual void AddScrollSpacing()
	{
		_scroll.AddChild(new SpacingControl(0, 10));
	}

	protected virtual void AddScrollBlockSpacing()
	{
		_scroll.AddChild(new SpacingControl(0, 10));
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.AllianceManager.AllianceHelpRequestsChanged -= HelpRequestsChangedHandler;
		CoreBase.Game.AssaultManager.AssaultCountUpdate -= AssaultCountUpdateHandler;
		CoreBase.Game.AllianceManager.AllianceMemberChanged -= AllianceMemberChangedHandler;
	}

	private void CreateScroll()
	{
		// The first build adds a new scroll; a rebuild clears the existing scroll's children and
		// refills them, keeping the scroll in place.
		if (!_childs.Contains(_scroll))
		{
			_scroll = AddChild(new Scroll()) as Scroll;
		}
		else
		{
			_scroll.CleanChilds();
		}
		AddScrollTopSpacing();
		_scroll.AddChild<MyAllianceInfoBlockControl>();
		AddScrollSpacing();
		_scroll.AddChild<AllianceDescriptionBlock>();
		_scroll.AddChild<AllianceMenuTitleControl>();
		AddScrollBlockSpacing();
		// Ids set both the order on screen and the code passed to BlockSelectedHandler. For
		// example, a plain member gets 0, 1, 2, 4, 5, 6, 8, while a Deputy or Leader also gets 7
		// between 2 and 4.
		List<int> blockIds = new List<int>(){0, 1, 2, 7, 4, 5, 6, 8};
		_blocks = new Dictionary<int, AllianceMenuBlockControl>();
		for (int i=0; i<blockIds.Count; i++)
		{             
			if(blockIds[i] == 7 && CoreBase.Game.User.AllianceRole != Braredex.Vikings.Server.API.AllianceMemberRoleType.Deputy 
			   && CoreBase.Game.User.AllianceRole != Braredex.Vikings.Server.API.AllianceMemberRoleType.Leader)
				continue;
			AllianceMenuBlockControl block = _scroll.AddChild(new AllianceMenuBlockControl(blockIds[i], 0)) as AllianceMenuBlockControl;
			// Dictionary.Add throws on a duplicate key, so each id may appear only once in the
			// list.
			_blocks.Add(blockIds[i], block);
			block.Selected += BlockSelectedHandler;
		}
		Parent.Update();
	}

	private void AllianceMemberChangedHandler(AllianceMemberEventData data)
	{
		// Only a change whose first entry is the current user rebuilds the menu, e.g. a role
		// change that adds or removes block 7.
		if (data.List[0].User.Id == CoreBase.Game.User.Id)
		{
			CreateScroll();
			HelpRequestsChangedHandler();
			AssaultCountUpdateHandler();
		}
	}

	private void BlockSelectedHandler(int type)
	{
		switch (type)
		{
		case 0:
			PanelData data = new PanelData();
			data.Set("alliance", CoreBase.Game.User.Alliance);
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceWallPanel>(), data);
			break;
		case 1:
			data = new PanelData();
			data.Set("allianceId", CoreBase.Game.User.Alliance.Id);
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceStatisticsPanel>(), data);
			break;
		case 2:
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceBattleMailPanel>());
			break;
		case 3:
			PanelManager.Instance.OpenPanel(typeof(AllianceGiftsPanel));
			break;
		case 4:
			data = new PanelData();
			data.Set("allianceId", CoreBase.Game.User.Alliance.Id);
			PanelManager.Instance.OpenPanel(typeof(AllianceHelpPanel), data);
			break;
		case 5:
			data = new PanelData();
			data.Set("allianceId", CoreBase.Game.User.Alliance.Id);
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceMarketMainMenuPanel>(), data);
			break;
		case 6:
			// Assault info needs a military block built in the current city; otherwise an alert is
			// shown whose close action plays a sound and goes back.
			BuildingData warBlock = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.MilitaryBlock, CoreBase.Game.User.CurrentCityId);
			if (warBlock == null || warBlock.CurrentLevelBuilding == null)
				PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ForCreateOnslaughtOrJoinNeedWarBloc, 
				() => {
					SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
					PanelManager.Back();
				}, Language.Common.Close);
			else
				PanelManager.OpenAssaultInfo();
			break;
		case 7:
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceMessageToAllPanel>());
			break;
		case 8:
			// With a CityPhantom present, leaving first shows a warning; otherwise the leave
			// request goes straight to the alliance manager.
			if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
				PanelManager.OpenAllianceLeaveWarning();
			else
				CoreBase.Game.AllianceManager.LeaveAlliance(true);
			break;
		default :
			break;
		}
	}

	private void HelpRequestsChangedHandler()
	{
		_blocks[4].UpdateCount(CoreBase.Game.User.AllianceHelpRequests.Count);
	}

	private void AssaultCountUpdateHandler()
	{
		// Also skips when no assault count has been received yet.
		if (_blocks.ContainsKey(6) && CoreBase.Game.User.AssaultCount != null)
			_blocks[6].UpdateCount(CoreBase.Game.User.AssaultCount.JoinCount);
	}
}
