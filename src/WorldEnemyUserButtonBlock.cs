/*
 * Shows the three action buttons and the dignity button for a location owned by another player on
 * the world map. UpdateControls sets the button labels and visibility from several checks: whether
 * the location is a resource location, whether it belongs to an alliance member, whether it lies
 * in the player's kingdom, and CanAttackUser. Each click first checks for a place of power in the
 * same Z as the current city while that city has a phantom; if so, it shows a confirm dialog,
 * otherwise it runs the matching ClickAction at once. Some data arrives asynchronously:
 * CreateControls subscribes to location and alliance events and may request wonder state, and
 * Clean removes all four handlers.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Server;
using UnityEngine;
using EZData;

public class WorldEnemyUserButtonBlock: ThreeButtonBlock
{
	/// <summary>
	/// Position for the dignity widget; SetDignityPosition changes only x and y, so z keeps
	/// whatever value it held.
	/// </summary>
	private readonly Property<Vector3> _privateDignityPositionProperty = new Property<Vector3>();
	public Property<Vector3> DignityPositionProperty {get {return _privateDignityPositionProperty;}}
	public Vector3 DignityPosition
	{
		get
		{
			return DignityPositionProperty.GetValue();
		}
		set
		{
			DignityPositionProperty.SetValue(value);
		}
	}

	private readonly Property<bool> _privateShowOnlyDignityProperty = new Property<bool>();
	public Property<bool> ShowOnlyDignityProperty {get {return _privateShowOnlyDignityProperty;}}
	public bool ShowOnlyDignity
	{
		get
		{
			return ShowOnlyDignityProperty.GetValue();
		}
		set
		{
			ShowOnlyDignityProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Alliance members sorted by name, filled only by AllianceInfoHandler; it must be set before
	/// OpenSendResourcesPanel runs, since that method loops over it.
	/// </summary>
	private List<AllianceMemberData> _members;
	/// <summary>
	/// Latest wonder state from the server, null until WonderStateRecieveHandler runs; while null,
	/// the dignity button is disabled and both HasDignityMechanics and isTeamMate are false.
	/// </summary>
	private WonderStateData _wonderState;
	/// <summary>
	/// Cached by UpdateControls and read later by the click actions, so they reflect the last
	/// update.
	/// </summary>
	private bool _isResourceLocation;
	private bool _isAllianceMember;
	/// <summary>
	/// Dignity of the location owner, seeded in CreateControls and refreshed by
	/// LocationReceivedHandler; the dignity button is enabled only while this is None.
	/// </summary>
	private DignityId _dignityId;

	public WorldEnemyUserButtonBlock()
		: base(null)
	{
	}

	/// <summary>
	/// If the target is a place of power in the current city's Z and the city has a phantom, a
	/// warning dialog runs LeftClickAction on confirm and closes with a sound on cancel; otherwise
	/// the action runs directly.
	/// </summary>
	public override void LeftClick()
	{
		if(Data != null &&
		   Data.WorldLocation.Data.Type == LocationType.PlaceOfPower &&
		   CoreBase.Game.User.CurrentCity.CityPhantom != null &&
		   CoreBase.Game.User.CurrentCity.Point.Z == Data.WorldLocation.Data.Point.Z)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention,
			                             Language.KingdomsWar.YouCannotCapturePlaceOfPowerInEnemyKingdom_Text,
										 LeftClickAction,
			                             Language.Common.GoOn,
			                             (Action)(() =>
			{
				PanelManager.Back();
				SoundManager.Instance.PlaySoundByName("window_close");
			}),
			Language.Common.Cancel,
			true);
		}
		else
		{
			LeftClickAction();
		}
	}

	/// <summary>
	/// Same guard as LeftClick, with RightClickAction as the confirm callback.
	/// </summary>
	public override void RightClick()
	{
		if(Data != null &&
		   Data.WorldLocation.Data.Type == LocationType.PlaceOfPower &&
		   CoreBase.Game.User.CurrentCity.CityPhantom != null &&
		   CoreBase.Game.User.CurrentCity.Point.Z == Data.WorldLocation.Data.Point.Z)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention,
			                             Language.KingdomsWar.YouCannotCapturePlaceOfPowerInEnemyKingdom_Text,
			                             RightClickAction,
			                             Language.Common.GoOn,
			                             (Action)(() =>
			{
				PanelManager.Back();
				SoundManager.Instance.PlaySoundByName("window_close");
			}),
			Language.Common.Cancel,
			true);
		}
		else
		{
			RightClickAction();
		}
	}

	/// <summary>
	/// Same guard as LeftClick, with CenterClickAction as the confirm callback.
	/// </summary>
	public override void CenterClick()
	{
		if(Data != null &&
		   Data.WorldLocation.Data.Type == LocationType.PlaceOfPower &&
		   CoreBase.Game.User.CurrentCity.CityPhantom != null &&
		   CoreBase.Game.User.CurrentCity.Point.Z == Data.WorldLocation.Data.Point.Z)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention,
			                             Language.KingdomsWar.YouCannotCapturePlaceOfPowerInEnemyKingdom_Text,
			                             CenterClickAction,
			                             Language.Common.GoOn,
			                             (Action)(() =>
			{
				PanelManager.Back();
				SoundManager.Instance.PlaySoundByName("window_close");
			}),
			Language.Common.Cancel,
			true);
		}
		else
		{
			CenterClickAction();
		}
	}

    /// <summary>
    /// Returns the owner's alliance, or null when the location has no user; Data and its
    /// WorldLocation must already be non-null.
    /// </summary>
    private AllianceData GetLocationAlliance()
    {
        var user = Data.WorldLocation.Data.User;
        return user != null ? user.Alliance : null;
    }

	/// <summary>
	/// One-shot handler that unsubscribes first, so later alliance-info events cannot reopen the
	/// panel. Info for any alliance other than the player's own, or arriving when the player has
	/// none, is dropped.
	/// </summary>
	private void AllianceInfoHandler(AllianceData ally)
	{
		CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoHandler;
		var myAlliance = CoreBase.Game.User.Alliance;
		if(myAlliance == null || myAlliance.Id != ally.Id)
		{
			return;
		}
		_members = ally.Members.List;
		// Sorts case-insensitively with the invariant culture, so "alf" and "Alf" compare equal.
		_members.Sort((mmb1, mmb2) => String.Compare(mmb1.User.Name, mmb2.User.Name, StringComparison.InvariantCultureIgnoreCase));
		OpenSendResourcesPanel();
	}
	
	/// <summary>
	/// Looks for the location owner among _members and opens the send-resources panel for that
	/// member only. If the owner is not found, nothing happens. If the current city's march count
	/// has reached GetMaxMarch (for example 3 of 3), a caravan-limit alert is shown instead.
	/// </summary>
	private void OpenSendResourcesPanel()
	{
		if(Data == null)
		{
			return;
		}
		
		if(Data.WorldLocation == null)
		{
			return;
		}
		
		if(Data.WorldLocation.Data == null)
		{
			return;
		}
		
		if(Data.WorldLocation.Data.User == null)
		{
			return;
		}
		
		var marches = CoreBase.Game.User.CurrentCity.March.Count;
		var max = DataHelper.GetMaxMarch(CoreBase.Game.User.CurrentCityId);
		for(int i = 0; i < _members.Count; i++)
		{
			if(_members[i].User.Id == Data.WorldLocation.Data.User.Id)
			{
				if(marches >= max)
				{
					var text = String.Format(Language.Market_Dialog.ReachedMaxNumberOfTradingCaravansSentAtTheSameTime);
					PanelManager.OpenAlertDialog(Language.Message.Attention, text, (Action)(() =>
					{
						PanelManager.Back();
						SoundManager.Instance.PlaySoundByName("window_close");
					}), Language.Common.Back);
				}
				else
				{
					PanelManager.OpenSendResourcePanel(_members[i], Data.CityId);
				}
				// Stops at the first matching member.
				break;
			}
		}
	}

	/// <summary>
	/// Opens dignity selection for the location owner; does nothing if any link down to the user is
	/// null.
	/// </summary>
	public override void DignityClick()
	{
		if(Data == null)
		{
			return;
		}
		
		if(Data.WorldLocation == null)
		{
			return;
		}
		
		if(Data.WorldLocation.Data == null)
		{
			return;
		}
		
		if(Data.WorldLocation.Data.User == null)
		{
			return;
		}
		
		PanelManager.ShowDignitySelectPanel(Data.WorldLocation.Data.User);
	}

	/// <summary>
	/// Always true when no kingdom competition is active. Otherwise, protection only applies to a
	/// user who has no alliance (null or Id 0) and whose city level is below the Commons threshold.
	/// </summary>
	private bool CanAttackUser
	{
		get
		{
			if (!CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive)
				return true;

			var user = Data.WorldLocation.Data.User;
			float maxCityLevel = CoreBase.Game.Dictionary.Commons[CommonConstants.KingDomCompetitonProtectaionCityLevel].Value;

			if (user == null || user.CityLevel >= maxCityLevel)
				return true;

			if (user.Alliance != null && user.Alliance.Id != 0)
				return true;

			var city = CoreBase.Game.User.CurrentCity;
			var targetK = Data.WorldLocation.Point.Z;

			// Because of this early return, the trailing user-phantom test below only matters when
			// the player's own city has a phantom.
			if (city.CityPhantom == null && user.CityPhantom != null)
				return true;

			// && binds tighter than ||. Example: both cities without a phantom, target level 10
			// with threshold 15. In the same kingdom this returns true; in another kingdom it
			// returns false.
			if (city.CityPhantom != null && city.KingdomId == targetK ||
			    city.CityPhantom == null && city.KingdomId != targetK || user.CityPhantom != null)
				return false;

			return true;
		}
	}

	/// <summary>
	/// True only when the whole chain from Data to the owner user is non-null.
	/// </summary>
	private bool DataIsActual
	{
		get
		{
			return Data != null &&
				Data.WorldLocation != null &&
				Data.WorldLocation.Data != null &&
				Data.WorldLocation.Data.User != null;
		}
	}

	/// <summary>
	/// Width is fixed at 570. Height is 150, and shrinks to 80 when the dignity button and both
	/// centre buttons are hidden.
	/// </summary>
	public override Point PreferableSize
	{
		get
		{
			var height = 150;
			
			if(!DignityVisible && 
			   !CenterButtonVisible && 
			   !CenterDisabledButtonVisible)
			{
				height = 80;
			}
			
			return new Point(570, height);
		}
	}
	
	/// <summary>
	/// Dignity applies only to a wonder owned by someone else in the player's kingdom, whose owner
	/// has no phantom, and only when the player leads the alliance named in the loaded wonder
	/// state.
	/// </summary>
	protected override bool HasDignityMechanics
	{
		get
		{
			return DataIsActual && 
				Data.WorldLocation.Data.Type == LocationType.Wonder &&
				!Data.WorldLocation.IsMyLocation && 
				Data.WorldLocation.IsMyKingdom &&
				Data.WorldLocation.Data.User.CityPhantom == null &&
				CoreBase.Game.User.Alliance != null &&
				_wonderState != null &&
				CoreBase.Game.User.Alliance.Id == _wonderState.AllianceId &&
				CoreBase.Game.User.Alliance.Leader.Id == CoreBase.Game.User.Id;
		}
	}

	/// <summary>
	/// Removes every handler this class may add; removing a handler that was never added is a no-op
	/// for C# events.
	/// </summary>
	public override void Clean()
	{
		CoreBase.Server.Alliance.UpdateWonderState -= WonderStateRecieveHandler;
		CoreBase.Game.KingdomManager.LocationReceived -= LocationReceivedHandler;
		CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoHandler;
		CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
		base.Clean();
	}

	/// <summary>
	/// Seeds _dignityId, and requests wonder state only for a wonder location when the user is
	/// alliance leader. The two subscriptions here are matched in Clean.
	/// </summary>
	protected override void CreateControls()
	{
		_dignityId = Data.WorldLocation.Data.DignityId;
		base.CreateControls();

		if (Data.WorldLocation.Data.Type == LocationType.Wonder 
			&& CoreBase.Game.User.AllianceRole == AllianceMemberRoleType.Leader)
		{
			GetWonderData();
		}
		CoreBase.Game.KingdomManager.LocationReceived += LocationReceivedHandler;
		CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
	}

	/// <summary>
	/// Team mates get the dignity widget at x 0, everyone else at x 140; y is -109 in both cases.
	/// </summary>
	protected virtual void SetDignityPosition()
	{
		if (isTeamMate())
		{
			var pos = DignityPosition;
			pos.x = 0f;
			pos.y = -109f;
			DignityPosition = pos;
		}
		else
		{
			var pos = DignityPosition;
			pos.x = 140f;
			pos.y = -109f;
			DignityPosition = pos;
		}
	}

	protected override void UpdateControls()
	{
		base.UpdateControls();

		if(Data == null || Data.WorldLocation == null)
		{
			return;
		}

		SetDignityPosition();
		
		var worldLoc = Data.WorldLocation;
		
		// Both flags are recomputed on every update because the click actions rely on them.
		_isResourceLocation = DataHelper.IsResourceLocation(Data.WorldLocation);
		
		_isAllianceMember = DataHelper.IsAllianceMember(Data.WorldLocation);
		
		if (_isResourceLocation)
		{
			// Resource locations use a 90-pixel-high widget and the attack, spy and assault
			// labels.
			UIWidget.height = 90;
			LeftText = Language.Common.ToAttack;
            RightText = Language.Common.Spy;
			CenterText = Language.Common.Assault;
		}
		else
		{
			// For alliance members, the left and right buttons become reinforcement and help
			// instead of attack and spy.
			LeftText = _isAllianceMember ? Language.Common.Reinforcement : Language.Common.ToAttack;
            RightText = _isAllianceMember ? Language.Common.Help : Language.Common.Spy;
			CenterText = Language.Common.Onslaught;
		}
		
		if (worldLoc.Data != null)
		{
			// Visible for another player's occupied location, or for any place of power.
			Visible = (!worldLoc.IsMyLocation && worldLoc.Data.User != null) 
			          || worldLoc.Data.Type == LocationType.PlaceOfPower;
		}
		
		// At resource locations the action buttons show only for non-allies and the centre buttons
		// are hidden. The block is hidden when no player owns the spot, shown for an enemy owner
		// only while no march from this city is heading there, and otherwise hidden when the spot
		// is the player's own.
		if (_isResourceLocation)
		{
			LeftButtonVisible = !_isAllianceMember;
			RightButtonVisible = !_isAllianceMember;
			CenterButtonVisible = false;
			CenterDisabledButtonVisible = false;
			
			var march = DataHelper.GetMarchByPoint(worldLoc.Data.Point, Data.CityId, MarchDirection.ToDestination);
			if (!DataHelper.IsAnyPlayerOwnLocation(worldLoc))
			{
				Visible = false;
			}
			else if (DataHelper.IsEnemyPlayerOwnLocation(worldLoc))
			{
				Visible = march == null;
			}
			else
			{
				Visible = !DataHelper.IsMyResourceLocation(worldLoc);
			}
		}
		else
		{
			// The dignity button needs known wonder state that is neither Active nor Behind, and
			// an owner with no dignity.
			DignityButtonEnabled = _wonderState != null && 
				_wonderState.State != WonderLocationState.Active && 
				_wonderState.State != WonderLocationState.Behind &&
				_dignityId == DignityId.None;
			// Allies cannot be assaulted; at a place of power the help button is hidden too.
			if (_isAllianceMember)
			{
				CenterButtonVisible = false;
				CenterDisabledButtonVisible = false;
				if (worldLoc.Data.Type == LocationType.PlaceOfPower)
				{
					RightButtonVisible = false;
				}
			}
		}
		
		// Outside the player's kingdom all three action buttons are hidden and the CanAttackUser
		// check is skipped; dignity settings stay as set above.
		if(!worldLoc.IsMyKingdom)
		{
			LeftButtonVisible = false;
			RightButtonVisible = false;
			CenterButtonVisible = false;
			return;
		}
		
		// Competition protection is checked only for non-resource locations.
		if(!_isResourceLocation)
		{
			if(!CanAttackUser)
			{
				LeftButtonVisible = false;
				RightButtonVisible = false;
				CenterButtonVisible = false;
			}
		}
	}
	
	/// <summary>
	/// Like HasDignityMechanics, but it also requires the owner to be in the player's alliance and
	/// skips the kingdom and phantom checks; used only to place the dignity widget.
	/// </summary>
	protected bool isTeamMate()
	{
		if (!DataIsActual)
		{
			return false;
		}

		var worldLoc = Data.WorldLocation;
		var user = worldLoc.Data.User;
		return Data.WorldLocation.Data.Type == LocationType.Wonder &&
				!Data.WorldLocation.IsMyLocation && 
				CoreBase.Game.User.Alliance != null &&
				_wonderState != null &&
				CoreBase.Game.User.Alliance.Id == _wonderState.AllianceId &&
				CoreBase.Game.User.Alliance.Leader.Id == CoreBase.Game.User.Id &&
				user != null &&
				user.Alliance != null &&
				user.Alliance.Id == CoreBase.Game.User.Alliance.Id;
	}
	
	/// <summary>
	/// Subscribes before sending the request so the reply is not missed; the request uses the
	/// current city's kingdom.
	/// </summary>
	private void GetWonderData()
	{
		CoreBase.Server.Alliance.UpdateWonderState += WonderStateRecieveHandler;
		CoreBase.Server.Alliance.RequestWonderState(CoreBase.Game.User.CurrentCity.KingdomId);
	}

	/// <summary>
	/// Bails while a command is pending or a panel is opening, and when CanAttackCity or
	/// CanSendMarch fails. For allies, spy units also count as available forces. The march type is
	/// Reinforcement for allies and Craze otherwise.
	/// </summary>
	private void LeftClickAction()
	{
		if (BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening)
		{
			return;
		}
		
		if(!MarchManager.CanAttackCity(Data.WorldLocation.Data))
		{
			return;
		}
		
		if(!MarchManager.CanSendMarch(Data.CityId, true))
		{
			return;
		}
	
		var hasUnits = DataHelper.HasUnits(MarchType.Craze);
		if (!_isResourceLocation && _isAllianceMember)
		{
			hasUnits |= DataHelper.HasUnits(MarchType.Spy);
		}
		
		if(!hasUnits)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention,
				Language.Message.NoAvailableForces,
				(Action)(() =>
     			{
					PanelManager.Back();
					SoundManager.Instance.PlaySoundByName("window_close");
				}),
				Language.Common.Close);
			return;
		}

		
		SoundManager.Instance.PlaySoundByName("click_base");
		PanelManager.ShowWorldSendUnitsPanel(
			Data.WorldLocation,
			DataHelper.IsAllianceMember(Data.WorldLocation) ? 
				MarchType.Reinforcement : 
				MarchType.Craze);
	}

	/// <summary>
	/// Allies skip CanAttackCity, and CanSendMarch gets false as its third argument for them. An
	/// ally target needs a Market in the current city, otherwise an alert names that building. With
	/// a Market, it requests the player's alliance info, and the panel opens from
	/// AllianceInfoHandler.
	/// </summary>
	private void RightClickAction()
	{
		if (BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening)
		{
			return;
		}
		
		if(!_isAllianceMember && !MarchManager.CanAttackCity(Data.WorldLocation.Data))
		{
			return;
		}
		
		if(!MarchManager.CanSendMarch(Data.CityId, false, !_isAllianceMember))
		{
			return;
		}
		
		if(_isAllianceMember)
		{
			var buildings = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.Market, CoreBase.Game.User.CurrentCityId);
			if(buildings.Count == 0)
			{
				var bldInfo = DataHelper.GetBuildingInfo(DictionaryInfo.BuildingType.Market, CityType.Main);
				var bldName = Language.Buildings.Name[bldInfo.Id];
				var text = String.Format(Language.Message.ToPerformThisActionYouHaveToConstructBuildingN, bldName);
				PanelManager.OpenAlertDialog(Language.Message.Attention, text, (Action)(() =>
				{
					PanelManager.Back();
					SoundManager.Instance.PlaySoundByName("window_close");
				}), Language.Common.Close, null, null, true);
				return;
			}
			CoreBase.Server.Alliance.AllianceInfo += AllianceInfoHandler;
			CoreBase.Game.AllianceManager.GetAllianceInfo(CoreBase.Game.User.Alliance.Id);
		}
		else
		{
			SoundManager.Instance.PlaySoundByName("click_base");
			PanelManager.ShowWorldSendUnitsPanel(Data.WorldLocation, MarchType.Spy);
		}
	}

	/// <summary>
	/// Unlike the other actions, this one does not check IsWaitCommand, and it does nothing if an
	/// assault-creator march already exists for the city.
	/// </summary>
	private void CenterClickAction()
	{
		if(PanelManager.Instance.IsPanelOpening)
		{
			return;
		}
		
		if(!MarchManager.CanAttackCity(Data.WorldLocation.Data))
		{
			return;
		}
		
		if(!MarchManager.CanSendMarch(Data.CityId, true))
		{
			return;
		}
		
		if(!DataHelper.HasUnits(MarchType.Craze))
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention,
				Language.Message.NoAvailableForces,
				(Action)(() =>
	 			{
					PanelManager.Back();
					SoundManager.Instance.PlaySoundByName("window_close");
				}), Language.Common.Close);
			return;
		}
		
		if(MarchManager.IsAssaultCreatorMarchExist(Data.CityId))
		{
			return;
		}
		
		var militaryBlock = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.MilitaryBlock, CoreBase.Game.User.CurrentCityId);
		var isMilitaryBlockExist = militaryBlock != null && militaryBlock.CurrentLevelBuilding != null;
		var isAlliance = CoreBase.Game.User.Alliance != null;
        // Example: a non-place-of-power city at level 15 passes this test (15 > 14); one at level
        // 14 needs an owner alliance with a non-empty name instead.
        var isPlayerCityOrAllianceEnough = Data.WorldLocation.Data.Type != LocationType.PlaceOfPower &&
                                           Data.WorldLocation.Data.User.CityLevel > 14;
        var locationHasAlliance = GetLocationAlliance() != null && GetLocationAlliance().Name != string.Empty;

        // The time selection panel opens only with a built military block, an alliance, and at
        // least one target condition; otherwise the requirements dialog receives all four flags.
        if (isMilitaryBlockExist && isAlliance)
        {
            if (Data.WorldLocation.Data.Type == LocationType.PlaceOfPower 
                || isPlayerCityOrAllianceEnough 
                || locationHasAlliance)
			{
                var md = new PanelData();
                md.CityId = CoreBase.Game.User.CurrentCityId;
                md.WorldLocation = Data.WorldLocation;
                md.Set("marchType", MarchType.Assault);
                PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<SelectAssaultStartTimePanel>(), md);
			}
			else
			{
				SoundManager.Instance.PlaySoundByName("click_base");
				PanelManager.OpenAssaultRequirementsDialog(isMilitaryBlockExist, isAlliance, isPlayerCityOrAllianceEnough, locationHasAlliance);
			}
		}
		else
		{
			SoundManager.Instance.PlaySoundByName("click_base");
			PanelManager.OpenAssaultRequirementsDialog(isMilitaryBlockExist, isAlliance, isPlayerCityOrAllianceEnough, locationHasAlliance);
		}
    }

	/// <summary>
	/// One-shot: stores the state, then refreshes the parent panel so the dignity checks run again.
	/// </summary>
	private void WonderStateRecieveHandler(WonderStateData state)
	{
		CoreBase.Server.Alliance.UpdateWonderState -= WonderStateRecieveHandler;
		_wonderState = state;
		ParentPanel.Update();
	}
	
	private void AllianceChangedHandler(UpdateTypes v)
	{
		UpdateControls();
	}
	
	/// <summary>
	/// Ignores locations without a user and any user other than this location's owner; then copies
	/// the new dignity and redraws.
	/// </summary>
	private void LocationReceivedHandler(LocationData location)
	{
		if(location == null || 
		   location.User == null)
		{
			return;
		}
		
		if(!DataIsActual)
		{
			return;
		}
		
		if(Data.WorldLocation.Data.User.Id != location.User.Id)
		{
			return;
		}
		_dignityId = location.DignityId;
		Update();
	}
}
