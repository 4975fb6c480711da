/*
 * Shows who holds a kingdom's central location: an info text and a location picture, plus the
 * holder's name, clan, crest and avatar when someone holds it. Every value sits in an EZData
 * property that the prefab binds to, so writing a wrapper property is what changes the screen.
 * CreateControls fills the fixed parts once. FrameUpdate recomputes the status line and siege
 * timer every frame from the shared WorldLocation data. Tapping the avatar or the clan subscribes
 * a one-shot handler, sends a request, and opens the player or clan panel when the reply arrives.
 */
using System;
using Data;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class WonderInfoPanelControl : DynamicControl
{
    /// <summary>
    /// Both textures are looked up from the prefab at the end of CreateControls, and only when the
    /// location has a holder; otherwise they stay null.
    /// </summary>
    private UITexture _iconTexture;
    private UITexture _formTexture;
    /// <summary>
    /// Set only on the holder path of CreateControls: _normalShader keeps the icon texture's own
    /// shader, and _lightShader is found by name.
    /// </summary>
    private Shader _lightShader;
    private Shader _normalShader;

    /// <summary>
    /// Each backing store is exposed twice: as the Property object for binding, and as a plain
    /// wrapper whose get and set read or write it.
    /// </summary>
    private readonly EZData.Property<string> _privateAllianceProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateKingNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<bool> _privateEnemyBgProperty = new EZData.Property<bool>();
    private readonly EZData.Property<string> _privateInfoProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateStatusProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateTimeTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<bool> _privateTimerVisibleProperty = new EZData.Property<bool>();
    private readonly EZData.Property<Texture2D> _privateAvatarProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<Texture2D> _privateIconTextureProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<Texture2D> _privateFormTextureProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<Vector3> _privateTimerPositionProperty = new EZData.Property<Vector3>();
    private readonly EZData.Property<Texture2D> _privateLocationImageProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<bool> _privateTopElementsVisibleProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateAvatarEffectEnableProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateAllianceEffectEnableProperty = new EZData.Property<bool>();

    public WonderInfoPanelControl()
        : base("WorldWonder/WonderInfoBlock")
    {
        IsFlexibleHeight = true;
    }

    public EZData.Property<string> AllianceProperty
    {
        get { return _privateAllianceProperty; }
    }

    public string Alliance
    {
        get { return AllianceProperty.GetValue(); }
        set { AllianceProperty.SetValue(value); }
    }

    public EZData.Property<string> KingNameProperty
    {
        get { return _privateKingNameProperty; }
    }

    public string KingName
    {
        get { return KingNameProperty.GetValue(); }
        set { KingNameProperty.SetValue(value); }
    }

    public EZData.Property<bool> EnemyBgProperty
    {
        get { return _privateEnemyBgProperty; }
    }

    public bool EnemyBg
    {
        get { return EnemyBgProperty.GetValue(); }
        set { EnemyBgProperty.SetValue(value); }
    }

    public EZData.Property<string> InfoProperty
    {
        get { return _privateInfoProperty; }
    }

    public string Info
    {
        get { return InfoProperty.GetValue(); }
        set { InfoProperty.SetValue(value); }
    }

    public EZData.Property<string> StatusProperty
    {
        get { return _privateStatusProperty; }
    }

    public string Status
    {
        get { return StatusProperty.GetValue(); }
        set { StatusProperty.SetValue(value); }
    }

    public EZData.Property<string> TimeTextProperty
    {
        get { return _privateTimeTextProperty; }
    }

    public string TimeText
    {
        get { return TimeTextProperty.GetValue(); }
        set { TimeTextProperty.SetValue(value); }
    }

    public EZData.Property<bool> TimerVisibleProperty
    {
        get { return _privateTimerVisibleProperty; }
    }

    public bool TimerVisible
    {
        get { return TimerVisibleProperty.GetValue(); }
        set { TimerVisibleProperty.SetValue(value); }
    }

    public EZData.Property<Texture2D> AvatarProperty
    {
        get { return _privateAvatarProperty; }
    }

    public Texture2D Avatar
    {
        get { return AvatarProperty.GetValue(); }
        set { AvatarProperty.SetValue(value); }
    }

    public EZData.Property<Texture2D> IconTextureProperty
    {
        get { return _privateIconTextureProperty; }
    }

    public Texture2D IconTexture
    {
        get { return IconTextureProperty.GetValue(); }
        set { IconTextureProperty.SetValue(value); }
    }

    public EZData.Property<Texture2D> FormTextureProperty
    {
        get { return _privateFormTextureProperty; }
    }

    public Texture2D FormTexture
    {
        get { return FormTextureProperty.GetValue(); }
        set { FormTextureProperty.SetValue(value); }
    }

    public EZData.Property<Vector3> TimerPositionProperty
    {
        get { return _privateTimerPositionProperty; }
    }

    public Vector3 TimerPosition
    {
        get { return TimerPositionProperty.GetValue(); }
        set { TimerPositionProperty.SetValue(value); }
    }

    public EZData.Property<Texture2D> LocationImageProperty
    {
        get { return _privateLocationImageProperty; }
    }

    public Texture2D LocationImage
    {
        get { return LocationImageProperty.GetValue(); }
        set { LocationImageProperty.SetValue(value); }
    }

    public EZData.Property<bool> TopElementsVisibleProperty
    {
        get { return _privateTopElementsVisibleProperty; }
    }

    public bool TopElementsVisible
    {
        get { return TopElementsVisibleProperty.GetValue(); }
        set { TopElementsVisibleProperty.SetValue(value); }
    }

    public EZData.Property<bool> AvatarEffectEnableProperty
    {
        get { return _privateAvatarEffectEnableProperty; }
    }

    public bool AvatarEffectEnable
    {
        get { return AvatarEffectEnableProperty.GetValue(); }
        set { AvatarEffectEnableProperty.SetValue(value); }
    }

    public EZData.Property<bool> AllianceEffectEnableProperty
    {
        get { return _privateAllianceEffectEnableProperty; }
    }

    public bool AllianceEffectEnable
    {
        get { return AllianceEffectEnableProperty.GetValue(); }
        set { AllianceEffectEnableProperty.SetValue(value); }
    }

    /// <summary>
    /// Subscribes before requesting so the reply cannot arrive unheard. StatisticReceived removes
    /// itself after one reply, and Clean removes it if the panel goes first. This needs a holder,
    /// since it reads UserInLocation.Id.
    /// </summary>
    public void InfoBtnClick()
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= StatisticReceived;
        CoreBase.Game.EnemyManager.StatisticReceived += StatisticReceived;
        CoreBase.Game.EnemyManager.RequestStatistic(UserInLocation.Id);
    }

    /// <summary>
    /// A tap while a server command is pending or a panel is opening is ignored, so no second
    /// request is sent then. EnemyAllianceInfoHandler unsubscribes itself once the clan data
    /// arrives.
    /// </summary>
    public void OnAllianceClick()
    {
        if (Server.BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening)
            return;
        CoreBase.Server.Alliance.AllianceInfo += EnemyAllianceInfoHandler;
        CoreBase.Game.AllianceManager.GetAllianceInfo(UserInLocation.Alliance.Id);
    }

    /// <summary>
    /// The player holding the location, or null when nobody does; CreateControls uses null to hide
    /// the top block.
    /// </summary>
    private UserData UserInLocation
    {
        get { return Data.WorldLocation.Data.User; }
    }

    /// <summary>
    /// True only in BreakAttack and FreeAttack, the two states in which FrameUpdate may show a
    /// countdown.
    /// </summary>
    private bool HasProgress
    {
        get
        {
            return Data.WorldLocation.Data.WonderState == WonderLocationState.BreakAttack
                   || Data.WorldLocation.Data.WonderState == WonderLocationState.FreeAttack;
        }
    }

    /// <summary>
    /// The press start and end methods toggle flags that the prefab binds to a pressed effect on
    /// the avatar and the clan crest.
    /// </summary>
    public void AvatarPressStart()
    {
        AvatarEffectEnable = true;
    }

    public void AvatarPressEnd()
    {
        AvatarEffectEnable = false;
    }

    public void ClanPressStart()
    {
        AllianceEffectEnable = true;
    }

    public void ClanPressEnd()
    {
        AllianceEffectEnable = false;
    }

    /// <summary>
    /// Picks the caption by location state and wraps it in an NGUI color tag closed by [-]. OwnAll
    /// shows the same text and color as Open. Any other state leaves Status unchanged.
    /// </summary>
    protected virtual void SetStatusText()
    {
        switch (Data.WorldLocation.Data.WonderState)
        {
            case WonderLocationState.Open:
                Status = "[24160b]" + Language.Locations_Dialog.Open + "[-]";
                break;
            case WonderLocationState.FreeAttack:
                Status = "[8D0802]" + Language.Locations_Dialog.Siege + "[-]";
                break;
            case WonderLocationState.OwnAll:
                Status = "[24160b]" + Language.Locations_Dialog.Open + "[-]";
                break;
            case WonderLocationState.BreakAttack:
                Status = "[4d730f]" + Language.Locations_Dialog.UnderProtection + "[-]";
                break;
        }
    }

    /// <summary>
    /// The x coordinate is 264 when the timer shows and 345 when it is hidden; y is always -25 and
    /// z is 0.
    /// </summary>
    protected virtual void SetTimerPosition(bool tVisible)
    {
        TimerPosition = new Vector3(tVisible ? 264 : 345, -25f);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Info = Language.PlaceOfPower_Title_Dialog.PlaceOfPowerMostImportantLocationInCenterOfEachKingdomLeaderOfAClanThatOwnsAPlaceOfPowerItIsKonung;
        // The picture is chosen by the kingdom held in the point's Z and is set even when nobody
        // holds the location.
        SetImage(LocationImageProperty, DataHelper.GetWonderByKingdom(Data.WorldLocation.Data.Point.Z).Icon);

        // With no holder, the top block is hidden and the method returns, so name, clan, crest,
        // avatar and the texture and shader lookups are all skipped.
        TopElementsVisible = UserInLocation != null;

        if (UserInLocation == null)
            return;

        KingName = DataHelper.GetUserName(UserInLocation);
        Alliance = "[" + UserInLocation.Alliance.Tag + "] " + UserInLocation.Alliance.Name;

        // EnemyBg is false only when the viewer's clan has the holder's clan id; a viewer in no
        // clan always gets the enemy background.
        EnemyBg = !(Data.User.Alliance != null && UserInLocation.Alliance.Id == Data.User.Alliance.Id);

        LoadArms();
        LoadAvatar();

        // These paths must match the WorldWonder/WonderInfoBlock prefab, because GetComponent is
        // called on whatever Find returns.
        _iconTexture = ContentTransform.Find("Top/Container/AllianceIcon/IconTexture").GetComponent<UITexture>();
        _formTexture = ContentTransform.Find("Top/Container/AllianceIcon/FormTexture").GetComponent<UITexture>();

        _normalShader = _iconTexture.shader;
        _lightShader = Shader.Find("Unlit/Transparent Light Colored");
    }

    /// <summary>
    /// Drops the statistic subscription, so a reply arriving after close does not open the player
    /// panel.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.EnemyManager.StatisticReceived -= StatisticReceived;
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;
    }

    /// <summary>
    /// Example: FreeAttack with 90 seconds left shows the timer at x 264 with
    /// Helper.SecondsToString(90). FreeAttack with 0 seconds, or the Open state, hides the timer at
    /// x 345 and leaves TimeText as it was.
    /// </summary>
    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        
        SetStatusText();

        var secondsLeft = Data.WorldLocation.Data.StateTimeSeconds;
        var tVisible = HasProgress && secondsLeft > 0;
        SetTimerPosition(tVisible);

        TimerVisible = tVisible;

        if (TimerVisible)
            TimeText = Helper.SecondsToString(secondsLeft);
    }

    private void LoadAvatar()
    {
        Helper.LoadUserAvatar(UserInLocation == null ? string.Empty : UserInLocation.Photo, AvatarProperty);
    }

    /// <summary>
    /// Gerb holds four semicolon-separated parts: icon type, form, crest color and form color. Any
    /// other count, or any empty part, leaves both crest textures unset.
    /// </summary>
    private void LoadArms()
    {
        if (UserInLocation == null)
            return;

        string[] parts = UserInLocation.Alliance.Gerb.Split(';');
        if (parts.Length != 4)
            return;

        string iconType = parts[0];
        string form = parts[1];
        string crestColor = parts[2];
        string formColor = parts[3];

        // Each part is parsed with Convert.ToInt32 and shifted by one to make the dictionary key.
        // For example, "2;0;5;1" gives icon key 3, crest color key 6 and, among that color's
        // forms, form key 1. The form color is only checked for being non-empty.
        if (iconType.Length > 0 && form.Length > 0 && crestColor.Length > 0 && formColor.Length > 0)
        {
            string iconAssetId = CoreBase.Game.Dictionary.AllianceCrestsIcons[Convert.ToInt32(iconType) + 1].AssetId;
            SetImage(IconTextureProperty, iconAssetId);

            var color = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[Convert.ToInt32(crestColor) + 1];
            var formAssetId = color.Forms[Convert.ToInt32(form) + 1].AssetId;
            SetImage(FormTextureProperty, formAssetId);
        }
    }

    /// <summary>
    /// Unsubscribes first so only the first reply opens a panel, then passes the statistic to
    /// EnemyPlayerPanel under "user".
    /// </summary>
    private void StatisticReceived(UserStatistic statistic)
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= StatisticReceived;

        var panelData = new PanelData();
        panelData.Set("user", statistic);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), panelData, openDelay: -1);
    }

    /// <summary>
    /// One-shot reply to the clan request: it unsubscribes, opens EnemyAlliancePanel with the data
    /// under "alliance", and plays the alliance sound.
    /// </summary>
    private void EnemyAllianceInfoHandler(AllianceData aInfo)
    {
        CoreBase.Server.Alliance.AllianceInfo -= EnemyAllianceInfoHandler;

        var panelData = new PanelData();
        panelData.Set("alliance", aInfo);
        PanelManager.Instance.OpenPanel(typeof(EnemyAlliancePanel), panelData, openDelay: -1);

        SoundManager.Instance.PlaySoundByName("alliance");
    }
}
