/*
 * List row for one assault, bound to a prefab through EZData properties: creator and target names
 * and avatars, member and force counts, a countdown label, progress and a direction arrow.
 * CreateControls fills these, subscribes to AssaultManager.AssaultUpdate and calls UpdateData.
 * Updates with the same Id are merged into the held AssaultData and redrawn. Each frame UpdateTime
 * refreshes the remaining time and progress. Subclasses change the behaviour through the virtual
 * prefab, availability and format methods, and Clean removes the update subscription.
 */
using System;
using static Language;
using Helper = Client.Utils.Helper;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class AssaultListItem : DynamicControl {
    
    #region Constructors

    /// <summary>
    /// Subclasses pass their own prefab path. The data object is kept by reference and later
    /// updated in place.
    /// </summary>
    public AssaultListItem (AssaultData assaultData, string prefab = "Assault/AssaultListItem") : base(prefab) {
        _assaultData = assaultData;
    }

    #endregion

    #region Events

    /// <summary>
    /// Clicked is a public delegate field, not an event, so outside code can assign to it and
    /// replace any earlier subscribers.
    /// </summary>
    public ParameterHandler<AssaultData> Clicked;

    #endregion

    #region Fields

    protected AssaultData _assaultData;

    /// <summary>
    /// Backing values for ProgressLeftToRight and ArrowLeftToRight, whose setters also move and
    /// mirror the bound transforms.
    /// </summary>
    bool _progressLeftToRight;
    bool _arrowLeftToRight;
    DateTime _changeStatusTime;
    DateTime _createTime;
    DateTime _currentTime;

    #endregion

    #region Properties

    public EZData.Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

    public bool ClickEffectEnable { get { return ClickEffectEnableProperty.GetValue(); } set { ClickEffectEnableProperty.SetValue(value); } }

    public EZData.Property<float> ProgressValueProperty { get { return _privateProgressValueProperty; } }
    private readonly EZData.Property<float> _privateProgressValueProperty = new EZData.Property<float>();

    public float ProgressValue { get { return ProgressValueProperty.GetValue(); } set { ProgressValueProperty.SetValue(value); } }

    public EZData.Property<string> ProgressStringProperty { get { return _privateProgressStringProperty; } }
    private readonly EZData.Property<string> _privateProgressStringProperty = new EZData.Property<string>();

    public string ProgressString { get { return ProgressStringProperty.GetValue(); } set { ProgressStringProperty.SetValue(value); } }

    public EZData.Property<string> ProgressSpriteProperty { get { return _privateProgressSpriteProperty; } }
    private readonly EZData.Property<string> _privateProgressSpriteProperty = new EZData.Property<string>();

    public string ProgressSprite { get { return ProgressSpriteProperty.GetValue(); } set { ProgressSpriteProperty.SetValue(value); } }

    public EZData.Property<Texture2D> ImageLeftProperty { get { return _privateImageLeftProperty; } }
    private readonly EZData.Property<Texture2D> _privateImageLeftProperty = new EZData.Property<Texture2D>();

    public Texture2D ImageLeft { get { return ImageLeftProperty.GetValue(); } set { ImageLeftProperty.SetValue(value); } }

    public EZData.Property<Texture2D> ImageRightProperty { get { return _privateImageRightProperty; } }
    private readonly EZData.Property<Texture2D> _privateImageRightProperty = new EZData.Property<Texture2D>();

    public Texture2D ImageRight { get { return ImageRightProperty.GetValue(); } set { ImageRightProperty.SetValue(value); } }

    public EZData.Property<Vector3> ProgressSliderPositionProperty { get { return _privateProgressSliderPositionProperty; } }
    private readonly EZData.Property<Vector3> _privateProgressSliderPositionProperty = new EZData.Property<Vector3>();

    public Vector3 ProgressSliderPosition { get { return ProgressSliderPositionProperty.GetValue(); } set { ProgressSliderPositionProperty.SetValue(value); } }

    public EZData.Property<Vector3> ProgressSliderScaleProperty { get { return _privateProgressSliderScaleProperty; } }
    private readonly EZData.Property<Vector3> _privateProgressSliderScaleProperty = new EZData.Property<Vector3>();

    public Vector3 ProgressSliderScale { get { return ProgressSliderScaleProperty.GetValue(); } set { ProgressSliderScaleProperty.SetValue(value); } }

    public EZData.Property<string> UserFromProperty { get { return _privateUserFromProperty; } }
    private readonly EZData.Property<string> _privateUserFromProperty = new EZData.Property<string>();

    public string UserFrom { get { return UserFromProperty.GetValue(); } set { UserFromProperty.SetValue(value); } }

    public EZData.Property<string> UserToProperty { get { return _privateUserToProperty; } }
    private readonly EZData.Property<string> _privateUserToProperty = new EZData.Property<string>();

    public string UserTo { get { return UserToProperty.GetValue(); } set { UserToProperty.SetValue(value); } }

    public EZData.Property<string> AssaultMembersProperty { get { return _privateAssaultMembersProperty; } }
    private readonly EZData.Property<string> _privateAssaultMembersProperty = new EZData.Property<string>();

    public string AssaultMembers { get { return AssaultMembersProperty.GetValue(); } set { AssaultMembersProperty.SetValue(value); } }

    public EZData.Property<string> MilitaryCountProperty { get { return _privateMilitaryCountProperty; } }
    private readonly EZData.Property<string> _privateMilitaryCountProperty = new EZData.Property<string>();

    public string MilitaryCount { get { return MilitaryCountProperty.GetValue(); } set { MilitaryCountProperty.SetValue(value); } }

    public EZData.Property<string> TimeToAssaultStartLabelProperty { get { return _privateTimeToAssaultStartLabelProperty; } }
    private readonly EZData.Property<string> _privateTimeToAssaultStartLabelProperty = new EZData.Property<string>();

    public string TimeToAssaultStartLabel { get { return TimeToAssaultStartLabelProperty.GetValue(); } set { TimeToAssaultStartLabelProperty.SetValue(value); } }

    public EZData.Property<Vector3> ArrowScaleProperty { get { return _privateArrowScaleProperty; } }
    private readonly EZData.Property<Vector3> _privateArrowScaleProperty = new EZData.Property<Vector3>();

    public Vector3 ArrowScale { get { return ArrowScaleProperty.GetValue(); } set { ArrowScaleProperty.SetValue(value); } }

    public EZData.Property<Vector3> ArrowPositionProperty { get { return _privateArrowPositionProperty; } }
    private readonly EZData.Property<Vector3> _privateArrowPositionProperty = new EZData.Property<Vector3>();

    public Vector3 ArrowPosition { get { return ArrowPositionProperty.GetValue(); } set { ArrowPositionProperty.SetValue(value); } }

    public EZData.Property<int> ArrowWidthProperty { get { return _privateArrowWidthProperty; } }
    private readonly EZData.Property<int> _privateArrowWidthProperty = new EZData.Property<int>();

    public int ArrowWidth { get { return ArrowWidthProperty.GetValue(); } set { ArrowWidthProperty.SetValue(value); } }

    public EZData.Property<bool> NotAvailableProperty { get { return _privateNotAvailableProperty; } }
    private readonly EZData.Property<bool> _privateNotAvailableProperty = new EZData.Property<bool>();

    public bool NotAvailable { get { return NotAvailableProperty.GetValue(); } set { NotAvailableProperty.SetValue(value); } }

    #endregion

    #region Methods

    /// <summary>
    /// Press start and end switch the click highlight on and off. Subclasses can disable this by
    /// overriding both.
    /// </summary>
    public virtual void PressStart () {
        ClickEffectEnable = true;
    }

    public virtual void PressEnd () {
        ClickEffectEnable = false;
    }

    /// <summary>
    /// Passes the held AssaultData to the click subscriber, and does nothing when none is set.
    /// </summary>
    public void DetailsClick () {
        if (Clicked != null) {
            Clicked(_assaultData);
        }
    }

    public string AssaultId { get { return _assaultData.Id; } }

    /// <summary>
    /// Mirrors the slider with an X scale of 1 or -1 and puts its X position on the opposite sign
    /// of its magnitude. For example, x = 50 with true gives scale (1,1,1) and x = -50. Y and Z are
    /// kept.
    /// </summary>
    protected bool ProgressLeftToRight {
        get { return _progressLeftToRight; }
        set {
            _progressLeftToRight = value;
            ProgressSliderScale = new Vector3(_progressLeftToRight ? 1 : -1, 1, 1);
            var position = ProgressSliderPosition;
            ProgressSliderPosition = new Vector3(Mathf.Abs(position.x) * (_progressLeftToRight ? -1 : 1), position.y, position.z);
        }
    }

    /// <summary>
    /// A left-to-right arrow sits at x = 0 with scale 1. A mirrored arrow gets scale -1 and is
    /// placed at x = ArrowWidth.
    /// </summary>
    protected bool ArrowLeftToRight {
        get { return _arrowLeftToRight; }
        set {
            _arrowLeftToRight = value;
            ArrowScale = new Vector3(_arrowLeftToRight ? 1 : -1, 1, 1);
            var position = ArrowPosition;
            ArrowPosition = new Vector3(_arrowLeftToRight ? 0 : ArrowWidth, position.y, position.z);
        }
    }

    /// <summary>
    /// Updates for other assaults are ignored. Matching data is merged into the existing object, so
    /// every holder of that reference sees the new values before the display refreshes.
    /// </summary>
    protected void AssaultUpdateHandler (AssaultData assaultData) {
        if (_assaultData.Id != assaultData.Id) return;
        _assaultData.Update(assaultData);
        UpdateData();
    }

    public override void Clean () {
        base.Clean();
        CoreBase.Game.AssaultManager.AssaultUpdate -= AssaultUpdateHandler;
    }

    protected void ForeignMarchChanged (UpdateTypes type, int cityId, int key) {
    }

    protected override void FrameUpdate () {
        base.FrameUpdate();
        UpdateTime();
    }

    /// <summary>
    /// Returns once the panel is cleaning, so no bindings are written during teardown.
    /// </summary>
    protected virtual void UpdateTime () {
        if (IsPanelCleaning) return;
        ProgressString = Helper.SecondsToString(_assaultData.RemainingTime, " ");
        // When the status is Arrived, the bar shows one minus the remaining/total ratio. Otherwise
        // it shows the ratio itself.
        ProgressValue = _assaultData.Status == AssaultStatus.Arrived ?
                        1 - (_assaultData.RemainingTime / _assaultData.TotalTime) :
                        0 + (_assaultData.RemainingTime / _assaultData.TotalTime);
        // A mirrored arrow is pinned to the current ArrowWidth every frame, so it follows changes
        // to the width made after the setter ran.
        if (!ArrowLeftToRight) {
            var position = ArrowPosition;
            ArrowPosition = new Vector3(ArrowWidth, position.y, position.z);
        }
    }

    /// <summary>
    /// InitIsAvailable runs first, then names and avatars are loaded. For a wonder target, the
    /// target name becomes location name entry 10 and the image becomes the wonder's small icon.
    /// The update subscription added here is removed in Clean.
    /// </summary>
    protected override void CreateControls () {
        InitIsAvailable();
        UserFrom = _assaultData.UserCreator.Name;
        UserTo = _assaultData.UserDestination.Name;
        Helper.LoadUserAvatar(_assaultData.UserDestination.Photo, ImageRightProperty);
        Helper.LoadUserAvatar(_assaultData.UserCreator.Photo, ImageLeftProperty);
        if (_assaultData.UserDestination.Location.IsWonder) {
            UserTo = Locations.Name[10].Value;
            var wonderData = DataHelper.GetWonderByKingdom(_assaultData.UserDestination.Location.Point.Z);
            SetImage(ImageRightProperty, wonderData.EmailIconSmall);
        }
        CoreBase.Game.AssaultManager.AssaultUpdate += AssaultUpdateHandler;

        UpdateData();
    }

    /// <summary>
    /// NotAvailable is true when exactly one of the two cities, the creator's or the current
    /// user's, has a CityPhantom.
    /// </summary>
    protected virtual void InitIsAvailable () {
        NotAvailable = _assaultData.UserCreator.CityPhantom != null && CoreBase.Game.User.CurrentCity.CityPhantom == null ||
                       _assaultData.UserCreator.CityPhantom == null && CoreBase.Game.User.CurrentCity.CityPhantom != null;
    }

    /// <summary>
    /// Builds markup with colour and bold tags around current/max marches. For example, 2 of 5
    /// gives the caption, then "[b][8E0802]2/[-]5[-][/b]".
    /// </summary>
    protected virtual string FormatAssaultMembers () {
        return string.Concat(
            "[553615]", 
            WarBloc_Dialog.ParticipantsOfOnslaught, 
            " [b][8E0802]",
            _assaultData.CurrentMarches,
            "/[-]",
            _assaultData.MaxMarches,
            "[-][/b]"
        );
    }

    /// <summary>
    /// Same markup as the members text, applied to current/max units with thousands separators.
    /// </summary>
    protected virtual string FormatMilitaryCount () {
        return string.Concat(
            "[553615]",
            WarBloc_Dialog.Forces, 
            " [b][8E0802]",
            Helper.FormatNumberWithSeparator(_assaultData.CurrentUnits),
            "/[-]",
            Helper.FormatNumberWithSeparator(_assaultData.MaxUnits),
            "[-][/b]"
        );
    }

    /// <summary>
    /// A Launched assault shows the time until the assault begins with a mirrored arrow. Any other
    /// status shows the time to arrival with a left-to-right arrow.
    /// </summary>
    protected virtual void UpdateData () {
        AssaultMembers = FormatAssaultMembers();
        MilitaryCount = FormatMilitaryCount();
        if (_assaultData.Status == AssaultStatus.Launched) {
            TimeToAssaultStartLabel = WarBloc_Dialog.TimeUntilBeginningOfOnslaught;
            ArrowLeftToRight = false;
        } else {
            TimeToAssaultStartLabel = WarBloc_Dialog.TimeBeforeArrivalToTarget;
            ArrowLeftToRight = true;
        }

        UpdateProgressState();
    }

    void UpdateProgressState () {
        if (IsPanelCleaning || !Instance) return;
        var progressBar = Instance.GetComponentInChildren<AnimatedProgressBar>();
        if (!progressBar) return;
    }

    #endregion
}
