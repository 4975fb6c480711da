/// <summary>
/// Picks a single status line for a world location, describing whose troops are there or who holds
/// it. UpdateData runs on each control refresh and follows a fixed priority. Missing location data
/// shows coordinates, and a city shows its ownership line. Next, a march leaving the point for this
/// city chooses between in location, attacking and leaving; otherwise the owner decides the text.
/// IsMyAllianceMember compares the alliance ids of the player and the owner.
/// </summary>
public class WorldLocationStatusBlock : DialogControl
{
	#region Constructors (1) 

	public WorldLocationStatusBlock() : base("World/LocationStatusBlock")
	{
	}

	#endregion Constructors 

	#region Properties (1) 

	private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
	public EZData.Property<string> TextProperty
	{
		get { return _privateTextProperty; }
	}
	public string Text
	{
		get { return TextProperty.GetValue(); }
		set { TextProperty.SetValue(value); }
	}

	#endregion Properties 

	#region Methods (3) 

	// Protected Methods (2) 

	protected override void UpdateControls()
	{
		base.UpdateControls();
		UpdateData();
	}

	// Private Methods (1) 

	private void UpdateData()
	{
		var wl = Data.WorldLocation;

		// Without location data only the coordinates are known, so they become the text.
		if(wl.Data == null)
		{
			Text = Helper.CoordToUIString(wl.Point, true);
			return;
		}

		if(wl.Data.Type == Braredex.Vikings.Server.API.Dictionary.LocationType.City)
		{
			// Visibility is set only in this branch; all other branches leave it as it was.
			Visible = wl.IsMyLocation;
			Text = Language.Locations_Dialog.ThisCityBelongsToYou;
			return;
		}

		var _marchFrom = DataHelper.GetMarchByPoint(wl.Data.Point, Data.CityId, Braredex.Vikings.Server.API.MarchDirection.From);

		if(_marchFrom != null)
		{
			if(CoreBase.Game.KingdomManager.IsMyResourceLocation (wl, Data.CityId))
			{
				Text = Language.Locations_Dialog.YourForcesAreInLocation;

			}else{

			// When the point is not the player's resource location, a To or Back march there reads
			// as attacking; with neither, the forces are leaving.
			var _marchTo = DataHelper.GetMarchByPoint(wl.Data.Point, Data.CityId, Braredex.Vikings.Server.API.MarchDirection.To);
			var _marchBack = DataHelper.GetMarchByPoint(wl.Data.Point, Data.CityId, Braredex.Vikings.Server.API.MarchDirection.Back);

			if(_marchTo != null || _marchBack != null)
			{
				Text = Language.Locations_Dialog.YourForcesAreAttackingLocation;
			}
			else
			{
				Text = Language.Locations_Dialog.YourForcesAreLeavingLocation;
			}
			}
		}
		else if(wl.Data.User == null)
		{
			Text = Language.Locations_Dialog.LocationNotCaptured;
		}
		else if(wl.IsMyLocation)
		{
			Text = Language.Locations_Dialog.YourForcesAreInLocation;
		}
		else if(IsMyAllianceMember())
		{
			Text = Language.Locations_Dialog.LocationCapturedByYourClansman;
		}
		else
		{
			Text = Language.Locations_Dialog.LocationCapturedByAnotherPlayer;
		}
	}

	/// <summary>
	/// True only when both the player and the location's owner have an alliance and the Ids match.
	/// The owner must not be null, which UpdateData ensures by testing User first.
	/// </summary>
	private bool IsMyAllianceMember()
	{
		var res = false;

		var wl = Data.WorldLocation;

		if (CoreBase.Game.User.Alliance != null)
		{
			if (wl.Data.User.Alliance == null)
			{
				res = false;
			}
			else
			{
				res = CoreBase.Game.User.Alliance.Id == wl.Data.User.Alliance.Id;
			}
		}
		else
		{
			res = false;
		}

		return res;
	}

	#endregion Methods 
}
