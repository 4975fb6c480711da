using Dialogs;
/*
 * Keeps the game's top bar in step with player, hero and view state by writing into Property
 * objects that the layout binds to. Init subscribes to the game's managers, the view switcher and
 * the panel manager, and starts a loop that refreshes the premium time every second; each event
 * recomputes only its part of the bar, such as level and experience, energy, power or premium
 * time. View changes set State, reset fullscreen and, off the city view, wire position events from
 * KingdomView_v2 so the bar can show the current coordinates and a fading distance arrow toward
 * home. Two flags, _isFullScreen and _fullscreenBtnClicked, are shared by the button, the panel
 * events and view changes, so a fullscreen request made with panels open comes back once the last
 * panel closes. Subclasses decide when home counts as on screen and can change the fades.
 */
using System.Collections;
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

/// <summary>
/// Subclasses must supply IsHomeVisible and can override the click sound, the position text, the
/// hide hooks and the per-step fade hooks; the rest is shared.
/// </summary>
public abstract class UpPanel : OutdoorMapControl
{
    /// <summary>
    /// Each field below is exposed twice: an XxxProperty getter returns the Property object itself,
    /// and a plain property reads and writes its value through GetValue and SetValue.
    /// </summary>
    private readonly Property<string> _privateRatingTextProperty = new Property<string>();
    private readonly Property<int> _privateStateProperty = new Property<int>();
    private readonly Property<bool> _privateKingdomsViewResPanelEnableProperty = new Property<bool>();
    private readonly Property<bool> _privateDistanceVisibleProperty = new Property<bool>();
    private readonly Property<string> _privateDistanceLabelProperty = new Property<string>();
    private readonly Property<GameObject> _privateDistanceGameObjectProperty = new Property<GameObject>();
    private readonly Property<bool> _privateIsEnergyFullProperty = new Property<bool>();
    private readonly Property<bool> _privateFullStateVisibleProperty = new Property<bool>();
    private readonly Property<int> _privateCityWorldCloseButtonVisibilityProperty = new Property<int>();
    private readonly Property<GameObject> _privateUpPanelMovableProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateBottomPanelMovableProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateTweenPositionStartProperty = new Property<GameObject>();
    private readonly Property<Texture2D> _privateHeroAvatarProperty = new Property<Texture2D>();
    private readonly Property<string> _privatePlayerVipStatusTypeProperty = new Property<string>();
    private readonly Property<string> _privatePlayerVipStatusTimeLeftProperty = new Property<string>();
    private readonly Property<int> _privatePlayerVipStatusBackgroundProperty = new Property<int>();
    private readonly Property<int> _privatePlayerVipStatusProperty = new Property<int>();
    private readonly Property<string> _privatePlayerRatingValueProperty = new Property<string>();
    private readonly Property<string> _privatePlayerLevelValueProperty = new Property<string>();
    private readonly Property<string> _privateCurrentPositionProperty = new Property<string>();
    private readonly Property<string> _privatePlayerRatingTextProperty = new Property<string>();
    private readonly Property<string> _privateCurrentKingdomNameProperty = new Property<string>();
    private readonly Property<float> _privateExpSliderValueProperty = new Property<float>();
    private readonly Property<string> _privatePlayerNameProperty = new Property<string>();
    private readonly Property<string> _privateExpTextProperty = new Property<string>();
    private readonly Property<bool> _privateLocationProperty = new Property<bool>();
    private readonly Property<bool> _privateOutdoorSmallPanelVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateFullscreenIsOnProperty = new Property<bool>();
    private readonly Property<string> _privateKingdomsMapCaptionProperty = new Property<string>();
    private readonly Property<Vector3> _privateControlPanelPositionProperty = new Property<Vector3>();
    private readonly Property<Vector3> _privateKingdomsControlPanelPositionProperty = new Property<Vector3>();
    private readonly Property<bool> _privateKingdomViewHomeKingdomProperty = new Property<bool>();
    private readonly Property<string> _privatePlayerEnergyValueProperty = new Property<string>();
    private readonly Property<float> _privateEnergySliderValueProperty = new Property<float>();

    /// <summary>
    /// The actual fullscreen state; FullscreenIsOn is copied from it in TurnFullscreenOnOff and
    /// ViewChangedHandler, while UpdateState clears this field directly.
    /// </summary>
    private bool _isFullScreen;
    /// <summary>
    /// Stays false until the first premium-status change event, so the one-second loop skips the
    /// premium time until then; GameStoppedHandler clears it again.
    /// </summary>
    private bool _initVip;
    /// <summary>
    /// Path of the avatar texture now loaded, compared on each hero refresh so the texture is only
    /// reloaded, and the old one unloaded, when the skin icon changes.
    /// </summary>
    private string _lastHeroPath;
    /// <summary>
    /// Records that the player asked for fullscreen with the button; while it is set, closing the
    /// last panel switches fullscreen back on.
    /// </summary>
    private bool _fullscreenBtnClicked;
    public bool FullscreenBtnClicked
    {
        get { return _fullscreenBtnClicked; }
    }

    public Property<string> RatingTextProperty
    {
        get { return _privateRatingTextProperty; }
    }


    public string RatingText
    {
        get { return RatingTextProperty.GetValue(); }
        set { RatingTextProperty.SetValue(value); }
    }

    public Property<int> StateProperty
    {
        get { return _privateStateProperty; }
    }


    /// <summary>
    /// Set only in UpdateState: 0 for the city view or when a panel hides the scene, 1 for the
    /// world map, 2 for the kingdoms map.
    /// </summary>
    public int State
    {
        get { return StateProperty.GetValue(); }
        set { StateProperty.SetValue(value); }
    }

    public Property<bool> KingdomsViewResPanelEnableProperty
    {
        get { return _privateKingdomsViewResPanelEnableProperty; }
    }


    public bool KingdomsViewResPanelEnable
    {
        get { return KingdomsViewResPanelEnableProperty.GetValue(); }
        set { KingdomsViewResPanelEnableProperty.SetValue(value); }
    }

    public Property<bool> DistanceVisibleProperty
    {
        get { return _privateDistanceVisibleProperty; }
    }


    public bool DistanceVisible
    {
        get { return DistanceVisibleProperty.GetValue(); }
        set { DistanceVisibleProperty.SetValue(value); }
    }

    public Property<string> DistanceLabelProperty
    {
        get { return _privateDistanceLabelProperty; }
    }


    public string DistanceLabel
    {
        get { return DistanceLabelProperty.GetValue(); }
        set { DistanceLabelProperty.SetValue(value); }
    }

    public Property<GameObject> DistanceGameObjectProperty
    {
        get { return _privateDistanceGameObjectProperty; }
    }


    /// <summary>
    /// Must carry a UIWidget and a child named DistanceArrow; position updates skip the distance
    /// logic entirely while this is null.
    /// </summary>
    public GameObject DistanceGameObject
    {
        get { return DistanceGameObjectProperty.GetValue(); }
        set { DistanceGameObjectProperty.SetValue(value); }
    }

    public Property<bool> IsEnergyFullProperty
    {
        get { return _privateIsEnergyFullProperty; }
    }


    public bool IsEnergyFull
    {
        get { return IsEnergyFullProperty.GetValue(); }
        set { IsEnergyFullProperty.SetValue(value); }
    }

    public Property<bool> FullStateVisibleProperty
    {
        get { return _privateFullStateVisibleProperty; }
    }


    public bool FullStateVisible
    {
        get { return FullStateVisibleProperty.GetValue(); }
        set { FullStateVisibleProperty.SetValue(value); }
    }

    public Property<int> CityWorldCloseButtonVisibilityProperty
    {
        get { return _privateCityWorldCloseButtonVisibilityProperty; }
    }


    /// <summary>
    /// Set to 1 in the city view and to 2 on the world or kingdoms map.
    /// </summary>
    public int CityWorldCloseButtonVisibility
    {
        get { return CityWorldCloseButtonVisibilityProperty.GetValue(); }
        set { CityWorldCloseButtonVisibilityProperty.SetValue(value); }
    }

    public Property<GameObject> UpPanelMovableProperty
    {
        get { return _privateUpPanelMovableProperty; }
    }


    public GameObject UpPanelMovable
    {
        get { return UpPanelMovableProperty.GetValue(); }
        set { UpPanelMovableProperty.SetValue(value); }
    }

    public Property<GameObject> BottomPanelMovableProperty
    {
        get { return _privateBottomPanelMovableProperty; }
    }


    public GameObject BottomPanelMovable
    {
        get { return BottomPanelMovableProperty.GetValue(); }
        set { BottomPanelMovableProperty.SetValue(value); }
    }

    public Property<GameObject> TweenPositionStartProperty
    {
        get { return _privateTweenPositionStartProperty; }
    }


    public GameObject TweenPositionStart
    {
        get { return TweenPositionStartProperty.GetValue(); }
        set { TweenPositionStartProperty.SetValue(value); }
    }

    public Property<Texture2D> HeroAvatarProperty
    {
        get { return _privateHeroAvatarProperty; }
    }


    public Texture2D HeroAvatar
    {
        get { return HeroAvatarProperty.GetValue(); }
        set { HeroAvatarProperty.SetValue(value); }
    }

    public Property<string> PlayerVipStatusTypeProperty
    {
        get { return _privatePlayerVipStatusTypeProperty; }
    }


    public string PlayerVipStatusType
    {
        get { return PlayerVipStatusTypeProperty.GetValue(); }
        set { PlayerVipStatusTypeProperty.SetValue(value); }
    }

    public Property<string> PlayerVipStatusTimeLeftProperty
    {
        get { return _privatePlayerVipStatusTimeLeftProperty; }
    }


    public string PlayerVipStatusTimeLeft
    {
        get { return PlayerVipStatusTimeLeftProperty.GetValue(); }
        set { PlayerVipStatusTimeLeftProperty.SetValue(value); }
    }

    public Property<int> PlayerVipStatusBackgroundProperty
    {
        get { return _privatePlayerVipStatusBackgroundProperty; }
    }


    public int PlayerVipStatusBackground
    {
        get { return PlayerVipStatusBackgroundProperty.GetValue(); }
        set { PlayerVipStatusBackgroundProperty.SetValue(value); }
    }

    public Property<int> PlayerVipStatusProperty
    {
        get { return _privatePlayerVipStatusProperty; }
    }


    /// <summary>
    /// Whole seconds of premium time left, truncated from the float remaining time.
    /// </summary>
    public int PlayerVipStatus
    {
        get { return PlayerVipStatusProperty.GetValue(); }
        set { PlayerVipStatusProperty.SetValue(value); }
    }

    public Property<string> PlayerRatingValueProperty
    {
        get { return _privatePlayerRatingValueProperty; }
    }


    public string PlayerRatingValue
    {
        get { return PlayerRatingValueProperty.GetValue(); }
        set { PlayerRatingValueProperty.SetValue(value); }
    }

    public Property<string> PlayerLevelValueProperty
    {
        get { return _privatePlayerLevelValueProperty; }
    }


    public string PlayerLevelValue
    {
        get { return PlayerLevelValueProperty.GetValue(); }
        set { PlayerLevelValueProperty.SetValue(value); }
    }

    public Property<string> CurrentPositionProperty
    {
        get { return _privateCurrentPositionProperty; }
    }


    public string CurrentPosition
    {
        get { return CurrentPositionProperty.GetValue(); }
        set { CurrentPositionProperty.SetValue(value); }
    }

    public Property<string> PlayerRatingTextProperty
    {
        get { return _privatePlayerRatingTextProperty; }
    }


    public string PlayerRatingText
    {
        get { return PlayerRatingTextProperty.GetValue(); }
        set { PlayerRatingTextProperty.SetValue(value); }
    }

    public Property<string> CurrentKingdomNameProperty
    {
        get { return _privateCurrentKingdomNameProperty; }
    }


    public string CurrentKingdomName
    {
        get { return CurrentKingdomNameProperty.GetValue(); }
        set { CurrentKingdomNameProperty.SetValue(value); }
    }

    public Property<float> ExpSliderValueProperty
    {
        get { return _privateExpSliderValueProperty; }
    }


    public float ExpSliderValue
    {
        get { return ExpSliderValueProperty.GetValue(); }
        set { ExpSliderValueProperty.SetValue(value); }
    }

    public Property<string> PlayerNameProperty
    {
        get { return _privatePlayerNameProperty; }
    }


    /// <summary>
    /// InitHeroBlock fills this with the hero's experience, formatted with separators, or with the
    /// maximum-level text.
    /// </summary>
    public string PlayerName
    {
        get { return PlayerNameProperty.GetValue(); }
        set { PlayerNameProperty.SetValue(value); }
    }

    public Property<string> ExpTextProperty
    {
        get { return _privateExpTextProperty; }
    }


    public string ExpText
    {
        get { return ExpTextProperty.GetValue(); }
        set { ExpTextProperty.SetValue(value); }
    }

    public Property<bool> LocationProperty
    {
        get { return _privateLocationProperty; }
    }


    /// <summary>
    /// True in the city view and false on the world or kingdoms map.
    /// </summary>
    public bool Location
    {
        get { return LocationProperty.GetValue(); }
        set { LocationProperty.SetValue(value); }
    }

    public Property<bool> OutdoorSmallPanelVisibleProperty
    {
        get { return _privateOutdoorSmallPanelVisibleProperty; }
    }


    public bool OutdoorSmallPanelVisible
    {
        get { return OutdoorSmallPanelVisibleProperty.GetValue(); }
        set { OutdoorSmallPanelVisibleProperty.SetValue(value); }
    }

    public Property<bool> FullscreenIsOnProperty
    {
        get { return _privateFullscreenIsOnProperty; }
    }


    public bool FullscreenIsOn
    {
        get { return FullscreenIsOnProperty.GetValue(); }
        set { FullscreenIsOnProperty.SetValue(value); }
    }

    public Property<string> KingdomsMapCaptionProperty
    {
        get { return _privateKingdomsMapCaptionProperty; }
    }


    public string KingdomsMapCaption
    {
        get { return KingdomsMapCaptionProperty.GetValue(); }
        set { KingdomsMapCaptionProperty.SetValue(value); }
    }

    public Property<Vector3> ControlPanelPositionProperty
    {
        get { return _privateControlPanelPositionProperty; }
    }


    /// <summary>
    /// Only the y component is ever changed, to 0 in fullscreen or -54 otherwise; x and z are
    /// carried over.
    /// </summary>
    public Vector3 ControlPanelPosition
    {
        get { return ControlPanelPositionProperty.GetValue(); }
        set { ControlPanelPositionProperty.SetValue(value); }
    }

    public Property<Vector3> KingdomsControlPanelPositionProperty
    {
        get { return _privateKingdomsControlPanelPositionProperty; }
    }


    public Vector3 KingdomsControlPanelPosition
    {
        get { return KingdomsControlPanelPositionProperty.GetValue(); }
        set { KingdomsControlPanelPositionProperty.SetValue(value); }
    }

    public Property<bool> KingdomViewHomeKingdomProperty
    {
        get { return _privateKingdomViewHomeKingdomProperty; }
    }


    /// <summary>
    /// Every kingdom change sets this to whether the kingdom holds the player's current city; while
    /// it is false, position changes hide the distance instead of updating it.
    /// </summary>
    public bool KingdomViewHomeKingdom
    {
        get { return KingdomViewHomeKingdomProperty.GetValue(); }
        set { KingdomViewHomeKingdomProperty.SetValue(value); }
    }

    public Property<string> PlayerEnergyValueProperty
    {
        get { return _privatePlayerEnergyValueProperty; }
    }


    public string PlayerEnergyValue
    {
        get { return PlayerEnergyValueProperty.GetValue(); }
        set { PlayerEnergyValueProperty.SetValue(value); }
    }

    public Property<float> EnergySliderValueProperty
    {
        get { return _privateEnergySliderValueProperty; }
    }


    public float EnergySliderValue
    {
        get { return EnergySliderValueProperty.GetValue(); }
        set { EnergySliderValueProperty.SetValue(value); }
    }

    public bool IsFullscreen
    {
        get { return _isFullScreen; }
    }

    /// <summary>
    /// Does nothing while a panel is opening. Otherwise the click flag flips, but if fullscreen is
    /// already on, this click turns it off, so the flag is forced back to false. Example: not
    /// fullscreen with the flag false gives flag true and fullscreen on; fullscreen with the flag
    /// true gives flag false and fullscreen off.
    /// </summary>
    public void FullScreenBtnClick()
    {
        if (PanelManager.Instance.IsPanelOpening)
        {
            return;
        }
        _fullscreenBtnClicked = !_fullscreenBtnClicked;
        if (_isFullScreen)
        {
            _fullscreenBtnClicked = false;
        }
        PlayerClickSound();
        // With no off or on argument, TurnFullscreenOnOff inverts the current state.
        TurnFullscreenOnOff(false);
    }

    /// <summary>
    /// All five buy buttons go through OpenBuyResource, which ignores clicks in fullscreen, while a
    /// panel is opening, or when the same resource shop is already active.
    /// </summary>
    public void OpenBuyFood()
    {
        OpenBuyResource(ItemType.Food);
    }

    public void OpenBuyWood()
    {
        OpenBuyResource(ItemType.Wood);
    }

    public void OpenBuyStone()
    {
        OpenBuyResource(ItemType.Stone);
    }

    public void OpenBuyIron()
    {
        OpenBuyResource(ItemType.Iron);
    }

    /// <summary>
    /// The silver button opens the shop for ItemType.Gold.
    /// </summary>
    public void OpenBuySilver()
    {
        OpenBuyResource(ItemType.Gold);
    }

    /// <summary>
    /// Opens the first PalaceWarrior building found in the player's current city; if the city has
    /// none, an alert with a back action is shown instead.
    /// </summary>
    public void HeroAvatarClick()
    {
        PlayerClickSound();
        // open warrior chamber
        SoundManager.Instance.PlaySoundByBuildingId(DictionaryInfo.BuildingType.PalaceWarrior);
        List<BuildingData> buildings = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.PalaceWarrior,
            CoreBase.Game.User.CurrentCityId);
        if (buildings.Count == 0)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, "Здание Чертог Воина не построено.Х",
                PanelManager.Back, Language.Common.Back);
            return;
        }

        // Only the first building of the type is used, even if the city holds several.
        BuildingData warriorChamberData = buildings[0];
        PanelManager.OpenBuildingPanel(warriorChamberData, 1, 0, -1);
    }

    public void LeaderboardClickHandler()
    {
        PanelManager.ShowRatings();
    }

    /// <summary>
    /// Same lookup as HeroAvatarClick but for the Castle, and the building panel is opened through
    /// PanelData with tab index 1 instead of OpenBuildingPanel.
    /// </summary>
    public void PowerClickHandler()
    {
        PlayerClickSound();

        List<BuildingData> castles = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.Castle,
            CoreBase.Game.User.CurrentCityId);
        if (castles.Count == 0)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, "Здание Дворец не построено.Х",
                PanelManager.Back, Language.Common.Back);
            return;
        }

        BuildingData buildingData = castles[0];
        var panelData = new PanelData();
        panelData.CityId = buildingData.CityId;
        panelData.PlacementId = buildingData.PlacementId;
        panelData.Set("buildingData", buildingData);
        panelData.Set("tabIndex", 1);
        PanelManager.Instance.OpenPanel(typeof (BuildingPanel), panelData, -1);
    }

    public void OpenVipStatusPanel()
    {
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<VipAccountPanel>(), null, -1);
    }

    /// <summary>
    /// Ignored in fullscreen, while a panel is opening, and when the bank is already the active
    /// panel, so repeated clicks do not open it again.
    /// </summary>
    public void BankBtnClick()
    {
        if (_isFullScreen || PanelManager.Instance.IsPanelOpening)
        {
            return;
        }
        if (PanelManager.Instance.ActivePanel is BankPanel)
        {
            return;
        }
        PanelManager.OpenBankWithoutTrigger(0, false);
    }

    /// <summary>
    /// Centres the kingdom view on the home city's point, then steps back from the current panel.
    /// </summary>
    public void GoToUserCity()
    {
        PlayerClickSound();
        KingdomView_v2.ShowLocation(CoreBase.Game.User.CurrentCity.Point);
        PanelManager.Back();
    }

    public void ShowBookmarksPanel()
    {
        PlayerClickSound();
        PanelManager.OpenBookmarksPanel(false);
    }

    public void ShowNavigatorPanel()
    {
        PlayerClickSound();
        PanelManager.OpenNavigation();
    }

    /// <summary>
    /// Closing every panel first leaves the dialog as the only panel, the case that the visibility
    /// rule in PanelOpenedHandler treats like no panel while fullscreen is on.
    /// </summary>
    public void ShowGoToPositionDialog()
    {
        PlayerClickSound();
        PanelManager.CloseAll();
        PanelManager.ShowGoToPositionDialog();
    }

    public void FindKingdom()
    {
        PanelManager.Instance.OpenPanel(typeof (KingdomFindDialog), null, -1);
    }

    /// <summary>
    /// Points the kingdoms map at the kingdom that holds the player's current city.
    /// </summary>
    public void HomeKingdom()
    {
        KingdomsView.Instance.LookAtKingdom(CoreBase.Game.User.CurrentCity.KingdomId);
    }

    /// <summary>
    /// Resets the bar to its start values, starts the one-second loop and subscribes to every event
    /// the bar reacts to. Handlers are added with += and are not removed here, so each further Init
    /// call adds another set of handlers and another loop.
    /// </summary>
    public override void Init()
    {
        base.Init();

        _isFullScreen = false;
        _fullscreenBtnClicked = false;
        OutdoorSmallPanelVisible = true;
        PlayerLevelValue = "1";
        State = 0;

        // The loop runs on CoreBase.Game rather than on this control, so it keeps running whatever
        // happens to this object.
        CoreBase.Game.StartCoroutine(UpdateFrameCoroutine());
        CoreBase.Game.CityManager.CityChanged += ChangeUpPanelParametersHandler;
        CoreBase.Game.VipStatusManager.Changed += VipStatusChangedHandler;
        CoreBase.Game.HeroManager.HeroChanged += HeroChangedHandler;
        CoreBase.Game.HeroManager.HeroSpellPowerChanged += HeroSpellPowerChangedHandler;
        ViewSwitcher.Instance.Changed += ViewChangedHandler;
        PanelManager.Instance.PanelClosed += PanelClosedHandler;
        PanelManager.Instance.PanelOpened += PanelOpenedHandler;
        CoreBase.Game.HeroManager.HeroLevelChanged += HeroLevelChangedHandler;
        CoreBase.Game.HeroManager.HeroXpChanged += HeroXpChangedHandler;
        CoreBase.Game.UserManager.UserChanged += UserChangedHandler;
        CoreBase.Game.GameStopped += GameStoppedHandler;
        // Sets the first State from whatever view is active when Init runs.
        UpdateState();
    }

    /// <summary>
    /// The off argument wins over on; with neither, the state toggles. outterClick clears the
    /// button flag so that closing panels later does not bring fullscreen back. Example:
    /// PanelClosedHandler passes forced true and on true, which sets fullscreen on whatever it was.
    /// </summary>
    public void TurnFullscreenOnOff(bool forced, bool off = false, bool on = false, bool outterClick = false)
    {
        if (off)
        {
            _isFullScreen = false;
        }
        else if (on)
        {
            _isFullScreen = true;
        }
        else
        {
            _isFullScreen = !_isFullScreen;
        }

        if (outterClick)
        {
            _fullscreenBtnClicked = false;
        }

        FullscreenIsOn = _isFullScreen;
        // The forced argument is passed straight on to the panel manager with the new state.
        PanelManager.Instance.OutdoorFullscreen(_isFullScreen, forced);
    }

    /// <summary>
    /// Refreshes the power value, the avatar, the experience text and then the level and slider,
    /// all read from the hero of the current city.
    /// </summary>
    private void InitHeroBlock()
    {
        UpdateRatingValue();

        HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
        string skinIcon = DataHelper.GetHeroSkinIcon(hero);

        // On the first call _lastHeroPath is still null, so any icon path triggers a load; the
        // previous path is unloaded before the new load begins.
        if (skinIcon != _lastHeroPath)
        {
            Bundles.Textures.UnloadAsset(_lastHeroPath, UnloadType.NormalSkipUnload);
            _lastHeroPath = skinIcon;
            // The texture arrives through the callback, so HeroAvatar changes after the load
            // finishes, not during this call.
            Bundles.Textures.Load(new LoadWaiter<Texture2D>
            {
                sender = this,
                Callback = texture => HeroAvatar = texture
            }, _lastHeroPath);
        }

        DictionaryInfo.HeroLevel level;
        // A missing entry for the next level means the hero is at the top level.
        if (!CoreBase.Game.Dictionary.HeroLevels.TryGetValue(hero.Level + 1, out level))
        {
            // maximum level hero
            PlayerName = Language.Common.Maximum;
        }
        else
        {
            PlayerName = Helper.FormatNumberWithSeparator(hero.Xp, 0);
        }
        UpdateLevelValue();
    }

    private void UpdateRatingValue()
    {
        PlayerRatingValue = Helper.FormatNumberWithSeparator(CoreBase.Game.User.Power, 0);
    }

    /// <summary>
    /// The slider compares the hero's experience with the Xp of the next level's entry; at the top
    /// level it is pinned full with empty text. Example: experience 250 and a next-level Xp of 1000
    /// give 0.25 and "250/1000".
    /// </summary>
    private void UpdateLevelValue()
    {
        HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
        PlayerLevelValue = hero.Level.ToString();

        if (!CoreBase.Game.Dictionary.HeroLevels.ContainsKey(hero.Level + 1))
        {
            // maximum level hero
            ExpSliderValue = 1;
            ExpText = string.Empty;
        } else
        { 
            DictionaryInfo.HeroLevel current = CoreBase.Game.Dictionary.HeroLevels[hero.Level + 1];
            // The cast applies to hero.Xp before dividing, so the quotient stays fractional even
            // when both values are integers.
            ExpSliderValue = (float) hero.Xp/current.Xp;
            ExpText = string.Format("{0}/{1}", hero.Xp, current.Xp);
        }
    }

    /// <summary>
    /// Ratio of spell power to its maximum decides what the label shows. Example: 30 of 60 gives
    /// 0.5, so the label shows the restore time; 60 of 60 gives 1, so energy counts as full and the
    /// label shows the amount. Because the division is done in float, a maximum of 0 gives
    /// infinity, which counts as full, or NaN when power is also 0, which does not.
    /// </summary>
    private void UpdateEnergyValue()
    {
        HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
        EnergySliderValue = hero.SpellPower/(float) hero.SpellPowerMax;
        if (EnergySliderValue >= 1)
        {
            IsEnergyFull = true;
            PlayerEnergyValue = Helper.ConvertIntNumberToString(hero.SpellPower);
        } else
        {
            IsEnergyFull = false;
            PlayerEnergyValue = Helper.SecondsToString(hero.SpellPowerRestoreTime, " ");
        }
    }

    /// <summary>
    /// Does nothing if there is no KingdomView_v2. In the city view it unsubscribes from the map's
    /// kingdom and position events; on the maps it subscribes and pushes the current kingdom and
    /// target point straight away.
    /// </summary>
    private void UpdateOutdoorPosition()
    {
        if (KingdomView_v2.Instance == null)
        {
            return;
        }
        if (ViewSwitcher.Instance.CurrentViewType == GUILocationType.City)
        {
            KingdomView_v2.Instance.KingdomChanged -= Instance_KingdomChanged;
            KingdomView_v2.Instance.PositionChanged -= Instance_PositionChanged;
        }
        else
        {
            KingdomView_v2.Instance.KingdomChanged -= Instance_KingdomChanged;
            KingdomView_v2.Instance.PositionChanged -= Instance_PositionChanged;
            KingdomView_v2.Instance.KingdomChanged += Instance_KingdomChanged;
            KingdomView_v2.Instance.PositionChanged += Instance_PositionChanged;
            int kingdomId = KingdomView_v2.Instance.CurrentKingdomId;
            // Calling the handlers directly fills the name, coordinates and arrow at once, before
            // the map fires any event.
            Instance_KingdomChanged(kingdomId);
            Instance_PositionChanged(KingdomView_v2.Instance.TargetLocationPoint);
        }
    }

    /// <summary>
    /// Every kingdom change marks whether the view shows the kingdom of the player's current city;
    /// an id missing from KingdomsById shows "Undefined".
    /// </summary>
    private void Instance_KingdomChanged(int kingdomId)
    {
        Point home = GetCityPoint();
        KingdomViewHomeKingdom = home != null && home.Z == kingdomId;

        CurrentKingdomName = CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(kingdomId)
            ? CoreBase.Game.KingdomManager.KingdomsById[kingdomId].Name
            : "Undefined";
    }

    /// <summary>
    /// Hook for hiding the distance once home is on screen and the widget has faded to zero.
    /// </summary>
    protected virtual void HideDistance()
    {
        DistanceVisible = false;
    }

    /// <summary>
    /// Runs every time the distance is shown; empty here. Subclasses can use it to start
    /// HideDistanceCoroutine through the protected field.
    /// </summary>
    protected virtual void RunHideDistanceAnimation()
    {
    }

    /// <summary>
    /// Updates the coordinate text, then, when the home city is off screen, shows its distance and
    /// turns the arrow. A null position or home point leaves everything unchanged, coordinates
    /// included.
    /// </summary>
    private void Instance_PositionChanged(Point position)
    {
        var home = GetCityPoint();
        if (position == null || home == null)
        {
            return;
        }

        CurrentPosition = GetCurrentPosition(position);

        if (!KingdomViewHomeKingdom)
        {
            DistanceVisible = false;
            return;
        }

        if (DistanceGameObject == null)
        {
            return;
        }

        // The home point is converted to view coordinates for IsHomeVisible; the distance itself
        // is measured between map points.
        Vector2 homeCoords = KingdomView_v2.Instance.GetCoords(home);
        bool isVisible = IsHomeVisible(homeCoords);
        // Home off screen starts the fade-in; home on screen starts the quick fade-out.
        UpdateVisible(!isVisible);

        if (isVisible)
        {
            // The distance is only marked hidden once the fade-out has brought alpha to zero or
            // below.
            if (DistanceGameObject.GetComponent<UIWidget>().alpha <= 0)
            {
                HideDistance();
            }
        } else
        {
            DistanceVisible = true;
            // The distance is rounded to the nearest whole number and put into the localized
            // format string.
            DistanceLabel = string.Format(Language.WatchTower_Dialog.League, Mathf.RoundToInt(home.DistanceTo(position)));
            RunHideDistanceAnimation();
            // k and b are the x and y offsets from home to the current position; Atan2 turns them
            // into a direction in degrees, and the arrow is turned by its negative about the z
            // axis. Example: home at (10, 0) and position at (10, 5) give k 0, b 5, angle 90, and
            // an arrow rotation of -90 degrees.
            int k = position.X - home.X;
            int b = position.Y - home.Y;
            float angle = Mathf.Atan2(b, k)*Mathf.Rad2Deg;
            DistanceGameObject.transform.FindChild("DistanceArrow").rotation = Quaternion.AngleAxis(-angle, Vector3.forward);
        }
    }

    /// <summary>
    /// Receives the home city in view coordinates from KingdomView_v2.GetCoords; true means home is
    /// on screen and the distance should fade out.
    /// </summary>
    protected abstract bool IsHomeVisible(Vector2 globalCityPoint);


    /// <summary>
    /// Returns null when there is no user or current city, which makes position updates return
    /// early.
    /// </summary>
    private static Point GetCityPoint()
    {
        User user = CoreBase.Game.User;
        if (user == null || user.CurrentCity == null)
        {
            return null;
        }
        return user.CurrentCity.Point;
    }

    /// <summary>
    /// True asks for the fade-in, false for the quick fade-out; each branch stops the other
    /// coroutine first, so at most one of the two runs. Both are started and stopped on
    /// PanelManager.Instance, because a coroutine must be stopped on the same behaviour that
    /// started it.
    /// </summary>
    private void UpdateVisible(bool visible)
    {
        if (visible)
        {
            if (_quickhideDistanceCoroutine != null)
            {
                PanelManager.Instance.StopCoroutine(_quickhideDistanceCoroutine);
            }
            _quickhideDistanceCoroutine = null;
            // No new fade-in starts while one is already running or when the widget is already
            // fully opaque.
            if (_showDistanceCoroutine == null && DistanceGameObject.GetComponent<UIWidget>().alpha < 1)
            {
                _showDistanceCoroutine = ShowDistanceCoroutine();
                PanelManager.Instance.StartCoroutine(_showDistanceCoroutine);
            }
        } else
        {
            if (_showDistanceCoroutine != null)
            {
                PanelManager.Instance.StopCoroutine(_showDistanceCoroutine);
            }
            _showDistanceCoroutine = null;
            if (_quickhideDistanceCoroutine == null)
            {
                _quickhideDistanceCoroutine = QuickHideDistanceCoroutine();
                PanelManager.Instance.StartCoroutine(_quickhideDistanceCoroutine);
            }
        }
    }

    /// <summary>
    /// Runs once, after the 0.1 second delay and before the fade-in loop.
    /// </summary>
    protected virtual void ShowDistanceCoroutine_ResetObjects()
    {
    }

    /// <summary>
    /// Runs once per frame until alpha reaches 1; overrides must raise alpha or the loop never
    /// ends. At 0.05 per frame a fade from 0 takes about 20 frames.
    /// </summary>
    protected virtual void ShowDistanceCoroutine_ChangeObjects()
    {
        DistanceGameObject.GetComponent<UIWidget>().alpha += 0.05f;
    }

    protected virtual string GetCurrentPosition(Point position)
    {
        return Helper.CoordToUIString(position);
    }

    /// <summary>
    /// Waits 0.1 seconds so that quick back-and-forth requests can cancel it, then fades the widget
    /// in through the hooks.
    /// </summary>
    private IEnumerator ShowDistanceCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        ShowDistanceCoroutine_ResetObjects();
        while (DistanceGameObject.GetComponent<UIWidget>().alpha < 1)
        {
            ShowDistanceCoroutine_ChangeObjects();
            yield return null;
        }
        PanelManager.Instance.StopCoroutine(_showDistanceCoroutine);
        // Clearing the field lets UpdateVisible start a new fade-in later.
        _showDistanceCoroutine = null;
    }

    /// <summary>
    /// Nothing in this class starts this coroutine; it is only stopped and cleared here. Whoever
    /// starts HideDistanceCoroutine must store it in this field and start it on
    /// PanelManager.Instance for those stop calls to match.
    /// </summary>
    protected IEnumerator _hideDistanceCoroutine;
    private IEnumerator _quickhideDistanceCoroutine;
    private IEnumerator _showDistanceCoroutine;

    /// <summary>
    /// Leaves the distance fully shown for 5 seconds, then lowers alpha by 0.05 each frame until it
    /// is zero or less, and clears its own field.
    /// </summary>
    protected IEnumerator HideDistanceCoroutine()
    {
        yield return new WaitForSeconds(5f);
        while (DistanceGameObject.GetComponent<UIWidget>().alpha > 0)
        {
            DistanceGameObject.GetComponent<UIWidget>().alpha -=  0.05f;
            yield return null;
        }
        PanelManager.Instance.StopCoroutine(_hideDistanceCoroutine);
        _hideDistanceCoroutine = null;
    }

    /// <summary>
    /// Sets alpha to 1 first, so every quick fade-out starts from fully opaque and takes about 20
    /// frames at the default step.
    /// </summary>
    protected virtual void QuickHideDistanceCoroutine_ResetObjects()
    {
        DistanceGameObject.GetComponent<UIWidget>().alpha = 1;
    }

    protected virtual void QuickHideDistanceCoroutine_ChangeObjects()
    {
        DistanceGameObject.GetComponent<UIWidget>().alpha -= 0.05f;
    }

    /// <summary>
    /// When the loop ends, the field stays set, so further hide requests do nothing until a show
    /// request or ClearDistanceCoroutines clears it.
    /// </summary>
    private IEnumerator QuickHideDistanceCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        QuickHideDistanceCoroutine_ResetObjects();
        while (DistanceGameObject.GetComponent<UIWidget>().alpha > 0)
        {
            QuickHideDistanceCoroutine_ChangeObjects();
            yield return null;
        }
        PanelManager.Instance.StopCoroutine(_quickhideDistanceCoroutine);
    }

    /// <summary>
    /// Stops all three distance fades and clears their fields; runs on every view change before the
    /// position events are rewired.
    /// </summary>
    private void ClearDistanceCoroutines()
    {
        if (_hideDistanceCoroutine != null)
        {
            PanelManager.Instance.StopCoroutine(_hideDistanceCoroutine);
        }
        _hideDistanceCoroutine = null;
        if (_showDistanceCoroutine != null)
        {
            PanelManager.Instance.StopCoroutine(_showDistanceCoroutine);
        }
        _showDistanceCoroutine = null;
        if (_quickhideDistanceCoroutine != null)
        {
            PanelManager.Instance.StopCoroutine(_quickhideDistanceCoroutine);
        }
        _quickhideDistanceCoroutine = null;
    }

    /// <summary>
    /// Refreshes the premium time once a second for as long as the game object runs it. Without a
    /// user or city list, it waits one more second and skips that pass, so checks come every 2
    /// seconds until data is there.
    /// </summary>
    private IEnumerator UpdateFrameCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (CoreBase.Game.User == null || CoreBase.Game.User.Cities == null)
            {
                yield return new WaitForSeconds(1);
                continue;
            }
            UpdateVipStatusTime();
            UpdateFrame();
        }
    }

    private void UpdateFrame()
    {
        if (CoreBase.Game == null && CoreBase.Game.User == null)
        {
            return;
        }
    }

    /// <summary>
    /// Does nothing in fullscreen or while a panel is opening. If the active panel is already the
    /// shop for the same type, the click is ignored; a shop for another type is replaced by a new
    /// one for this type.
    /// </summary>
    private void OpenBuyResource(ItemType type)
    {
        if (_isFullScreen || PanelManager.Instance.IsPanelOpening)
        {
            return;
        }
        var panel = PanelManager.Instance.ActivePanel as SimpleResourcesShopPanel;
        // Data is checked for null before GetData reads the item type from it.
        if (panel != null && panel.Data != null && panel.GetData<ItemType>("itemType") == type)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("items");
        var panelData = new PanelData();
        panelData.CityId = CoreBase.Game.User.CurrentCityId;
        panelData.Set("itemType", type);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<SimpleResourcesShopPanel>(), panelData, -1);
    }

    protected virtual void PlayerClickSound()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    /// <summary>
    /// Fixed position handed to the OutdoorMapControl base.
    /// </summary>
    protected override Vector3 GetShowPosition()
    {
        return new Vector3(-384, 0, 0);
    }

    /// <summary>
    /// Sets the location flag and close-button mode for the new view, then resets fullscreen and
    /// the button flag and forces the panel manager out of fullscreen. Order matters:
    /// UpdateState(true) runs first and already clears fullscreen on the maps, so the control
    /// panels are placed at y -54. Distance fades are cleared before the position events are
    /// rewired. FullscreenIsOn is updated here as well.
    /// </summary>
    private void ViewChangedHandler()
    {
        switch (ViewSwitcher.Instance.CurrentViewType)
        {
            case GUILocationType.City:
                Location = true;
                CityWorldCloseButtonVisibility = 1;
                break;
            case GUILocationType.World:
            case GUILocationType.Kingdoms:
                Location = false;
                CityWorldCloseButtonVisibility = 2;
                break;
            default:
                // An unknown view is only logged; the fullscreen reset and rewiring still run.
                CoreBase.LogError("Unkonwn view type: {0}", ViewSwitcher.Instance.CurrentViewType);
                break;
        }
        UpdateState(true);
        ClearDistanceCoroutines();
        OutdoorSmallPanelVisible = true;
        _isFullScreen = false;
        _fullscreenBtnClicked = false;
        FullscreenIsOn = _isFullScreen;
        PanelManager.Instance.OutdoorFullscreen(_isFullScreen, true);
        UpdateOutdoorPosition();
    }

    private void UserChangedHandler()
    {
        UpdateRatingValue();
    }

    /// <summary>
    /// InitHeroBlock also reloads the avatar if the skin icon changed and refreshes the power
    /// value.
    /// </summary>
    private void HeroXpChangedHandler()
    {
        UpdateLevelValue();
        InitHeroBlock();
    }

    private void HeroLevelChangedHandler(int level)
    {
        UpdateLevelValue();
        InitHeroBlock();
    }

    private void HeroChangedHandler(int cityId)
    {
        InitHeroBlock();
    }

    private void HeroSpellPowerChangedHandler()
    {
        UpdateEnergyValue();
    }

    public void ChangeUpPanelParametersHandler(int id)
    {
    }

    /// <summary>
    /// With fullscreen off, the small panel is always visible. With fullscreen on, it is visible
    /// only when at least one panel is open and the open panels are not a lone WorldLocationDialog
    /// or GoToPositionDialog. Example: fullscreen with no panels, or with only GoToPositionDialog,
    /// hides it; with two panels it shows.
    /// </summary>
    private void PanelOpenedHandler(DynamicControl panel)
    {
        OutdoorSmallPanelVisible = (PanelManager.Instance.PanelCount > 0 &&
                                    (PanelManager.Instance.PanelCount != 1 ||
                                     (PanelManager.Instance.GetPanel<WorldLocationDialog>() == null &&
                                      PanelManager.Instance.GetPanel<GoToPositionDialog>() == null))) ||
                                   !_isFullScreen;
        UpdateState();
    }

    /// <summary>
    /// Same visibility rule as on opening; afterwards, if the player's fullscreen request is still
    /// set and no panels remain, fullscreen is forced back on.
    /// </summary>
    private void PanelClosedHandler(DynamicControl panel)
    {
        OutdoorSmallPanelVisible = (PanelManager.Instance.PanelCount > 0 &&
                                    (PanelManager.Instance.PanelCount != 1 ||
                                     (PanelManager.Instance.GetPanel<WorldLocationDialog>() == null &&
                                      PanelManager.Instance.GetPanel<GoToPositionDialog>() == null))) ||
                                   !_isFullScreen;
        UpdateState();
        if (_fullscreenBtnClicked && PanelManager.Instance.PanelCount == 0)
        {
            TurnFullscreenOnOff(true, false, true);
        }
    }

    /// <summary>
    /// A visible panel over a hidden scene always gives State 0 with the full state hidden,
    /// whatever the view. disableFullscreen is only used on the world and kingdoms maps, where it
    /// clears fullscreen before the control panel is placed.
    /// </summary>
    private void UpdateState(bool disableFullscreen = false)
    {
        if (PanelManager.Instance.IsAnyPanelVisible && !PanelManager.Instance.IsSceneVisible)
        {
            State = 0;
            FullStateVisible = false;
            return;
        }
        switch (ViewSwitcher.Instance.CurrentViewType)
        {
            case GUILocationType.City:
                State = 0;
                FullStateVisible = true;
                break;
            case GUILocationType.World:
                State = 1;
                FullStateVisible = false;
                if (disableFullscreen)
                {
                    _isFullScreen = false;
                    _fullscreenBtnClicked = false;
                    OutdoorSmallPanelVisible = true;
                }
                CheckWorldPanelPos();
                break;
            case GUILocationType.Kingdoms:
                State = 2;
                FullStateVisible = false;
                if (disableFullscreen)
                {
                    _isFullScreen = false;
                    _fullscreenBtnClicked = false;
                    OutdoorSmallPanelVisible = true;
                }
                CheckKingdomsPanelPos();
                // Fills the kingdoms-map captions from the current language each time this view's
                // state is applied.
                UpdateLanguage();
                break;
            default:
                State = 0;
                FullStateVisible = true;
                break;
        }
    }

    private void UpdateLanguage()
    {
        PlayerRatingText = Language.RewardForBuildingsImprovement.Power;
        KingdomsMapCaption = Language.Kingdom_Dialog.Win_Name;
    }

    /// <summary>
    /// After the game stops, premium time stops updating until the next status change event.
    /// </summary>
    private void GameStoppedHandler()
    {
        _initVip = false;
    }

    /// <summary>
    /// Events that arrive before a user exists are ignored; the first one with a user turns on the
    /// per-second updates.
    /// </summary>
    private void VipStatusChangedHandler(VipStatusData data)
    {
        if (CoreBase.Game.User == null)
        {
            return;
        }
        _initVip = true;
        UpdateVipStatusTime();
    }

    private void UpdateVipStatusTime()
    {
        if (!_initVip)
        {
            return;
        }
        // Example: 3725.6 seconds left gives PlayerVipStatus 3725, because the cast truncates,
        // while the label is built from the unrounded value.
        float time = CoreBase.Game.VipStatusManager.statusTime.RemainingTime;
        PlayerVipStatus = (int) time;
        PlayerVipStatusTimeLeft = Helper.SecondsToString(time, " ");
    }

    /// <summary>
    /// Reads _isFullScreen at the moment UpdateState runs, so callers must set the flag before
    /// calling it; only the y value changes.
    /// </summary>
    private void CheckKingdomsPanelPos()
    {
        KingdomsControlPanelPosition = new Vector3(KingdomsControlPanelPosition.x, _isFullScreen ? 0 : -54,
            KingdomsControlPanelPosition.z);
    }

    private void CheckWorldPanelPos()
    {
        ControlPanelPosition = new Vector3(ControlPanelPosition.x, _isFullScreen ? 0 : -54,
            ControlPanelPosition.z);
    }
}
