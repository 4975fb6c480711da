/*
 * Fills a card about the owner of a reinforcement: name, power, avatar and coordinates, or a
 * wonder caption and icon when the location is a wonder. CreateControls picks one of the two
 * layouts from the location's IsWonder flag and fills the coordinates for both. PositionClick then
 * moves the kingdom view to that same spot. All captions and values are bindable properties read
 * by the prefab.
 */
using System;
using Utils = Client.Utils;
using Data;
using Helper = Client.Utils.Helper;
using static Language;
using Object = UnityEngine.Object;

public class ReinforceInfoBlock : DynamicControl
{
    /// <summary>
    /// Read-only source for both the card contents and the navigation target.
    /// </summary>
    private readonly ReinforceData _reinforce;

    public ReinforceInfoBlock( ReinforceData reinforce ):
        base( "Common/ReinforceInfoBlock" )
    {
        this._reinforce = reinforce;
    }

    private readonly EZData.Property<string> _privateNameTextProperty = new EZData.Property<string>();
    public EZData.Property<string> NameTextProperty
    {
        get
        {
            return this._privateNameTextProperty;
        }
    }

    public string NameText
    {
        get
        {
            return this.NameTextProperty.GetValue();
        }
        set
        {
            this.NameTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateNameValueProperty = new EZData.Property<string>();
    public EZData.Property<string> NameValueProperty
    {
        get
        {
            return this._privateNameValueProperty;
        }
    }

    public string NameValue
    {
        get
        {
            return this.NameValueProperty.GetValue();
        }
        set
        {
            this.NameValueProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privatePositionTextProperty = new EZData.Property<string>();
    public EZData.Property<string> PositionTextProperty
    {
        get
        {
            return this._privatePositionTextProperty;
        }
    }

    public string PositionText
    {
        get
        {
            return this.PositionTextProperty.GetValue();
        }
        set
        {
            this.PositionTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privatePositionValueProperty = new EZData.Property<string>();
    public EZData.Property<string> PositionValueProperty
    {
        get
        {
            return this._privatePositionValueProperty;
        }
    }

    public string PositionValue
    {
        get
        {
            return this.PositionValueProperty.GetValue();
        }
        set
        {
            this.PositionValueProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateMightTextProperty = new EZData.Property<string>();
    public EZData.Property<string> MightTextProperty
    {
        get
        {
            return this._privateMightTextProperty;
        }
    }

    public string MightText
    {
        get
        {
            return this.MightTextProperty.GetValue();
        }
        set
        {
            this.MightTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateMightValueProperty = new EZData.Property<string>();
    public EZData.Property<string> MightValueProperty
    {
        get
        {
            return this._privateMightValueProperty;
        }
    }

    public string MightValue
    {
        get
        {
            return this.MightValueProperty.GetValue();
        }
        set
        {
            this.MightValueProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatarProperty = new EZData.Property<UnityEngine.Texture2D>();
    public EZData.Property<UnityEngine.Texture2D> AvatarProperty
    {
        get
        {
            return this._privateAvatarProperty;
        }
    }

    public UnityEngine.Texture2D Avatar
    {
        get
        {
            return this.AvatarProperty.GetValue();
        }
        set
        {
            this.AvatarProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateWonderTextProperty = new EZData.Property<string>();
    public EZData.Property<string> WonderTextProperty
    {
        get
        {
            return this._privateWonderTextProperty;
        }
    }

    public string WonderText
    {
        get
        {
            return this.WonderTextProperty.GetValue();
        }
        set
        {
            this.WonderTextProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Lets the prefab switch between the player layout and the wonder layout.
    /// </summary>
    private readonly EZData.Property<bool> _privateIsWonderProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsWonderProperty
    {
        get
        {
            return this._privateIsWonderProperty;
        }
    }

    public bool IsWonder
    {
        get
        {
            return this.IsWonderProperty.GetValue();
        }
        set
        {
            this.IsWonderProperty.SetValue(value);
        }
    }

    public void PositionClick()
    {
        // Returns without moving the view when the record has no owner or the owner has no
        // location.
        if (this._reinforce.User == null || this._reinforce.User.Location == null)
        {
            return;
        }

        // Copies X, Y and Z into a new Point for the kingdom manager.
        var point = new Point(this._reinforce.User.Location.Point.X, this._reinforce.User.Location.Point.Y, this._reinforce.User.Location.Point.Z);
        CoreBase.Game.KingdomManager.NavigateToLocation(point, true);
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Reads the owner's location directly, so this expects a record whose User and Location
        // are both set.
        var location = this._reinforce.User.Location;
        this.IsWonder = location.IsWonder;

        // Wonder layout: no player name or power, a caption taken from a fixed entry of the
        // location names, and the coordinates label.
        if (location.IsWonder)
        {
            // Fields this layout does not use are set to empty strings rather than left unset.
            this.NameText = string.Empty;
            this.WonderText = Language.Locations.Name[10].Value;
            this.PositionText = Language.Bookmarks_Dialog.Coordinates;
            this.MightText = string.Empty;
            this.MightValue = string.Empty;
            // The wonder is looked up by the location's kingdom id, and its small mail icon is
            // used as the avatar.
            var wonder = DataHelper.GetWonderByKingdom(location.KingdomId);
            this.SetImage(this.AvatarProperty, wonder.EmailIconSmall);
        }
        else
        {
            // Player layout: the user's name, total power formatted with a separator, and the
            // avatar loaded from the user's photo.
            this.NameText = Embassy_Dialog.Player;
            this.WonderText = string.Empty;
            this.PositionText = Embassy_Dialog.City;
            this.MightText = Embassy_Dialog.Power;
            this.NameValue = DataHelper.GetUserName(this._reinforce.User);
            this.MightValue = Helper.FormatNumberWithSeparator(this._reinforce.User.PowerTotal);

            Helper.LoadUserAvatar(this._reinforce.User.Photo, this.AvatarProperty);
        }

        // Set for both layouts from the same location point that PositionClick navigates to.
        this.PositionValue = Helper.CoordToUIString(location.Point);
    }
}
