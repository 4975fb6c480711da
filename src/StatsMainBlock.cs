/*
 * Shows another player's profile statistics, read from the "user" UserStatistic in the control's
 * data. On creation it shows the alliance flag object, sets alliance visibility, places the player
 * icon, and adds one StatsMainBlockItem row per stat in display order. It then loads crest
 * textures from the alliance's semicolon-separated crest string. Clicks open the alliance panel
 * after an asynchronous info reply, open the world wonder panel for the player's kingdom, or move
 * the map to the player's city. Clean removes the pending reply subscription and calls the
 * renderer's Hide.
 */
using System;
using Data;
using EZData;
using static Language;
using Helper = Client.Utils.Helper;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class StatsMainBlock : DynamicControl
{
    #region Public properties

    /// <summary>
    /// Every public value here is backed by an EZData Property the prefab can bind to; the plain
    /// accessors only forward to GetValue and SetValue.
    /// </summary>
    public Property<Vector3> PlayerIconPositionProperty { get { return _privatePlayerIconPositionProperty; } }

    public Vector3 PlayerIconPosition
    {
        get { return PlayerIconPositionProperty.GetValue(); }
        set { PlayerIconPositionProperty.SetValue(value); }
    }

    public Property<Vector3> PowerCaptionPositionProperty { get { return _privatePowerCaptionPositionProperty; } }

    public Vector3 PowerCaptionPosition
    {
        get { return PowerCaptionPositionProperty.GetValue(); }
        set { PowerCaptionPositionProperty.SetValue(value); }
    }

    public Property<Vector3> PowerPositionProperty { get { return _privatePowerPositionProperty; } }

    public Vector3 PowerPosition
    {
        get { return PowerPositionProperty.GetValue(); }
        set { PowerPositionProperty.SetValue(value); }
    }

    public Property<bool> IsAllianceVisibleProperty { get { return _privateIsAllianceVisibleProperty; } }

    public bool IsAllianceVisible
    {
        get { return IsAllianceVisibleProperty.GetValue(); }
        set { IsAllianceVisibleProperty.SetValue(value); }
    }

    public Property<Texture2D> IconTextureProperty { get { return _privateIconTextureProperty; } }

    public Texture2D IconTexture
    {
        get { return IconTextureProperty.GetValue(); }
        set { IconTextureProperty.SetValue(value); }
    }

    public Property<Texture2D> FormTextureProperty { get { return _privateFormTextureProperty; } }

    public Texture2D FormTexture
    {
        get { return FormTextureProperty.GetValue(); }
        set { FormTextureProperty.SetValue(value); }
    }

    public Property<Vector3> PlayerIconLocalPositionProperty { get { return _privatePlayerIconLocalPositionProperty; } }

    public Vector3 PlayerIconLocalPosition
    {
        get { return PlayerIconLocalPositionProperty.GetValue(); }
        set { PlayerIconLocalPositionProperty.SetValue(value); }
    }

    public Property<Texture2D> AvatarProperty { get { return _privateAvatarProperty; } }

    public Texture2D Avatar
    {
        get { return AvatarProperty.GetValue(); }
        set { AvatarProperty.SetValue(value); }
    }

    public Property<bool> DignityIconVisibleProperty { get { return _privateDignityIconVisibleProperty; } }

    public bool DignityIconVisible
    {
        get { return DignityIconVisibleProperty.GetValue(); }
        set { DignityIconVisibleProperty.SetValue(value); }
    }

    public Property<Texture2D> DignityImageProperty { get { return _privateDignityImageProperty; } }

    public Texture2D DignityImage
    {
        get { return DignityImageProperty.GetValue(); }
        set { DignityImageProperty.SetValue(value); }
    }

    public Property<bool> MarkerIsEnabledProperty { get { return _privateMarkerIsEnabledProperty; } }

    public bool MarkerIsEnabled
    {
        get { return MarkerIsEnabledProperty.GetValue(); }
        set { MarkerIsEnabledProperty.SetValue(value); }
    }

    public Property<bool> IsEnemyProperty { get { return _privateIsEnemyProperty; } }

    public bool IsEnemy
    {
        get { return IsEnemyProperty.GetValue(); }
        set { IsEnemyProperty.SetValue(value); }
    }
    #endregion

    #region Private properies

    /// <summary>
    /// The player icon's x is IconInitialX without an alliance row and IconShiftX with one;
    /// InitStats applies it.
    /// </summary>
    private const int IconInitialX = -288;
    private const int IconShiftX = -128;

    private const int LabelsInitialY = -7;
    private const int LabelsShiftY = 31;

    private readonly Property<Vector3> _privatePlayerIconPositionProperty = new Property<Vector3>();
    private readonly Property<Vector3> _privatePowerCaptionPositionProperty = new Property<Vector3>();
    private readonly Property<Vector3> _privatePowerPositionProperty = new Property<Vector3>();
    private readonly Property<bool> _privateIsAllianceVisibleProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateIconTextureProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateFormTextureProperty = new Property<Texture2D>();
    private readonly Property<Vector3> _privatePlayerIconLocalPositionProperty = new Property<Vector3>();

    private readonly Property<Texture2D> _privateAvatarProperty = new Property<Texture2D>();

    private readonly Property<bool> _privateDignityIconVisibleProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateDignityImageProperty = new Property<Texture2D>();

    private readonly Property<bool> _privateMarkerIsEnabledProperty = new Property<bool>();
    private readonly Property<bool> _privateIsEnemyProperty = new Property<bool>();

    #endregion

    public StatsMainBlock() : base("EnemyPlayerPanel/StatsMainBlock2")
    {}

    /// <summary>
    /// Acts only for a real alliance (non-null, Id above zero). Clicks while a server command is
    /// pending or a panel is opening are ignored.
    /// </summary>
    public void OnAllianceClicl()
    {
        var userData = GetData<UserStatistic>("user").User;
        if (userData.Alliance != null && userData.Alliance.Id > 0)
        {
            if (Server.BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening) return;

            // Subscribe before requesting so the reply reaches EnemyAllianceInfoHandler. That
            // handler removes itself, and Clean also removes it if the block goes away first.
            CoreBase.Server.Alliance.AllianceInfo += EnemyAllianceInfoHandler;
            CoreBase.Game.AllianceManager.GetAllianceInfo(userData.Alliance.Id);
        }
    }

    public void DignityClick()
    {
        UserStatistic user = GetData<UserStatistic>("user");
        if (user == null) return;

        UserData userData = user.User;
        int kingdomId;
        // The point's Z is the kingdom id. A phantom city takes precedence over the home location.
        if (userData.CityPhantom != null)
            kingdomId = userData.CityPhantom.Point.Z;
        else
            kingdomId = userData.Location.Point.Z;

        PanelManager.ShowWorldWonderPanel(null, kingdomId, true);
    }

    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("Contents/childs"); }
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;

        GUIObjectRenderer.Hide(GUIObjectType.None);
    }

    /// <summary>
    /// Order matters here. IsAllianceVisible must be set before SetPlayerIconLocalPosition reads
    /// it, and InitAllianceCrest relies on it too. InitStats sets it again from the same
    /// Alliance.Id check.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        ShowFlag();

        var user = GetData<UserStatistic>("user");
        UserData userData = user.User;

        IsAllianceVisible = userData.Alliance.Id != 0;

        SetPlayerIconLocalPosition();
        InitStats();
        InitAllianceCrest();
    }

    protected virtual void SetPlayerIconLocalPosition()
    {
        // Virtual placement: x is 94 when the alliance is shown and 0 otherwise, and y is fixed at
        // -16.
        PlayerIconLocalPosition = IsAllianceVisible ? new Vector3(94, -16, 0) : new Vector3(0, -16, 0);
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        // Updates re-show the flag only while the block is visible.
        if (!Visible) return;

        ShowFlag();
    }

    private void ShowFlag()
    {
        // AllianceFlag2 is used when OpenGL 3 is supported. Returning when that type is already
        // active avoids calling ShowObject again on every update.
        var newType = CoreBase.Params.SupportOpenGL3 ? GUIObjectType.AllianceFlag2 : GUIObjectType.AllianceFlag;
        if (GUIObjectRenderer.ActiveType == newType) return;

        GUIObjectRenderer.ShowObject(newType);
    }

    private void InitStats()
    {
        var user = GetData<UserStatistic>("user");
        UserData userData = user.User;

        IsAllianceVisible = userData.Alliance.Id != 0;

        // The kingdom marker is decided only for other players who have a phantom city. A viewer
        // with no phantom in the same kingdom as the player's home location gets the enemy
        // marking. A viewer whose phantom is in the same kingdom as the player's phantom gets the
        // non-enemy marking. All other cases leave the marker off.
        if (userData.Id != CoreBase.Game.User.Id)
        {
            if (userData.CityPhantom != null)
            {
                if (CoreBase.Game.User.CurrentCity.CityPhantom == null)
                {
                    if (CoreBase.Game.User.CurrentCity.Point.Z == userData.Location.Point.Z)
                    {
                        MarkerIsEnabled = true;
                        IsEnemy = true;
                    }
                }
                else
                {
                    if (CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z == userData.CityPhantom.Point.Z)
                    {
                        MarkerIsEnabled = true;
                        IsEnemy = false;
                    }
                }
            }
        }

        // Rows appear in the order they are added. The alliance row is skipped when the player has
        // no alliance.
        AddChild(new StatsMainBlockItem(Information_AboutOtherPlayers_Dialog.Power, Helper.FormatNumberWithSeparator(userData.PowerTotal, 0, ",", false)), -1);
        if (IsAllianceVisible) AddChild(new StatsMainBlockItem(Information_AboutOtherPlayers_Dialog.Alliance, userData.Alliance.Name), -1);
        // Only the city row is clickable; it navigates to the home location point.
        StatsMainBlockItem item = (StatsMainBlockItem)AddChild(new StatsMainBlockItem(Information_AboutOtherPlayers_Dialog.City, Helper.CoordToUIString(userData.Location.Point, true)), -1);
        item.Click += CityClickHandler;
        // The kingdom row is keyed by Location.KingdomId, while the arrived-from row uses
        // CityPhantom.Point.Z as its key.
        AddChild(new StatsMainBlockItem(Common.Kingdom, CoreBase.Game.KingdomManager.KingdomsById[userData.Location.KingdomId].Name), -1);

        if (userData.CityPhantom != null)
        {
            string kingdom = CoreBase.Game.KingdomManager.KingdomsById[userData.CityPhantom.Point.Z].Name;
            // The kingdom name is wrapped in a colour tag only when the marker is on: one colour
            // for enemy, another otherwise, with [-] closing the tag.
            if (MarkerIsEnabled)
            {
                if (IsEnemy)
                    kingdom = "[FF1C04]"+kingdom+"[-]";
                else
                    kingdom = "[81C422]"+kingdom+"[-]";
            }

            AddChild(new StatsMainBlockItem(KingdomsWar.ArrivedFrom, kingdom), -1);
        }

        AddChild(new StatsMainBlockItem(Information_AboutOtherPlayers_Dialog.VipStatus, user.UserVipLevel > 0 ? Vip_Dialog.Active :Vip_Dialog.Inactive), -1);

        WorldLocationData worldLocationData;
        // The phantom point is used only when the phantom sits in the kingdom currently viewed;
        // otherwise the home point is used.
        if (userData.CityPhantom != null && userData.CityPhantom.Point.Z == KingdomView_v2.Instance.CurrentKingdomId)
            worldLocationData = DataHelper.GetLocationData(userData.CityPhantom.Point);
        else
            worldLocationData = DataHelper.GetLocationData(userData.Location.Point);
        
        bool showDignity = false;
        if (worldLocationData != null)
        {
            // A dignity shows only when the location has one other than NONE with time remaining.
            // A missing location hides it.
            showDignity = worldLocationData.Data.DignityId != DignityId.NONE && worldLocationData.Data.DignityLeftTime > 0;
        }

        DignityIconVisible = showDignity;
        if (showDignity)
        {
            // The title name is indexed by the dignity id cast to int; the image comes from the
            // dignity dictionary entry.
            AddChild(new StatsMainBlockItem(Locations_Dialog.Title, PlaceOfPower_Title_Dialog.Titles_Name[(int) worldLocationData.Data.DignityId].Value), -1);
            SetImage(DignityImageProperty, CoreBase.Game.Dictionary.Dignities[worldLocationData.Data.DignityId].Image, false);
        }
        else DignityImage = null;

        // Only x changes and y and z keep their values. With an alliance x becomes -128, without
        // one -288.
        PlayerIconPosition = new Vector3(IsAllianceVisible ? IconShiftX : IconInitialX, PlayerIconPosition.y, PlayerIconPosition.z);

        Helper.LoadUserAvatar(userData.Photo, AvatarProperty);
    }

    private void InitAllianceCrest()
    {
        if (IsAllianceVisible)
        {
            UserStatistic user = GetData<UserStatistic>("user");
            UserData userData = user.User;

            // The crest is expected as four fields: icon;form;color;effect. Any other field count
            // or any empty field leaves the crest textures unset, and non-numeric fields make
            // Convert.ToInt32 throw.
            var allianceGerb = userData.Alliance.Gerb.Split(';');
            if (allianceGerb.Length == 4)
            {
                string icon = allianceGerb[0];
                string form = allianceGerb[1];
                string color = allianceGerb[2];
                string effect = allianceGerb[3];

                if (icon.Length > 0 && form.Length > 0 && color.Length > 0 && effect.Length > 0)
                {
                    // Stored indices are zero-based and dictionary keys one-based. For example
                    // "2;0;5;1" gives icon key 3 and colour key 6, then form key 1 within that
                    // colour.
                    string iconFile = CoreBase.Game.Dictionary.AllianceCrestsIcons[Convert.ToInt32(icon) + 1].AssetId;
                    SetImage(IconTextureProperty, iconFile, false);

                    var crestColor = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[Convert.ToInt32(color) + 1];
                    string formFile = crestColor.Forms[Convert.ToInt32(form) + 1].AssetId;
                    SetImage(FormTextureProperty, formFile, false);
                }
            }
        }
    }

    private void EnemyAllianceInfoHandler(AllianceData allianceData)
    {
        // Unsubscribe first so one reply opens one panel. The alliance data is passed under the
        // "alliance" key.
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;

        PanelData panelData = new PanelData();
        panelData.Set("alliance", allianceData);

        PanelManager.Instance.OpenPanel(typeof(EnemyAlliancePanel), panelData);
        SoundManager.Instance.PlaySoundByName("alliance", string.Empty);
    }

    public void CityClickHandler()
    {
        var user = GetData<UserStatistic>("user");
        // This always targets the home location, even when the player has a phantom city
        // elsewhere.
        CoreBase.Game.KingdomManager.NavigateToLocation(user.User.Location.Point, true);
    }
}
