/*
 * Plain models for search filters. Each has a title and id from SearchModel. LocationLevelsModel
 * adds level bounds and a link to its group, LocationsLevelsGroupsModel holds a list of level
 * models, and LocationTypesModel holds a list of location types. All values are set in the
 * constructors and are read-only afterwards.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;


public class SearchModel
{
    public SearchModel(string title, int id)
    {
        Title = title;
        Id = id;
    }

    public string Title { get; private set; }

    public int Id { get; private set; }


}

public class LocationLevelsModel : SearchModel
{
    /// <summary>
    /// The group is passed in and not set by LocationsLevelsGroupsModel, so whoever builds these
    /// keeps this link and the group's Levels list consistent.
    /// </summary>
    public LocationLevelsModel(int minLevel ,int maxLevel,string title, LocationsLevelsGroupsModel group, int id)
        : base(title, id)
    {
        MinLevel = minLevel;
        MaxLevel = maxLevel;
        LevelsGroup = group;
    }

    public int MinLevel { get; private set; }
    public int MaxLevel { get; private set; }

    public LocationsLevelsGroupsModel LevelsGroup { get; private set; } 
}

public class LocationsLevelsGroupsModel : SearchModel
{
    public LocationsLevelsGroupsModel(List<LocationLevelsModel> levels,string title, int id)
        : base(title, id)
    {
        Levels = levels;
    }

    public List<LocationLevelsModel> Levels { get; private set; } 

}

public class LocationTypesModel : SearchModel
{

    public LocationTypesModel(string title, List<LocationType> locations, int id)
        : base(title, id)
    {
        Locations = locations;
    }
    public List<LocationType> Locations { get; private set; } 
}
