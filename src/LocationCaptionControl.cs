/*
 * Chooses the caption text for the selected world location and lets the player bookmark it.
 * UpdateControls reads Data.WorldLocation, sets Text by the kind of location, may switch bookmarks
 * off, and then runs the base update. A non-empty text passed to the constructor is always used
 * instead of a generated name.
 */
using System;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class LocationCaptionControl : DialogCaptionControl
{
    private readonly string _text;

    /// <summary>
    /// Passes no caption text to the base and uses the LocationCaption prefab; bookmarks stay on
    /// unless the caller passes false.
    /// </summary>
    public LocationCaptionControl(string text = null, bool bookmarksIsEnable = true) : base(null, "LocationCaption")
    {
        _text = text;
        BookmarkIsEnable = bookmarksIsEnable;
    }

    private readonly EZData.Property<bool> _privateBookmarkIsEnableProperty = new EZData.Property<bool>();


    public EZData.Property<bool> BookmarkIsEnableProperty
    {
        get { return _privateBookmarkIsEnableProperty; }
    }


    public bool BookmarkIsEnable
    {
        get { return BookmarkIsEnableProperty.GetValue(); }
        set { BookmarkIsEnableProperty.SetValue(value); }
    }

    /// <summary>
    /// Opens the bookmark editor for the current location and its world point.
    /// </summary>
    public void BookmarkClick()
    {
        Point loc = Data.WorldLocationPoint;
        PanelManager.ShowWorldLocationEditBookmarkDialog(Data.WorldLocation, false, loc);
    }


    protected override void UpdateControls()
    {
        Data.WorldLocationData model = Data.WorldLocation;
        CompetitionMonsterData monsterInformation = null;

        // Competition monster data is fetched only for non-empty golem locations; if none is
        // found, the location falls through to the wilderness branch below.
        if (!DataHelper.IsEmptyLocation(model) && model.Data.Type == LocationType.Golems)
        {
            monsterInformation = CoreBase.Game.CompetitionsManager.GetMonsterInformation(model.Data.MonsterId,
                model.Data.MonsterTimeId);
        }

        if (string.IsNullOrEmpty(_text) && model.Data != null &&  model.Data.Type == LocationType.KingdomsWarPoint)
	    {
	        // The player's own war point shows the location type name; a point held by anyone else
	        // shows the occupied caption.
	        Text = model.Data.User != null && model.Data.User.Id == CoreBase.Game.User.Id
	            ? (string) Language.Locations.Name[(int) LocationType.KingdomsWarPoint]
	            : Language.KingdomsWar.LocationOccupiedCaption;
	    }
	    else
	    {
	        if (!DataHelper.IsEmptyLocation(model) && (model.Data.Type != LocationType.Golems || monsterInformation != null))
	        {
	            if (!string.IsNullOrEmpty(_text))
	            {
	                Text = _text;
	            }
	            else
	            {
	                // Resource locations show the localized type name, others their own name;
	                // monster resource locations and golems then replace it with the name for the
	                // current language, golems falling back to an empty string.
	                Text = DataHelper.IsResourceLocation(model)
	                    ? Language.Locations.Name[(int) model.Data.Type].Value
	                    : model.Data.Name;

	                if (DataHelper.IsMonsterResourceLocation(model))
	                    Text = model.Data.MonsterLocationNames[LanguageInitializer.currentLang];
	                else if (model.Data.Type == LocationType.Golems)
	                    Text = monsterInformation.Names.ContainsKey(LanguageInitializer.currentLang) ? monsterInformation.Names[LanguageInitializer.currentLang] : string.Empty;
	            }
	        }
	        else
	        {
	            if (!string.IsNullOrEmpty(_text))
	            {
	                Text = _text;
	            }
	            else
	            {
	                Point point = model.Point;
	                var info = CoreBase.Game.KingdomManager.KingdomsById[point.Z].GetSkin();

	                // With a kingdom skin and cell type 0 at this point in the kingdom map, the
	                // caption is Wilderness and the bookmark is disabled; otherwise cell type 2 in
	                // the skin gives Millennial Forest and anything else Wilderness.
	                if (info != null && KingdomHelper.GetKingdom(Data.WorldLocationPoint.Z).cellType[Data.WorldLocationPoint.X, Data.WorldLocationPoint.Y] == 0)
	                {
	                    BookmarkIsEnable = false;
                        Text = Language.Locations.Name[(int)LocationType.Wilderness].Value;
	                }
	                else
	                {
	                    Text = (info != null && info.cellType[point.X, point.Y] == 2
	                        ? Language.Locations_Dialog.MillennialForest
	                        : Language.Locations.Name[(int) LocationType.Wilderness].Value);
	                }
	            }
	        }
	    }

		base.UpdateControls();
    }
}
