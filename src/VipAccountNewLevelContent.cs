/*
 * Drives the new-VIP-level screen through EZData Property pairs for its texts, close-button
 * objects, level number and animation flag. CreateControls fills the texts from Language and the
 * user's VIP data, then queues the "crown" sound through Helper.WaitFrame. FrameUpdate rewrites
 * the remaining-time text every frame. The two click handlers play "click_base", then either go
 * back or open the VIP info panel.
 */
using EZData;
using UnityEngine;


public class VipAccountNewLevelContent : DynamicControl
{
    #region Fields

    /// <summary>
    /// Each field backs a Property getter plus a plain property that reads and writes through
    /// GetValue and SetValue.
    /// </summary>
    private readonly Property<string> _privateYouReachedTextProperty = new Property<string>();
    private readonly Property<string> _privateNewLevelTextProperty = new Property<string>();
    private readonly Property<string> _privateLevelTextProperty = new Property<string>();
    private readonly Property<string> _privateDescriptionTextProperty = new Property<string>();
    private readonly Property<string> _privateTimerTextProperty = new Property<string>();
    private readonly Property<string> _privateMoreButtonTextProperty = new Property<string>();
    private readonly Property<string> _privateCloseButtonTextProperty = new Property<string>();
    private readonly Property<GameObject> _privateAnimatedCloseButtonGameObjectProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateStaticCloseButtonGameObjectProperty = new Property<GameObject>();
    private readonly Property<int> _privateLevelNumberProperty = new Property<int>();
    private readonly Property<bool> _privateIsAnimationProperty = new Property<bool>();

    #endregion

    #region Constructors & Destructors

    /// <summary>
    /// With the default false, CloseButtonGameObject returns the static button.
    /// </summary>
    public VipAccountNewLevelContent(bool isAnimation = false)
        : base("BuyVipAccount/NewVipLevel")
    {
        IsAnimation = isAnimation;
    }

    #endregion

    #region Properties

    public Property<string> YouReachedTextProperty
    {
        get { return _privateYouReachedTextProperty; }
    }

    public string YouReachedText
    {
        get { return YouReachedTextProperty.GetValue(); }
        set { YouReachedTextProperty.SetValue(value); }
    }

    public Property<string> NewLevelTextProperty
    {
        get { return _privateNewLevelTextProperty; }
    }

    public string NewLevelText
    {
        get { return NewLevelTextProperty.GetValue(); }
        set { NewLevelTextProperty.SetValue(value); }
    }

    public Property<string> LevelTextProperty
    {
        get { return _privateLevelTextProperty; }
    }

    public string LevelText
    {
        get { return LevelTextProperty.GetValue(); }
        set { LevelTextProperty.SetValue(value); }
    }

    public Property<string> DescriptionTextProperty
    {
        get { return _privateDescriptionTextProperty; }
    }

    public string DescriptionText
    {
        get { return DescriptionTextProperty.GetValue(); }
        set { DescriptionTextProperty.SetValue(value); }
    }

    public Property<string> TimerTextProperty
    {
        get { return _privateTimerTextProperty; }
    }

    public string TimerText
    {
        get { return TimerTextProperty.GetValue(); }
        set { TimerTextProperty.SetValue(value); }
    }

    public Property<string> MoreButtonTextProperty
    {
        get { return _privateMoreButtonTextProperty; }
    }

    public string MoreButtonText
    {
        get { return MoreButtonTextProperty.GetValue(); }
        set { MoreButtonTextProperty.SetValue(value); }
    }

    public Property<string> CloseButtonTextProperty
    {
        get { return _privateCloseButtonTextProperty; }
    }

    public string CloseButtonText
    {
        get { return CloseButtonTextProperty.GetValue(); }
        set { CloseButtonTextProperty.SetValue(value); }
    }

    public Property<GameObject> AnimatedCloseButtonGameObjectProperty
    {
        get { return _privateAnimatedCloseButtonGameObjectProperty; }
    }

    public GameObject AnimatedCloseButtonGameObject
    {
        get { return AnimatedCloseButtonGameObjectProperty.GetValue(); }
        set { AnimatedCloseButtonGameObjectProperty.SetValue(value); }
    }

    public Property<GameObject> StaticCloseButtonGameObjectProperty
    {
        get { return _privateStaticCloseButtonGameObjectProperty; }
    }

    public GameObject StaticCloseButtonGameObject
    {
        get { return StaticCloseButtonGameObjectProperty.GetValue(); }
        set { StaticCloseButtonGameObjectProperty.SetValue(value); }
    }

    public Property<int> LevelNumberProperty
    {
        get { return _privateLevelNumberProperty; }
    }

    public int LevelNumber
    {
        get { return LevelNumberProperty.GetValue(); }
        set { LevelNumberProperty.SetValue(value); }
    }

    public GameObject CloseButtonGameObject
    {
        // Picks one of the two bound button objects by IsAnimation.
        get { return IsAnimation ? AnimatedCloseButtonGameObject : StaticCloseButtonGameObject; }
    }

    public Property<bool> IsAnimationProperty
    {
        get { return _privateIsAnimationProperty; }
    }

    public bool IsAnimation
    {
        get { return IsAnimationProperty.GetValue(); }
        set { IsAnimationProperty.SetValue(value); }
    }

    #endregion

    #region Overriden methods

    protected override void CreateControls()
    {
        base.CreateControls();

        YouReachedText = Language.Vip_GettingNewLevel_Screen.YouReached;
        NewLevelText = Language.Vip_GettingNewLevel_Screen.NewVipLevel;

        // InitLevelText must run first, because the format below reads LevelText.
        InitLevelText();
        // LevelNumber 2 gives "2 " followed by LevelText; 0 or a negative number gives LevelText
        // alone.
        DescriptionText = string.Format(Language.Vip_GettingNewLevel_Screen.YouGetVipStatusOfNLevelAndCanUseCorrespondingBonusesDuring24hours, (LevelNumber > 0 ? LevelNumber + " " : string.Empty) + LevelText);
        MoreButtonText = Language.Common.Information;
        CloseButtonText = Language.Common.Close;

        // The sound is deferred through Helper.WaitFrame with 50 rather than played during
        // creation.
        Helper.WaitFrame(50, () =>
        {
            SoundManager.Instance.PlaySoundByName("crown", string.Empty);
        });
    }

    /// <summary>
    /// Joins the VIP id, a space and the lowercased level word. ToLowerInvariant keeps the casing
    /// independent of the device culture.
    /// </summary>
    protected virtual void InitLevelText()
    {
        LevelText = CoreBase.Game.User.VipStatusData.Id + " " + Language.Vip_GettingNewLevel_Screen.Level.ToLowerInvariant();
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        // Recomputed every frame, so the timer follows RemainingTime without any event.
        TimerText = Helper.SecondsToString(CoreBase.Game.User.VipStatusData.RemainingTime);
    }

    #endregion

    #region UI handlers

    public void OnCloseClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);

        PanelManager.Back();
    }

    public void OnMoreClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);

        // The panel type comes from IoCSetup.ResolveType, so a registered subclass can replace
        // VipAccountInfoPanel.
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<VipAccountInfoPanel>());
    }

    #endregion

    #region Network requests
    #endregion

    #region Outer events handling

    #endregion
}
