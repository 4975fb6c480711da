/*
 * Binds the settings screen to the "Settings/SettingsControl" view: observable properties carry
 * the toggle states and localized texts, and [DCMethod] handlers receive toggle and button events
 * from the view. CreateControls seeds the toggles from CityView_v2, KingdomView_v2 and
 * SoundManager and fills every caption from Language. The toggle handlers write the new value
 * straight to those systems rather than to this control's properties, and each one plays the same
 * click sound. The two buttons open the language list dialog or the push notification settings
 * panel through PanelManager, and PreferableSize measures the notification text before layout.
 */
using Dialogs;
using System;
using Assets.Scripts.NGUIScripts.Dynamic.Controls;
using EZData;
using Object = UnityEngine.Object;
using Point = Assets.Scripts.NGUIScripts.Helpers.Point;

public class SettingsControl : DynamicControl
{
    #region Constructors

    public SettingsControl()
        : base("Settings/SettingsControl")
    {
    }
    #endregion

    #region Overriden members

    #region Properties

    /// <summary>
    /// Each setting below follows one pattern: a private readonly Property&lt;T&gt; that the view
    /// binds to, a getter exposing that Property object, and a plain wrapper whose get and set go
    /// through GetValue and SetValue so bound widgets see every change.
    /// </summary>
    private readonly Property<bool> _privateIsMusicOnProperty = new Property<bool>();
    public Property<bool> IsMusicOnProperty { get { return _privateIsMusicOnProperty; } }
    public bool IsMusicOn
    {
        get { return IsMusicOnProperty.GetValue(); }
        set { IsMusicOnProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateIsSoundOnProperty = new Property<bool>();
    public Property<bool> IsSoundOnProperty { get { return _privateIsSoundOnProperty; } }
    public bool IsSoundOn
    {
        get { return IsSoundOnProperty.GetValue(); }
        set { IsSoundOnProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateIsPanelHideModeOnProperty = new Property<bool>();
    public Property<bool> IsPanelHideModeOnProperty { get { return _privateIsPanelHideModeOnProperty; } }
    public bool IsPanelHideModeOn
    {
        get { return IsPanelHideModeOnProperty.GetValue(); }
        set { IsPanelHideModeOnProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateIsAnimationOnProperty = new Property<bool>();
    public Property<bool> IsAnimationOnProperty { get { return _privateIsAnimationOnProperty; } }
    public bool IsAnimationOn
    {
        get { return IsAnimationOnProperty.GetValue(); }
        set { IsAnimationOnProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateIsDynamicShadowsProperty = new Property<bool>();
    public Property<bool> IsDynamicShadowsProperty { get { return _privateIsDynamicShadowsProperty; } }
    public bool IsDynamicShadows
    {
        get { return IsDynamicShadowsProperty.GetValue(); }
        set { IsDynamicShadowsProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateIsEffectsOnProperty = new Property<bool>();
    public Property<bool> IsEffectsOnProperty { get { return _privateIsEffectsOnProperty; } }
    public bool IsEffectsOn
    {
        get { return IsEffectsOnProperty.GetValue(); }
        set { IsEffectsOnProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateIsWaterOnProperty = new Property<bool>();
    public Property<bool> IsWaterOnProperty { get { return _privateIsWaterOnProperty; } }
    public bool IsWaterOn
    {
        get { return IsWaterOnProperty.GetValue(); }
        set { IsWaterOnProperty.SetValue(value); }
    }

    /// <summary>
    /// The string properties from here on hold titles and captions; in this class they are assigned
    /// only in CreateControls, from Language or LanguageInitializer.
    /// </summary>
    private readonly Property<string> _privateGraphicsTitelTextProperty = new Property<string>();
    public Property<string> GraphicsTitelTextProperty { get { return _privateGraphicsTitelTextProperty; } }
    public string GraphicsTitelText
    {
        get { return GraphicsTitelTextProperty.GetValue(); }
        set { GraphicsTitelTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateAnimationCaptionTextProperty = new Property<string>();
    public Property<string> AnimationCaptionTextProperty { get { return _privateAnimationCaptionTextProperty; } }
    public string AnimationCaptionText
    {
        get { return AnimationCaptionTextProperty.GetValue(); }
        set { AnimationCaptionTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateDynamicShadowsCaptionTextProperty = new Property<string>();
    public Property<string> DynamicShadowsCaptionTextProperty { get { return _privateDynamicShadowsCaptionTextProperty; } }
    public string DynamicShadowsCaptionText
    {
        get { return DynamicShadowsCaptionTextProperty.GetValue(); }
        set { DynamicShadowsCaptionTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateEffectsCaptionTextProperty = new Property<string>();
    public Property<string> EffectsCaptionTextProperty { get { return _privateEffectsCaptionTextProperty; } }
    public string EffectsCaptionText
    {
        get { return EffectsCaptionTextProperty.GetValue(); }
        set { EffectsCaptionTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateWaterCaptionTextProperty = new Property<string>();
    public Property<string> WaterCaptionTextProperty { get { return _privateWaterCaptionTextProperty; } }
    public string WaterCaptionText
    {
        get { return WaterCaptionTextProperty.GetValue(); }
        set { WaterCaptionTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateSoundAndMusicTitelTextProperty = new Property<string>();
    public Property<string> SoundAndMusicTitelTextProperty { get { return _privateSoundAndMusicTitelTextProperty; } }
    public string SoundAndMusicTitelText
    {
        get { return SoundAndMusicTitelTextProperty.GetValue(); }
        set { SoundAndMusicTitelTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateSoundCaptionTextProperty = new Property<string>();
    public Property<string> SoundCaptionTextProperty { get { return _privateSoundCaptionTextProperty; } }
    public string SoundCaptionText
    {
        get { return SoundCaptionTextProperty.GetValue(); }
        set { SoundCaptionTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateMusicCaptionTextProperty = new Property<string>();
    public Property<string> MusicCaptionTextProperty { get { return _privateMusicCaptionTextProperty; } }
    public string MusicCaptionText
    {
        get { return MusicCaptionTextProperty.GetValue(); }
        set { MusicCaptionTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateWorldMapTitleTextProperty = new Property<string>();
    public Property<string> WorldMapTitleTextProperty { get { return _privateWorldMapTitleTextProperty; } }
    public string WorldMapTitleText
    {
        get { return WorldMapTitleTextProperty.GetValue(); }
        set { WorldMapTitleTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privatePanelHideCaptionTextProperty = new Property<string>();
    public Property<string> PanelHideCaptionTextProperty { get { return _privatePanelHideCaptionTextProperty; } }
    public string PanelHideCaptionText
    {
        get { return PanelHideCaptionTextProperty.GetValue(); }
        set { PanelHideCaptionTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateLanguageTitelTextProperty = new Property<string>();
    public Property<string> LanguageTitelTextProperty { get { return _privateLanguageTitelTextProperty; } }
    public string LanguageTitelText
    {
        get { return LanguageTitelTextProperty.GetValue(); }
        set { LanguageTitelTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateLanguageCaptionTextProperty = new Property<string>();
    public Property<string> LanguageCaptionTextProperty { get { return _privateLanguageCaptionTextProperty; } }
    public string LanguageCaptionText
    {
        get { return LanguageCaptionTextProperty.GetValue(); }
        set { LanguageCaptionTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateLanguageButtonLabelTextProperty = new Property<string>();
    public Property<string> LanguageButtonLabelTextProperty { get { return _privateLanguageButtonLabelTextProperty; } }
    public string LanguageButtonLabelText
    {
        get { return LanguageButtonLabelTextProperty.GetValue(); }
        set { LanguageButtonLabelTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateNotificationsTitleTextProperty = new Property<string>();
    public Property<string> NotificationsTitleTextProperty { get { return _privateNotificationsTitleTextProperty; } }
    public string NotificationsTitleText
    {
        get { return NotificationsTitleTextProperty.GetValue(); }
        set { NotificationsTitleTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateNotificationCaptionTextProperty = new Property<string>();
    public Property<string> NotificationCaptionTextProperty { get { return _privateNotificationCaptionTextProperty; } }
    public string NotificationCaptionText
    {
        get { return NotificationCaptionTextProperty.GetValue(); }
        set { NotificationCaptionTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateChangeNotificationsButtonTextProperty = new Property<string>();
    public Property<string> ChangeNotificationsButtonTextProperty { get { return _privateChangeNotificationsButtonTextProperty; } }
    public string ChangeNotificationsButtonText
    {
        get { return ChangeNotificationsButtonTextProperty.GetValue(); }
        set { ChangeNotificationsButtonTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Holds the icon name returned by LanguageInitializer.getLanguageIcons for the current
    /// language, set in CreateControls.
    /// </summary>
    private readonly Property<string> _privateLanguageIconProperty = new Property<string>();
    public Property<string> LanguageIconProperty { get { return _privateLanguageIconProperty; } }
    public string LanguageIcon
    {
        get { return LanguageIconProperty.GetValue(); }
        set { LanguageIconProperty.SetValue(value); }
    }

    #endregion

    /// <summary>
    /// Receives the new toggle state as an object; the cast to bool throws InvalidCastException if
    /// the view passes anything else. The value goes to the static SoundManager.IsMusicOn, not to
    /// IsMusicOn on this control.
    /// </summary>
    [DCMethod]
    public void ClickMusic(object param)
    {
        SoundManager.IsMusicOn = (bool) param;
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    [DCMethod]
    public void ClickShadows(object param)
    {
        // Shadows are switched on the CityView_v2 singleton, so the change applies to the city
        // view itself and this control's IsDynamicShadows is left as it was.
        CityView_v2.Instance.DynamicShadows = (bool)param;
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    [DCMethod]
    public void ClickEffects(object param)
    {
        CityView_v2.Instance.ShowEffects = (bool)param;
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    [DCMethod]
    public void ClickWater(object param)
    {
        CityView_v2.Instance.ShowWater = (bool)param;
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    /// <summary>
    /// Writes the static SoundManager.IsSoundOn, as ClickMusic does for music; the flag is written
    /// before the click sound plays.
    /// </summary>
    [DCMethod]
    public void ClickSound(object param)
    {
        SoundManager.IsSoundOn = (bool)param;
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    [DCMethod]
    public void ClickPanelHide(object param)
    {
        // This toggle targets KingdomView_v2 rather than the city view; it is the world map option
        // seeded into IsPanelHideModeOn.
        KingdomView_v2.Instance.AutomaticPanelHide = (bool) param;
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    [DCMethod]
    public void ClickAnimation(object param)
    {
        // Animation playback is another CityView_v2 flag; it is seeded into IsAnimationOn in
        // CreateControls.
        CityView_v2.Instance.PlayAnimations = (bool)param;
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    /// <summary>
    /// Opens the language picker; the panel type comes from IoCSetup.ResolveType for
    /// LanguageListDialog rather than typeof, so whatever type IoCSetup returns is what
    /// PanelManager opens.
    /// </summary>
    [DCMethod]
    public void ChangeLanguageClick()
    {
        // The click is played before the dialog opens, the reverse of the toggle handlers' order
        // of set then sound.
        SoundManager.Instance.PlaySoundByName("click_base");

        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<LanguageListDialog>());
    }

    [DCMethod]
    public void ChangeNotificationsButtonClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        // Uses typeof here instead of IoCSetup, so PushNotificationSettingsPanel itself is the
        // type handed to PanelManager.
        PanelManager.Instance.OpenPanel(typeof(PushNotificationSettingsPanel));
    }

    /// <summary>
    /// Caches the last measured height of the notification caption text; it is refreshed on every
    /// read of PreferableSize.
    /// </summary>
    private int _messageHeight;
    public override Assets.Scripts.NGUIScripts.Helpers.Point PreferableSize
    {
        get
        {
            // Looks up the notification caption label by its path under the view's instance; this
            // path must match the view's hierarchy and Instance must already exist, so
            // PreferableSize is only meaningful after the view is created.
            var messageBlock = Instance.transform.Find("NotificationsBlock/NotificationCaptionText");
            // Measures the label's widget bounds relative to itself and truncates the height to
            // int, e.g. 57.8 becomes 57, which is handed to the size controller as messageHeight
            // so the layout can grow with the length of that text.
            var bound = NGUIMath.CalculateRelativeWidgetBounds(messageBlock);
            _messageHeight = (int)bound.size.y;
            _preferableSizeController.SetParameter("messageHeight", _messageHeight);

            // base.PreferableSize is read only after the parameter is set; swapping the two would
            // compute the size from the previous height.
            return base.PreferableSize;
        }
    }

    #endregion

    #region Overriden members

    /// <summary>
    /// Runs base.CreateControls first, then reads the live values from the owning systems so the
    /// toggles open in the current state. This is one-time seeding, not a subscription, so this
    /// method does not track changes made elsewhere later.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        //Управление качеством графики
        IsAnimationOn = CityView_v2.Instance.PlayAnimations;
        IsDynamicShadows = CityView_v2.Instance.DynamicShadows;
        IsEffectsOn = CityView_v2.Instance.ShowEffects;
        IsWaterOn = CityView_v2.Instance.ShowWater;

        //Управление режимом карты мира
        IsPanelHideModeOn = KingdomView_v2.Instance.AutomaticPanelHide;

        //Управление звуком
        IsSoundOn = SoundManager.IsSoundOn;
        // Both sound flags are static members of SoundManager, while the click handlers use
        // SoundManager.Instance only to play sounds.
        IsMusicOn = SoundManager.IsMusicOn;

        //Язык
        LanguageIcon = LanguageInitializer.getLanguageIcons(LanguageInitializer.currentLang);
        // The caption shows the current language's name and LanguageIcon its icon, both looked up
        // by LanguageInitializer.currentLang; in this class they are set only here.
        LanguageCaptionText = LanguageInitializer.getLanguageName(LanguageInitializer.currentLang);

        //Литералы
        MusicCaptionText = Language.Settings_Dialog.Music;
        // All remaining captions come from the Language tables at creation time, so they are in
        // whatever language is active when the control is built.
        SoundCaptionText = Language.Settings_Dialog.Sounds;
        AnimationCaptionText = Language.Settings_Dialog.Animation;
        WorldMapTitleText = Language.Settings_Dialog.GlobalMap;
        PanelHideCaptionText = Language.Settings_Dialog.AutoHidePanel;
        LanguageButtonLabelText = Language.Settings_Dialog.LanguageChange;
        GraphicsTitelText = Language.Settings_Dialog.Graphics;
        SoundAndMusicTitelText = Language.Settings_Dialog.SoundsAndMusic;
        LanguageTitelText = Language.Settings_Dialog.Tongue;
        NotificationsTitleText = Language.Settings_Dialog.PushNotifications;
        NotificationCaptionText = Language.Settings_Dialog.PushNotificationsAreDisplayedAboveWindowsOfRunningProgramsTheyAreSupportedByManyAppsAndAnnounceAllImportantGameEvents;
        // The button label uses the shared Language.Common entry, not a Settings_Dialog one.
        ChangeNotificationsButtonText = Language.Common.SetUp;
        DynamicShadowsCaptionText = Language.Settings_Dialog.DynamicShadows;
        EffectsCaptionText = Language.Settings_Dialog.Effects;
        WaterCaptionText = Language.Settings_Dialog.Water;
    }

    #endregion
}
