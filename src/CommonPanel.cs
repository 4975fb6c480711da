/*
 * Drives a shared on-screen overlay built from bindable Property<T> values: a 3D "FishkaScene"
 * with an animated chest, a daily-bonus countdown, login-bonus and news buttons, and layout
 * positions for several button groups. Init finds the scene, subscribes to game, view, panel,
 * building-mode, daily-bonus, news and tutorial events, and starts a coroutine that refreshes the
 * bonus display once per second. Most events funnel into UpdateIsCityView, which recomputes every
 * visibility flag and then the dependent layout and animation. Chest state lives in
 * _dailyBonusData, _chestOpened and _curentState, which ChestClick, the timer coroutine,
 * CloseChest and UpdateDailyBonusData all read and write. Init must run before any chest animation
 * call, because it sets _chestAnimator.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Data;
using EZData;
using UnityEngine;


#endregion

public class CommonPanel : Control
{
    #region Variables

    /// <summary>
    /// Found by name in Init and null before then; ToggleFishkaCameras returns early while it is
    /// missing or destroyed.
    /// </summary>
    private GameObject _fishkaScene;
    /// <summary>
    /// Camera cache that ToggleFishkaCameras fills lazily, including inactive cameras, and
    /// refetches only when it is null or empty.
    /// </summary>
    private Camera[] _fishkaCameras;
    /// <summary>
    /// Each private readonly Property&lt;T&gt; backs a public XProperty accessor for binding and a
    /// plain X property that gets or sets its value.
    /// </summary>
    private readonly Property<bool> _privateFishkaVisibleProperty = new Property<bool>();

    /// <summary>
    /// The four offer objects are reassigned in Init from children under "OfferScene/" in the
    /// Fishka scene, overwriting any value set before Init.
    /// </summary>
    public GameObject PackageOffer;
    public GameObject SpecialOffer;
    public GameObject TriggerOffer;
    public GameObject EventTriggerOffer;

    /// <summary>
    /// Null until DailyBonusUpdated delivers data; while it is null, ChestClick stops after its
    /// sound and UpdateDailyBonusData does nothing.
    /// </summary>
    private DailyBonusData _dailyBonusData;
    private Animator _chestAnimator;
    /// <summary>
    /// Last state requested of PlayChestAnimation, recorded even when the Animator was already in
    /// that state; game and view changes reset it to Undefined.
    /// </summary>
    private ChestAnimationState _curentState;
    /// <summary>
    /// Remaining passes of ChestPanelOpenTimer; ChestClick sets it to 1, so the loop body runs
    /// exactly once.
    /// </summary>
    private int _chestTimerCount;
    /// <summary>
    /// Set when the chest is clicked and cleared by CloseChest or when the timer cannot open the
    /// panel; it blocks repeat clicks and keeps the chest in Open instead of Close or Ring.
    /// </summary>
    private bool _chestOpened;
    /// <summary>
    /// Set by DailyLoginBonusAdded and cleared by DailyLoginBonusGetted; it is one of four
    /// conditions that LoginBonusVisible requires.
    /// </summary>
    private bool _loginButtonEnabled;

    private readonly Property<bool> _privateChestClickEffectEnableProperty = new Property<bool>();
    private readonly Property<Color> _privateChestClickEffectColorProperty = new Property<Color>();
    private readonly Property<bool> _privateIsFullscreenProperty = new Property<bool>();
    private readonly Property<bool> _privateScreenButtonVisibleProperty = new Property<bool>();
    private readonly Property<string> _privateDailyBonusTimeProperty = new Property<string>();
    private readonly Property<bool> _privateTimeVisibilityProperty = new Property<bool>();
    private readonly Property<int> _privateChangeScreenStateProperty = new Property<int>();
    private readonly Property<bool> _privateChangeScreenVisibleProperty = new Property<bool>();
    private readonly Property<GameObject> _privateChangeScreenContainerGameObjectProperty = new Property<GameObject>();
    private readonly Property<bool> _privateIntroTextVisibleProperty = new Property<bool>();
    private readonly Property<string> _privateIntroStartText1Property = new Property<string>();
    private readonly Property<string> _privateIntroStartText2Property = new Property<string>();
    private readonly Property<string> _privateIntroStartText3Property = new Property<string>();
    private readonly Property<string> _privateIntroEndTextProperty = new Property<string>();
    private readonly Property<bool> _privateLoginBonusVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateNewsButtonVisibleProperty = new Property<bool>();
    private readonly Property<int> _privateNewsCountProperty = new Property<int>();
    private readonly Property<GameObject> _privateSlot4Property = new Property<GameObject>();
    private readonly Property<GameObject> _privateSlot5Property = new Property<GameObject>();
    private readonly Property<GameObject> _privateSlot6Property = new Property<GameObject>();
    private readonly Property<GameObject> _privatePreferedButtonGameObjectProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateBoostsButtonGameObjectProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateEventsButtonGameObjectProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateKingdomsBattleButtonGameObjectProperty = new Property<GameObject>();
    private readonly Property<Vector3> _privateRightButtonsPositionProperty = new Property<Vector3>();
    private readonly Property<Vector3> _privateNewsButtonPositionProperty = new Property<Vector3>();
    private readonly Property<Vector3> _privateRightTopLineButtonsPositionProperty = new Property<Vector3>();
    private readonly Property<Vector3> _privateRightBottomLineButtonsPositionProperty = new Property<Vector3>();

    /// <summary>
    /// Raised from UpdateDailyBonusData on every pass with data, so about once per second from the
    /// update coroutine, plus on other refreshes.
    /// </summary>
    public event EmptyHandler ChestUpdate;
    #endregion Variables

    #region Properties

    public Property<bool> FishkaVisibleProperty
    {
        get { return this._privateFishkaVisibleProperty; }
    }

    public bool FishkaVisible
    {
        get { return this.FishkaVisibleProperty.GetValue(); }
        set { this.FishkaVisibleProperty.SetValue(value); }
    }

    public Property<bool> ChestClickEffectEnableProperty
    {
        get { return this._privateChestClickEffectEnableProperty; }
    }

    public bool ChestClickEffectEnable
    {
        get { return this.ChestClickEffectEnableProperty.GetValue(); }
        set { this.ChestClickEffectEnableProperty.SetValue(value); }
    }

    public Property<Color> ChestClickEffectColorProperty
    {
        get { return this._privateChestClickEffectColorProperty; }
    }

    public Color ChestClickEffectColor
    {
        get { return this.ChestClickEffectColorProperty.GetValue(); }
        set { this.ChestClickEffectColorProperty.SetValue(value); }
    }

    public Property<bool> IsFullscreenProperty
    {
        get { return this._privateIsFullscreenProperty; }
    }

    public bool IsFullscreen
    {
        get { return this.IsFullscreenProperty.GetValue(); }
        set { this.IsFullscreenProperty.SetValue(value); }
    }

    public Property<bool> ScreenButtonVisibleProperty
    {
        get { return this._privateScreenButtonVisibleProperty; }
    }

    public bool ScreenButtonVisible
    {
        get { return this.ScreenButtonVisibleProperty.GetValue(); }
        set { this.ScreenButtonVisibleProperty.SetValue(value); }
    }

    public Property<string> DailyBonusTimeProperty
    {
        get { return this._privateDailyBonusTimeProperty; }
    }

    public string DailyBonusTime
    {
        get { return this.DailyBonusTimeProperty.GetValue(); }
        set { this.DailyBonusTimeProperty.SetValue(value); }
    }

    public Property<bool> TimeVisibilityProperty
    {
        get { return this._privateTimeVisibilityProperty; }
    }

    public bool TimeVisibility
    {
        get { return this.TimeVisibilityProperty.GetValue(); }
        set { this.TimeVisibilityProperty.SetValue(value); }
    }

    public Property<int> ChangeScreenStateProperty
    {
        get { return this._privateChangeScreenStateProperty; }
    }


    /// <summary>
    /// The setter plays a sound before storing the value: 1 plays "clouds_close", 2 plays
    /// "clouds_open", and 0 or any other number plays nothing; the sound plays even when the value
    /// is unchanged.
    /// </summary>
    public int ChangeScreenState
    {
        get { return this.ChangeScreenStateProperty.GetValue(); }
        set {
            switch (value)
            {
                case 0:
                    break;
                case 1:
                    SoundManager.Instance.PlaySoundByName("clouds_close", string.Empty);
                    break;
                case 2:
                    SoundManager.Instance.PlaySoundByName("clouds_open", string.Empty);
                    break;
            }
            this.ChangeScreenStateProperty.SetValue(value); }
    }

    public Property<bool> ChangeScreenVisibleProperty
    {
        get { return this._privateChangeScreenVisibleProperty; }
    }

    public bool ChangeScreenVisible
    {
        get { return this.ChangeScreenVisibleProperty.GetValue(); }
        set { this.ChangeScreenVisibleProperty.SetValue(value); }
    }

    public Property<GameObject> ChangeScreenContainerGameObjectProperty
    {
        get { return this._privateChangeScreenContainerGameObjectProperty; }
    }

    public GameObject ChangeScreenContainerGameObject
    {
        get { return this.ChangeScreenContainerGameObjectProperty.GetValue(); }
        set { this.ChangeScreenContainerGameObjectProperty.SetValue(value); }
    }

    public Property<bool> IntroTextVisibleProperty
    {
        get { return this._privateIntroTextVisibleProperty; }
    }

    public bool IntroTextVisible
    {
        get { return this.IntroTextVisibleProperty.GetValue(); }
        set { this.IntroTextVisibleProperty.SetValue(value); }
    }

    public Property<string> IntroStartText1Property
    {
        get { return this._privateIntroStartText1Property; }
    }

    public string IntroStartText1
    {
        get { return this.IntroStartText1Property.GetValue(); }
        set { this.IntroStartText1Property.SetValue(value); }
    }

    public Property<string> IntroStartText2Property
    {
        get { return this._privateIntroStartText2Property; }
    }

    public string IntroStartText2
    {
        get { return this.IntroStartText2Property.GetValue(); }
        set { this.IntroStartText2Property.SetValue(value); }
    }

    public Property<string> IntroStartText3Property
    {
        get { return this._privateIntroStartText3Property; }
    }

    public string IntroStartText3
    {
        get { return this.IntroStartText3Property.GetValue(); }
        set { this.IntroStartText3Property.SetValue(value); }
    }

    public Property<string> IntroEndTextProperty
    {
        get { return this._privateIntroEndTextProperty; }
    }

    public string IntroEndText
    {
        get { return this.IntroEndTextProperty.GetValue(); }
        set { this.IntroEndTextProperty.SetValue(value); }
    }

    public Property<bool> LoginBonusVisibleProperty
    {
        get { return this._privateLoginBonusVisibleProperty; }
    }

    public bool LoginBonusVisible
    {
        get { return this.LoginBonusVisibleProperty.GetValue(); }
        set { this.LoginBonusVisibleProperty.SetValue(value); }
    }

    public Property<bool> NewsButtonVisibleProperty
    {
        get { return this._privateNewsButtonVisibleProperty; }
    }

    public bool NewsButtonVisible
    {
        get { return this.NewsButtonVisibleProperty.GetValue(); }
        set { this.NewsButtonVisibleProperty.SetValue(value); }
    }

    public Property<int> NewsCountProperty
    {
        get { return this._privateNewsCountProperty; }
    }

    public int NewsCount
    {
        get { return this.NewsCountProperty.GetValue(); }
        set { this.NewsCountProperty.SetValue(value); }
    }

    public Property<GameObject> Slot4Property
    {
        get { return this._privateSlot4Property; }
    }

    public GameObject Slot4
    {
        get { return this.Slot4Property.GetValue(); }
        set { this.Slot4Property.SetValue(value); }
    }

    public Property<GameObject> Slot5Property
    {
        get { return this._privateSlot5Property; }
    }

    public GameObject Slot5
    {
        get { return this.Slot5Property.GetValue(); }
        set { this.Slot5Property.SetValue(value); }
    }

    public Property<GameObject> Slot6Property
    {
        get { return this._privateSlot6Property; }
    }

    public GameObject Slot6
    {
        get { return this.Slot6Property.GetValue(); }
        set { this.Slot6Property.SetValue(value); }
    }

    public Property<GameObject> PreferedButtonGameObjectProperty
    {
        get { return this._privatePreferedButtonGameObjectProperty; }
    }

    public GameObject PreferedButtonGameObject
    {
        get { return this.PreferedButtonGameObjectProperty.GetValue(); }
        set { this.PreferedButtonGameObjectProperty.SetValue(value); }
    }

    public Property<GameObject> BoostsButtonGameObjectProperty
    {
        get { return this._privateBoostsButtonGameObjectProperty; }
    }

    public GameObject BoostsButtonGameObject
    {
        get { return this.BoostsButtonGameObjectProperty.GetValue(); }
        set { this.BoostsButtonGameObjectProperty.SetValue(value); }
    }

    public Property<GameObject> EventsButtonGameObjectProperty
    {
        get { return this._privateEventsButtonGameObjectProperty; }
    }

    public GameObject EventsButtonGameObject
    {
        get { return this.EventsButtonGameObjectProperty.GetValue(); }
        set { this.EventsButtonGameObjectProperty.SetValue(value); }
    }

    public Property<GameObject> KingdomsBattleButtonGameObjectProperty
    {
        get { return this._privateKingdomsBattleButtonGameObjectProperty; }
    }

    public GameObject KingdomsBattleButtonGameObject
    {
        get { return this.KingdomsBattleButtonGameObjectProperty.GetValue(); }
        set { this.KingdomsBattleButtonGameObjectProperty.SetValue(value); }
    }

    public Property<Vector3> RightButtonsPositionProperty
    {
        get { return this._privateRightButtonsPositionProperty; }
    }

    public Vector3 RightButtonsPosition
    {
        get { return this.RightButtonsPositionProperty.GetValue(); }
        set { this.RightButtonsPositionProperty.SetValue(value); }
    }

    public Property<Vector3> NewsButtonPositionProperty
    {
        get { return this._privateNewsButtonPositionProperty; }
    }

    public Vector3 NewsButtonPosition
    {
        get { return this.NewsButtonPositionProperty.GetValue(); }
        set { this.NewsButtonPositionProperty.SetValue(value); }
    }

    public Property<Vector3> RightTopLineButtonsPositionProperty
    {
        get { return this._privateRightTopLineButtonsPositionProperty; }
    }

    public Vector3 RightTopLineButtonsPosition
    {
        get { return this.RightTopLineButtonsPositionProperty.GetValue(); }
        set { this.RightTopLineButtonsPositionProperty.SetValue(value); }
    }

    public Property<Vector3> RightBottomLineButtonsPositionProperty
    {
        get { return this._privateRightBottomLineButtonsPositionProperty; }
    }

    public Vector3 RightBottomLineButtonsPosition
    {
        get { return this.RightBottomLineButtonsPositionProperty.GetValue(); }
        set { this.RightBottomLineButtonsPositionProperty.SetValue(value); }
    }

    #endregion Properties

    #region Methods

    #region Event-handlers

    /// <summary>
    /// Only asks PanelManager to open the daily login bonus panel; visibility of this button is
    /// governed by UpdateLoginButtonVisibleState.
    /// </summary>
    public void LoginBonusClick()
    {
        PanelManager.OpenDailyLoginBonusPanel();
    }

    public void NewsButtonClick()
    {
        PanelManager.OpenNews();
    }

    /// <summary>
    /// Returns the chest to its idle state: plays Close, shows the Fishka scene again and clears
    /// _chestOpened, then refreshes so the timer label and animation match the remaining time.
    /// </summary>
    public void CloseChest()
    {
        this.PlayChestAnimation(ChestAnimationState.Close);
        this.FishkaVisible = true;
        this._chestOpened = false;
        this.UpdateDailyBonusData();
    }

    /// <summary>
    /// The click sound plays before the null check, so it sounds even with no bonus data; a click
    /// while _chestOpened is already true does nothing else.
    /// </summary>
    public void ChestClick()
    {

        SoundManager.Instance.PlaySoundByName("chest_open", false, string.Empty);
        if (this._dailyBonusData == null)
            return;
        // Bonus not yet due, for example RemainingTime 5: the bonus panel opens at once and the
        // Fishka scene is hidden.
        if (this._dailyBonusData.RemainingTime > 0.2f
            && this._chestOpened == false)
        {
            PanelManager.OpenDailyBonusPanel();
            this.FishkaVisible = false;
            this._chestOpened = true;
            return;
        }
        // Bonus due, for example RemainingTime 0: opening is deferred to ChestPanelOpenTimer,
        // which waits until no panels are open and the City view is shown.
        if (this._dailyBonusData.RemainingTime <= 0.2f
            && this._chestOpened == false)
        {
            this._chestTimerCount = 1;
            this._chestOpened = true;
            // The coroutine is hosted on the PanelManager instance, so it runs on that object
            // rather than on this control.
            PanelManager.Instance.StartCoroutine(this.ChestPanelOpenTimer());
        }
    }

    #endregion Event-handlers

    #region Overrides

    /// <summary>
    /// Event subscriptions come first; the scene lookup must precede the camera toggle, the offer
    /// lookups and the Animator fetch, and PlayChestAnimation must come after _chestAnimator is
    /// assigned. Init requires an object named "FishkaScene" with the listed children.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Load-screen, view, game start/stop, panel open/close and building-mode changes all lead
        // to UpdateIsCityView.
        Ngui.gui.LoadScreenPanel.VisibleChanged += this.LoadscreenVisibleChangedHandler;

        ViewSwitcher.Instance.Changed += this.ViewChangedHandler;

        CoreBase.Game.GameStarted += this.GameChangedHandler;
        CoreBase.Game.GameStopped += this.GameChangedHandler;

        PanelManager.Instance.PanelOpened += this.PanelChangedhandler;
        PanelManager.Instance.PanelClosed += this.PanelChangedhandler;

        CoreBase.Game.BuildingManager.BuildingModeChanged += this.BuildingModeChangedHandler;
        PanelManager.Instance.OutdoorFullscreenChanged += this.InstanceOnOutdoorFullscreenChangedHandler;
        CoreBase.Game.DailyBonusManager.DailyBonusUpdated += this.DailyBonusUpdatedHandler;
        CoreBase.Game.DailyBonusManager.DailyLoginBonusAdded += this.DailyBonusManagerOnDailyLoginBonusAdded;
        CoreBase.Game.DailyBonusManager.DailyLoginBonusGetted += this.DailyBonusManagerOnDailyLoginBonusGetted;
        CoreBase.Game.NewsManager.NewsAdd += this.NewsAddHandler;
        CoreBase.Game.NewsManager.ReadedNewsUpdate += this.NewsAddHandler;
        CoreBase.Game.NewsManager.ReadAll += this.NewsAddHandler;
        TutorialManager.TutorialStarted += this.TutorialStartedHandler;
        TutorialManager.TutorialFinished += this.TutorialFinishedHandler;
        this._fishkaScene = GameObject.Find("FishkaScene");
        this.ToggleFishkaCameras(true);
        this.EventTriggerOffer = this._fishkaScene.transform.FindChild("OfferScene/TriggerOffer").gameObject;
        this.TriggerOffer = this._fishkaScene.transform.FindChild("OfferScene/TriggerOffer").gameObject;
        this.SpecialOffer = this._fishkaScene.transform.FindChild("OfferScene/SpecialOffer").gameObject;
        this.PackageOffer = this._fishkaScene.transform.FindChild("OfferScene/PackageOffer").gameObject;
        // The login button starts disabled until a DailyLoginBonusAdded event arrives.
        this._loginButtonEnabled = false;

        this.UpdateLoginButtonVisibleState();
        // This sets the news button visible unconditionally; the UpdateIsCityView call at the end
        // of Init recomputes it from the view state and the unread count.
        this.UpdateNewsButtonVisibleState();

        this._chestAnimator = this._fishkaScene.GetComponentInChildren<Animator>();

        this.PlayChestAnimation(ChestAnimationState.Close);

        // Refresh loop that runs UpdateDailyBonusData every second and never ends by itself.
        PanelManager.Instance.StartCoroutine(this.UpdateCoroutine());

        // State 0 plays no sound, so the initial reset is silent.
        this.ChangeScreenState = 0;

        // Black is also the colour ChestClickEnd restores after a press.
        this.ChestClickEffectColor = Color.black;

        this.UpdateIsCityView();
    }

    /// <summary>
    /// Shows the news button again only if there are unread items; unlike UpdateIsCityView, it does
    /// not check the view or building mode.
    /// </summary>
    private void TutorialFinishedHandler()
    {
        if (this.NewsCount > 0)
            this.NewsButtonVisible = true;
    }

    private void TutorialStartedHandler()
    {
        this.NewsButtonVisible = false;
    }

    /// <summary>
    /// Only y changes: 0 when the bank button is visible, 130 when it is hidden, plus 54 in
    /// fullscreen. For example, bank hidden and fullscreen gives 184; x and z are kept.
    /// </summary>
    public void UpdateRightTopButtons()
    {
        Vector3 position = this.RightButtonsPosition;
        position.y = Ngui.gui.BankPanelHelper.ButtonVisible ? 0 : 130;

        if (this.IsFullscreen)
        {
            position.y += 54.0f;
        }

        this.RightButtonsPosition = position;
    }

    /// <summary>
    /// Top line: x is -62 when the alliance help button is visible, else 59, with y fixed at 200.
    /// Bottom line: x is -62, and y is -115 in fullscreen or 60 otherwise.
    /// </summary>
    public void UpdateRightBottomButtons()
    {
        Vector3 topPosition = this.RightTopLineButtonsPosition;
        topPosition.x = Ngui.gui.AllianceHelpButton.Visible ? -62 : 59;
        topPosition.y = 200f;
        this.RightTopLineButtonsPosition = topPosition;

        Vector3 bottomPosition = this.RightBottomLineButtonsPosition;
        bottomPosition.x = -62;
        bottomPosition.y = this.IsFullscreen ? -115 : 60;
        this.RightBottomLineButtonsPosition = bottomPosition;
    }

    /// <summary>
    /// The news button sits at -390 when the login bonus button is visible and at -269 otherwise;
    /// hidden screen buttons override both with -130. For example, LoginBonusVisible true and
    /// ScreenButtonVisible false gives -130.
    /// </summary>
    public void UpdateLeftButtons()
    {
        Vector3 position = this.NewsButtonPosition;
        position.y = this.LoginBonusVisible ? -390 : -269;
        if (!this.ScreenButtonVisible)
            position.y = -130;
        this.NewsButtonPosition = position;
    }

    #endregion Overrides

    #region Events

    /// <summary>
    /// Shared by the add, read-update and read-all news events: it copies the unread count and
    /// shows the button whenever the count is positive, without the view or building-mode checks
    /// that UpdateIsCityView applies.
    /// </summary>
    private void NewsAddHandler()
    {
        this.NewsCount = CoreBase.Game.NewsStatusData.NotReadedCount;
        this.NewsButtonVisible = this.NewsCount > 0;
    }

    /// <summary>
    /// The bonus id is not used; any added login bonus enables the button, subject to the other
    /// visibility conditions.
    /// </summary>
    void DailyBonusManagerOnDailyLoginBonusAdded(int id)
    {
        this._loginButtonEnabled = true;
        this.UpdateLoginButtonVisibleState();        
    }

    /// <summary>
    /// The argument is ignored; claiming a login bonus disables the button and relays out the left
    /// column.
    /// </summary>
    void DailyBonusManagerOnDailyLoginBonusGetted(int v)
    {
        this._loginButtonEnabled = false;
        this.UpdateLoginButtonVisibleState();
        
    }

    #endregion Events

    #region Other

    /// <summary>
    /// Infinite loop of one refresh per second; it stops only if the hosting object stops its
    /// coroutines.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            this.UpdateDailyBonusData();

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// The int counter is compared to 0.1, so a start value of 1 gives one pass. Each pass waits
    /// 0.1 s and then either opens the bonus panel or, if panels are open or the view is not City,
    /// clears _chestOpened and rings so the player can click again.
    /// </summary>
    IEnumerator ChestPanelOpenTimer()
    {
        while (this._chestTimerCount > 0.1f)
        {
            yield return new WaitForSeconds(0.1f);
            if (PanelManager.Instance.GetPanelsCount() == 0
                && ViewSwitcher.Instance.CurrentViewType== GUILocationType.City)
            {
                PanelManager.OpenDailyBonusPanel();
                this.FishkaVisible = false;
                this.PlayChestAnimation(ChestAnimationState.Open);
                // The cast gives null when no panel is active or the active panel is not a
                // ChestPanel; in that case the chest is reset immediately through CloseChest.
                if(PanelManager.Instance.ActivePanel as ChestPanel == null)
                {
                    this.CloseChest();    
                }
                
            }
            else
            {
                this._chestOpened = false;
                this.PlayChestAnimation(ChestAnimationState.Ring);
            }

            // Going from 1 to 0 ends the loop after the single pass.
            this._chestTimerCount--;
        }
    }

    /// <summary>
    /// Formats RemainingTime with a space separator and raises ChestUpdate. Below 0.5 the timer
    /// label is hidden and the chest shows Open if clicked or Ring otherwise; at 0.5 or more the
    /// label shows and an unclicked chest closes. For example, 0.3 makes it ring, yet ChestClick's
    /// 0.2 threshold still opens the panel directly.
    /// </summary>
    private void UpdateDailyBonusData()
    {
        if (this._dailyBonusData == null)
            return;

        this.DailyBonusTime = Helper.SecondsToString(this._dailyBonusData.RemainingTime, " ");

        if(this.ChestUpdate != null) this.ChestUpdate();

        if (this._dailyBonusData.RemainingTime < 0.5)
        {

            // Once Open is recorded, further passes leave the animation and label alone, until a
            // game or view change resets _curentState to Undefined.
            if (this._curentState != ChestAnimationState.Open)
            {
                this.TimeVisibility = false;
                this.PlayChestAnimation(this._chestOpened ? ChestAnimationState.Open : ChestAnimationState.Ring);
            }

        }
        else if (this._dailyBonusData.RemainingTime >= 0.5f)
        {
            this.TimeVisibility = true;
            if (!this._chestOpened)
            {
                this.PlayChestAnimation(ChestAnimationState.Close);
            }
        }
    }

    /// <summary>
    /// Undefined is only assigned by the game and view handlers and matches no case in
    /// PlayChestAnimation, so it is never played.
    /// </summary>
    private enum ChestAnimationState
    {
        Undefined,

        Open,
        Close,
        Ring
    }

    /// <summary>
    /// Reads layer 0 and skips Play when the Animator is already in the named state, so repeated
    /// requests from the per-second update don't restart the clip. It needs _chestAnimator, which
    /// Init assigns.
    /// </summary>
    private void PlayChestAnimation(ChestAnimationState state)
    {
        AnimatorStateInfo info = this._chestAnimator.GetCurrentAnimatorStateInfo(0);

        // Logs a warning on every Open request, including ones skipped because the clip is already
        // playing.
        if(state == ChestAnimationState.Open)
            CoreBase.LogWarning(">>>>>>> ChestAnimation ");

        switch (state)
        {
            case ChestAnimationState.Open:
                if (info.IsName("open")) break;
                this._chestAnimator.Play("open");
                break;
            case ChestAnimationState.Close:
                if (info.IsName("close")) break;
                this._chestAnimator.Play("close");
                break;
            case ChestAnimationState.Ring:
                if (info.IsName("ring")) break;
                this._chestAnimator.Play("ring");
                break;
        }

        // Recorded even when Play was skipped or the state was Undefined, so _curentState reflects
        // the request rather than the Animator.
        this._curentState = state;
    }

    /// <summary>
    /// Only stores the data; the label and chest update on the next coroutine tick, within about a
    /// second, or on the next UpdateIsCityView.
    /// </summary>
    private void DailyBonusUpdatedHandler(DailyBonusData data)
    {
        this._dailyBonusData = data;
    }

    /// <summary>
    /// The forced flag is ignored. Only the left column and the right-top group are repositioned
    /// here; UpdateRightBottomButtons is not called.
    /// </summary>
    private void InstanceOnOutdoorFullscreenChangedHandler(bool fullscreen, bool forced)
    {
        this.IsFullscreen = fullscreen;

        // Update right-top buttons position.
        this.UpdateLeftButtons();
        this.UpdateRightTopButtons();
    }

    private void LoadscreenVisibleChangedHandler()
    {

        this.UpdateIsCityView();
    }

    /// <summary>
    /// Clearing the recorded state lets the next UpdateDailyBonusData re-apply Open or Ring even if
    /// Open was recorded before.
    /// </summary>
    private void GameChangedHandler()
    {
        this._curentState = ChestAnimationState.Undefined;
        this.UpdateIsCityView();
    }

    /// <summary>
    /// Same reset as for game changes, so the chest animation is reapplied after a view switch.
    /// </summary>
    private void ViewChangedHandler()
    {
        this._curentState = ChestAnimationState.Undefined;
        this.UpdateIsCityView();
    }

    private void PanelChangedhandler(DynamicControl v)
    {
        this.UpdateIsCityView();
    }

    private void BuildingModeChangedHandler(bool v)
    {
        this.UpdateIsCityView();
    }

    /// <summary>
    /// Does nothing until both the game and PanelManager exist. Screen buttons, news and Fishka all
    /// need no building mode, the City view and a started game; news also needs unread items, and
    /// Fishka also needs PanelManager's IsSceneVisible.
    /// </summary>
    private void UpdateIsCityView()
    {
        if (CoreBase.Game == null) return;

        if (PanelManager.Instance == null) return;

        this.ScreenButtonVisible = !CoreBase.Game.BuildingManager.IsBuildingMode
                                   && ViewSwitcher.Instance.CurrentViewType == GUILocationType.City
                                   && CoreBase.Game.IsStarted;

        this.NewsButtonVisible = !CoreBase.Game.BuildingManager.IsBuildingMode
                                 && ViewSwitcher.Instance.CurrentViewType == GUILocationType.City
                                 && CoreBase.Game.IsStarted
                                 && this.NewsCount > 0;

        // Bank, login and map visibility are refreshed before positions are computed, since the
        // layout reads them.
        Ngui.gui.BankPanelHelper.UpdateVisibleState();

        this.UpdateLoginButtonVisibleState();

        this.FishkaVisible = !CoreBase.Game.BuildingManager.IsBuildingMode
                             && ViewSwitcher.Instance.CurrentViewType == GUILocationType.City
                             && CoreBase.Game.IsStarted
                             && PanelManager.Instance.IsSceneVisible;

        Ngui.gui.MapButton.UpdateVisibility();

        // Camera state follows FishkaVisible, so the 3D scene does not render while it is hidden.
        this.ToggleFishkaCameras(this.FishkaVisible);
        // Must follow the ScreenButtonVisible and LoginBonusVisible updates above, because the
        // news button position depends on both.
        this.UpdateLeftButtons();
        this.UpdateDailyBonusData();
    }

    /// <summary>
    /// Visible only when a login bonus is pending, building mode is off, the City view is shown and
    /// the game is started.
    /// </summary>
    private void UpdateLoginButtonVisibleState()
    {
        this.LoginBonusVisible = (this._loginButtonEnabled
                                  && !CoreBase.Game.BuildingManager.IsBuildingMode
                                  && ViewSwitcher.Instance.CurrentViewType == GUILocationType.City
                                  && CoreBase.Game.IsStarted);

        // The left column is relaid out here because the news button's y depends on
        // LoginBonusVisible.
        this.UpdateLeftButtons();

    }

    /// <summary>
    /// Sets the button visible unconditionally, whatever the unread count or view.
    /// </summary>
    private void UpdateNewsButtonVisibleState()
    {
        this.NewsButtonVisible = true;
    }

    /// <summary>
    /// Press feedback: the effect colour turns dark grey while pressed, and ChestClickEnd restores
    /// black.
    /// </summary>
    public void ChestClickStart()
    {
        this.ChestClickEffectColor = new Color(0.12f,0.12f,0.12f);
    }

    public void ChestClickEnd()
    {
        this.ChestClickEffectColor = Color.black;
    }

    /// <summary>
    /// Uses Unity's object truth test, so a missing or destroyed scene skips the toggle. The true
    /// argument to GetComponentsInChildren also collects cameras on inactive children.
    /// </summary>
    private void ToggleFishkaCameras(bool enable)
    {
        if (!this._fishkaScene)
        {
            return;
        }

        if (this._fishkaCameras == null || this._fishkaCameras.Length == 0)
        {
            this._fishkaCameras = this._fishkaScene.GetComponentsInChildren<Camera>(true);
        }

        for (int i = 0; i < this._fishkaCameras.Length; i++)
        {
            this._fishkaCameras[i].enabled = enable;
        }
    }
    #endregion Other

    #endregion Methods
}
