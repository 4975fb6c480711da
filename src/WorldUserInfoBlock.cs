/*
 * Fills the card that shows who owns a world location: avatar, name, power, clan and, when one is
 * held, a title. UpdateControls reads Data.WorldLocation, hides the card when there is no owner or
 * the location is one of the player's own resource locations, and turns on a marker when the
 * player's city and the owner's phantom city share a Z coordinate. The detail button requests the
 * owner's statistics from EnemyManager and opens EnemyPlayerPanel once the reply arrives. Derived
 * classes change the prefab through the protected constructor and the text layout through the
 * virtual pattern properties.
 */
using System;
using Data;
using DictionaryInfo;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class WorldUserInfoBlock : DialogControl
{
    private readonly Property<string> _privateNameProperty = new Property<string>();
    [EzProperty]
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }
    
    private readonly Property<string> _privateLevelProperty = new Property<string>();
    [EzProperty]
    public Property<string> LevelProperty { get { return _privateLevelProperty; } }
    public string Level { get { return LevelProperty.GetValue(); } set { LevelProperty.SetValue(value); } }

    private readonly Property<UnityEngine.Texture2D> _privateImageProperty = new Property<UnityEngine.Texture2D>();
    [EzProperty]
    public Property<UnityEngine.Texture2D> ImageProperty { get { return _privateImageProperty; } }
    public UnityEngine.Texture2D Image { get { return ImageProperty.GetValue(); } set { ImageProperty.SetValue(value); } }
    
    private readonly Property<bool> _privateDignityIconVisibleProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> DignityIconVisibleProperty { get { return _privateDignityIconVisibleProperty; } }
    public bool DignityIconVisible { get { return DignityIconVisibleProperty.GetValue(); } set { DignityIconVisibleProperty.SetValue(value); } }

    private readonly Property<UnityEngine.Texture2D> _privateDignityImageProperty = new Property<UnityEngine.Texture2D>();
    [EzProperty]
    public Property<UnityEngine.Texture2D> DignityImageProperty { get { return _privateDignityImageProperty; } }
    public UnityEngine.Texture2D DignityImage { get { return DignityImageProperty.GetValue(); } set { DignityImageProperty.SetValue(value); } }

    private readonly Property<string> _privateDignityCaptionProperty = new Property<string>();
    [EzProperty]
    public Property<string> DignityCaptionProperty { get { return _privateDignityCaptionProperty; } }
    public string DignityCaption { get { return DignityCaptionProperty.GetValue(); } set { DignityCaptionProperty.SetValue(value); } }

    private readonly Property<string> _privateDignityNameProperty = new Property<string>();
    [EzProperty]
    public Property<string> DignityNameProperty { get { return _privateDignityNameProperty; } }
    public string DignityName { get { return DignityNameProperty.GetValue(); } set { DignityNameProperty.SetValue(value); } }
    
    private readonly Property<string> _privateAllianceProperty = new Property<string>();
    [EzProperty]
    public Property<string> AllianceProperty { get { return _privateAllianceProperty; } }
    public string Alliance { get { return AllianceProperty.GetValue(); } set { AllianceProperty.SetValue(value); } }
    
    private readonly Property<string> _privatePowerProperty = new Property<string>();
    [EzProperty]
    public Property<string> PowerProperty { get { return _privatePowerProperty; } }
    public string Power { get { return PowerProperty.GetValue(); } set { PowerProperty.SetValue(value); } }

    private readonly Property<bool> _privateMarkerIsEnabledProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> MarkerIsEnabledProperty { get { return _privateMarkerIsEnabledProperty; } }
    public bool MarkerIsEnabled { get { return MarkerIsEnabledProperty.GetValue(); } set { MarkerIsEnabledProperty.SetValue(value); } }

    private readonly Property<bool> _privateIsEnemyProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> IsEnemyProperty { get { return _privateIsEnemyProperty; } }
    public bool IsEnemy { get { return IsEnemyProperty.GetValue(); } set { IsEnemyProperty.SetValue(value); } }
    
    /// <summary>
    /// The default constructor passes null, which the protected constructor replaces with
    /// World/UserInfoBlock.
    /// </summary>
    public WorldUserInfoBlock()
        : this(null)
    { }

    protected WorldUserInfoBlock(string prefab) : base(string.IsNullOrEmpty(prefab) ? "World/UserInfoBlock" : prefab)
    { }
    
    public void DetailBtnClick()
    {
        // Subscribes before requesting so the reply cannot arrive unheard; the handler
        // unsubscribes itself when it fires.
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
        CoreBase.Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
        
        CoreBase.Game.EnemyManager.RequestStatistic(Data.WorldLocation.Data.User.Id);
        
    }
    
    public void DignityClick()
    {
        int kingdomId;

        // Uses the Z of the owner's phantom city when there is one, otherwise the Z of the
        // location itself.
        if (Data.WorldLocation.Data != null &&
            Data.WorldLocation.Data.User != null &&
            Data.WorldLocation.Data.User.CityPhantom != null)
            kingdomId = Data.WorldLocation.Data.User.CityPhantom.Point.Z;
        else
            kingdomId = Data.WorldLocation.Point.Z;

        PanelManager.ShowWorldWonderPanel(null, kingdomId, true);
    }

    public override void Clean()
    {
        base.Clean();
        // Also unsubscribes here in case the card is cleaned before the statistics reply arrives.
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
    }
    
    protected override void UpdateControls()
    {
        base.UpdateControls();
        

        if (Data == null || Data.WorldLocation == null)
            return;

        var wlData = Data.WorldLocation;
        if (wlData == null)
            return;
        if (wlData.Data == null)
            return;

        var user = wlData.Data.User;
        MarkerIsEnabled = false;
        IsEnemy = false;

        // The marker is considered only for another player's location whose owner has a phantom
        // city.
        if (user != null && user.Id != CoreBase.Game.User.Id && user.CityPhantom != null)
        {
            // Without a phantom of its own, the player's current city is compared with the
            // location's Z and the owner is marked as an enemy; with one, the two phantom Z values
            // are compared and the owner is marked as not an enemy.
            if (CoreBase.Game.User.CurrentCity.CityPhantom == null)
            {
                if (CoreBase.Game.User.CurrentCity.Point.Z == wlData.Point.Z)
                {
                    MarkerIsEnabled = true;
                    IsEnemy = true;
                }
            } 
            else if (CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z == user.CityPhantom.Point.Z)
            { 
                MarkerIsEnabled = true;
                IsEnemy = false;
            }

        }

        // Hidden when there is no owner or the location is one of the player's own resource
        // locations for Data.CityId; otherwise shown with its title refreshed.
        if (user == null)
        {
            Visible = false;
        }
        else if (CoreBase.Game.KingdomManager.IsMyResourceLocation(wlData, Data.CityId))
        {
            Visible = false;
        }
        else if (user.Id == CoreBase.Game.User.Id)
        {
            Visible = true;
            UpdateDignity();
        }
        else
        {
            Visible = true;
            UpdateDignity();
        }

        // A hidden card skips loading the avatar and texts.
        if (!Visible)
            return;

        var yourCity = wlData.IsMyLocation && !DataHelper.IsResourceLocation(wlData) ? " (" + Language.Bookmarks_Dialog.ThisIsYourCity + ")" : string.Empty;
       
        Helper.LoadUserAvatar(wlData.Data.User.Photo, ImageProperty);
        Name = DataHelper.GetUserName(wlData.Data.User);
        // Power is formatted with separators and placed into the pattern's {0}.
        Power = string.Format(PowerStringPattern, Helper.FormatNumberWithSeparator(wlData.Data.User.PowerTotal));
        // An empty clan name shows the localized IsMissing text instead.
        Alliance = string.Format(AllianceStringPattern, GetLocationAlliance().Name != string.Empty ? GetLocationAlliance().Name : Language.Locations_Dialog.IsMissing);
    }

    protected virtual string PowerStringPattern
    {
        // Colour markup wraps the label and the value; each [-] ends the preceding colour.
        get { return "[dca563]" + Language.Locations_Dialog.Power + "[-] [FFe49c]{0}[-]"; }
    }

    protected virtual string AllianceStringPattern
    {
        get { return "[dca563]" + Language.Bookmarks_Dialog.Alliance + ": [-] [FFe49c]{0}[-]"; }
    }

    private void UpdateDignity()
    {
        DignityIconVisible = HasDignity;
        if (HasDignity)
        {
            DignityCaption = Language.Locations_Dialog.Title;
            // Titles_Name is indexed by the numeric value of DignityId.
            DignityName = String.Format("[u]{0}[-]", Language.PlaceOfPower_Title_Dialog.Titles_Name[(int)Data.WorldLocation.Data.DignityId].Value);
            SetImage(DignityImageProperty, CoreBase.Game.Dictionary.Dignities[Data.WorldLocation.Data.DignityId].Image);
        }
        else
        {
            DignityCaption = string.Empty;
            DignityName = string.Empty;
            // Clearing the texts and image keeps a previous location's title from showing.
            DignityImage = null;
        }
    }

    protected AllianceData GetLocationAlliance()
    {
        var user = Data.WorldLocation.Data.User;
        return user != null ? user.Alliance : null;
    }
    
    protected bool HasDignity
    {
        // A title counts only while it is set and has time left; a DignityLeftTime of zero hides
        // it.
        get { return Data.WorldLocation.Data.DignityId != DignityId.None && Data.WorldLocation.Data.DignityLeftTime > 0; }
    }

    private Data.UserStatistic _userStatistic;

    private void EnemyManager_StatisticReceived(Data.UserStatistic statistic)
    {
        // Unsubscribed first, so each request opens the panel at most once.
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
        _userStatistic = statistic;
        var data = new PanelData();
        // The panel receives the statistics under the key user.
        data.Set("user", _userStatistic);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data, -1f);
    }
}
