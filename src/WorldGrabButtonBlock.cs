/*
 * Drives the single capture, withdraw or cancel button for a world location. If this city has a
 * march heading to or returning from the point, a click cancels it. Otherwise the click checks
 * march capacity and Attack units, then opens the send-units panel with Attack, unless the
 * location is the player's own. UpdateControls sets the label and visibility from the player's
 * kingdom, any origin march, and ownership.
 */
using System;
using UnityEngine;

using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Server;

public class WorldGrabButtonBlock : OneButtonBlock
{
	public WorldGrabButtonBlock()
		: base(string.Empty)
	{
	}
	
	public override void ButtonClick()
	{
		if(PanelManager.Instance.IsPanelOpening)
		{
			return;
		}
		
		var worldLoc = Data.WorldLocation;
		if(IsMarchAtPoint())
		{
			// Cancels the incoming march first, then the returning one, then the origin march.
			var march = DataHelper.GetMarchByPoint(worldLoc.Data.Point, Data.CityId, MarchDirection.ToDestination);
			if(march != null)
			{
				MarchManager.CancelMarch(march);
				return;
			}

			var outMarch = DataHelper.GetMarchByPoint(worldLoc.Data.Point, Data.CityId, MarchDirection.FromDestination);
			if(outMarch != null)
			{
				MarchManager.CancelMarch(outMarch);
				return;
			}
			
			var originMarch = DataHelper.GetMarchByPoint(worldLoc.Data.Point, Data.CityId, MarchDirection.Origin);
			MarchManager.CancelMarch(originMarch);
			return;
		}

		// The second argument is true only for locations the player does not own.
		if(!MarchManager.CanSendMarch(Data.CityId, !worldLoc.IsMyLocation))
		{
			return;
		}
		
		if(!DataHelper.HasUnits(MarchType.Attack, CoreBase.Game.User.CurrentCityId))
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NoAvailableForces, 
				(Action)(() =>
		     	{
					SoundManager.Instance.PlaySoundByName("window_close");
					PanelManager.Back();
				}), Language.Common.Close, 
				null, 
				null, 
				false);
			return;
		}
		
		// For the player's own location the click ends here, after the capacity and unit checks,
		// without opening a panel.
		if(worldLoc.IsMyLocation)
		{
			return;
		}
		SoundManager.Instance.PlaySoundByName("tap_grab");
		PanelManager.ShowWorldSendUnitsPanel(worldLoc, MarchType.Attack);
	}
	
	#region Overrides
	
	/// <summary>
	/// Outside the kingdom the button is hidden. With an origin march, it reads Cancel while a
	/// march is at the point, and otherwise Capture, or is hidden when a player owns the spot. With
	/// no origin march, it shows Withdraw for the player's own location, Capture for an unowned
	/// one, and is hidden for another player's.
	/// </summary>
	protected override void UpdateControls()
	{
		base.UpdateControls();
		var worldLoc = Data.WorldLocation;
		if(!worldLoc.IsMyKingdom)
		{
			Text = Language.Common.Capture;
			ButtonVisible = false;
			return;
		}
		
		var originMarch = DataHelper.GetMarchByPoint(worldLoc.Data.Point, Data.CityId, MarchDirection.Origin);
		if(originMarch != null)
		{
			if(IsMarchAtPoint())
			{
				Text = Language.Common.Cancel;
			}
			else 
			{
				if (DataHelper.IsAnyPlayerOwnLocation(worldLoc))
				{
					Visible = false;
				}
				else
				{
					Text = Language.Common.Capture;
				}
			}
		}
		else
		{
			Visible = worldLoc.IsMyLocation || !DataHelper.IsAnyPlayerOwnLocation(worldLoc);
			
			if(!Visible)
			{
				return;
			}
		
			Text = worldLoc.IsMyLocation ? Language.Common.Withdraw : Language.Common.Capture;
		}
	}
	
	#endregion
	
	
	/// <summary>
	/// True when this city has a march heading to or returning from the location's point.
	/// </summary>
	private bool IsMarchAtPoint()
	{
		var worldLoc = Data.WorldLocation;
		var outgoingMarch = DataHelper.GetMarchByPoint(worldLoc.Data.Point, Data.CityId, MarchDirection.FromDestination);
		var incomingMarch = DataHelper.GetMarchByPoint(worldLoc.Data.Point, Data.CityId, MarchDirection.ToDestination);
		return outgoingMarch != null || incomingMarch != null;
	}
}
