/*
 * Description block for a city or resource location. It chooses the description by location type,
 * sets the level text, and turns on the enemy marker when the owner's phantom city is in a
 * different kingdom (Point.Z) from the player's. The player's kingdom comes from their own
 * phantom, or from their city if they have none.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;


public class WorldCityLocationDescriptionBlock : WorldLocationDescriptionBlock
{
    #region Properties

    readonly Property<bool> _privateEnemyMarkerEnabledProperty = new Property<bool>();
    public Property<bool> EnemyMarkerEnabledProperty
    {
        get { return _privateEnemyMarkerEnabledProperty; }
    }
    public bool EnemyMarkerEnabled
    {
        get { return EnemyMarkerEnabledProperty.GetValue(); }
        set { EnemyMarkerEnabledProperty.SetValue(value); }
    }

    #endregion
    public WorldCityLocationDescriptionBlock()
        : base(@"World/LocationDescriptionBlock")
	{
	}

    #region Private methods

    protected override void CreateControls()
    {
        base.CreateControls();

        WorldLocationData location = Data.WorldLocation;
        // Resource locations index the localized descriptions by their LocationType value. Every
        // other type gets the shared city text.
        Description = DataHelper.IsResourceLocation(location)
                          ? Language.Locations.Description[(int) location.Data.Type].Value
                          : Language.Locations_Dialog.CitiesOfOtherJarlsUsuallyAreGoodProtectedButInCaseOfSuccessfulAttackLootWillCompensateAllLosses;

        if(location.Data.Type == LocationType.City)
        {
            // Cities take their level from the owner's CityLevel through the virtual
            // SetCityLevelString. Every other type formats location.Data.Level.
            SetCityLevelString(location);
        }
        else if (location.Data.Type == LocationType.Farm || location.Data.Type == LocationType.Fisheries||location.Data.Type ==LocationType.Saw||location.Data.Type==LocationType.Mine)
        {
            Level = string.Format(Language.Locations_Dialog.Level, location.Data.Level);
        }
        else
        {
            Level = string.Format(Language.Locations_Dialog.Level, location.Data.Level);
        }

        // The marker is only ever set to true here, never reset. Example: the owner's phantom is
        // at Z=3 and the player's phantom at Z=5, so the marker shows. If the player has no
        // phantom and their city is at Z=3, it stays off.
        if (location.Data.User.CityPhantom != null && location.Data.Type == LocationType.City)
        {
            if(CoreBase.Game.User.CurrentCity.CityPhantom != null)
            {
                if (location.Data.User.CityPhantom.Point.Z != CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z)
                {
                    EnemyMarkerEnabled = true;
                }
            }else if(CoreBase.Game.User.CurrentCity.Point.Z != location.Data.User.CityPhantom.Point.Z)
            {
                EnemyMarkerEnabled = true;
            }
        }
    }

    protected virtual void SetCityLevelString(WorldLocationData location)
    {
        Level = string.Format(Language.BuildingInfo.LevelOfBuilding, location.Data.User.CityLevel, 21);
    }
    #endregion
}
