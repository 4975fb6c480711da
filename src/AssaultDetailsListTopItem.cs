/// <summary>
/// Top row of the assault details panel: it reuses the assault row display and adds start, cancel,
/// speed-up and info-button actions. When buttons are shown it uses the detailed prefab; otherwise
/// it uses the given fallback prefab. An AssaultStartChecker built over the same AssaultData
/// reports changes through checkerChangeHandler, which fills CanStart, IsAttackStarted and
/// StartInfo. The info buttons either open a world wonder panel or request a player's statistic and
/// open the enemy player panel when the reply arrives. Clean disposes the checker and drops any
/// pending statistic subscription.
/// </summary>
public class AssaultDetailsListTopItem: AssaultListItem {

    #region Constructors

    /// <summary>
    /// The base constructor runs first and stores assaultData in _assaultData, so the checker below
    /// can read it. The default fallback is the plain row prefab, so without buttons this looks
    /// like an ordinary list row.
    /// </summary>
    public AssaultDetailsListTopItem (AssaultData assaultData, bool showButtons, string prefabWoButtons = "Assault/AssaultListItem") : base(assaultData, showButtons ? "Assault/AssaultDetailsListTopItem" : prefabWoButtons) {
        // checkerChangeHandler is the only path that copies the checker's state into the bindable
        // start properties.
        _checker = new AssaultStartChecker(_assaultData, checkerChangeHandler);
    }

    #endregion

    #region Fields

    AssaultStartChecker _checker;

    #endregion

    #region Properties

    public EZData.Property<bool> CanStartProperty { get { return _privateCanStartProperty; } }
    private readonly EZData.Property<bool> _privateCanStartProperty = new EZData.Property<bool>();

    public bool CanStart { get { return CanStartProperty.GetValue(); } set { CanStartProperty.SetValue(value); } }

    public EZData.Property<bool> IsAttackStartedProperty { get { return _privateIsAttackStartedProperty; } }
    private readonly EZData.Property<bool> _privateIsAttackStartedProperty = new EZData.Property<bool>();

    public bool IsAttackStarted { get { return IsAttackStartedProperty.GetValue(); } set { IsAttackStartedProperty.SetValue(value); } }

    public EZData.Property<string> StartInfoProperty { get { return _privateStartInfoProperty; } }
    private readonly EZData.Property<string> _privateStartInfoProperty = new EZData.Property<string>();

    public string StartInfo { get { return StartInfoProperty.GetValue(); } set { StartInfoProperty.SetValue(value); } }

    public EZData.Property<bool> InfoBtnVisibleProperty { get { return _privateInfoBtnVisibleProperty; } }
    private readonly EZData.Property<bool> _privateInfoBtnVisibleProperty = new EZData.Property<bool>();

    public bool InfoBtnVisible { get { return InfoBtnVisibleProperty.GetValue(); } set { InfoBtnVisibleProperty.SetValue(value); } }

    #endregion

    #region Methods

    /// <summary>
    /// The empty overrides stop presses on this row from toggling the base click effect.
    /// </summary>
    public override void PressStart () {}

    public override void PressEnd () {}

    /// <summary>
    /// With fewer units in the city than MaxUnits, a dialog opens before the start, for example 800
    /// of 1000. At 1000 or more, the checker starts the assault at once.
    /// </summary>
    public void StartClick () {
        if (_checker.CurrentUnitsInCity < _checker.AssaultData.MaxUnits) {
            PanelManager.OpenAssaultStartDialog(_assaultData);
        } else {
            _checker.Start();
        }
    }

    /// <summary>
    /// Yes runs CancelAssault and No just calls PanelManager.Back, so both answers close the
    /// dialog.
    /// </summary>
    public void CancelClick () {
        PanelManager.OpenAlertDialog(
            Language.Message.Attention,
            Language.Message.AreYouSureCancelTheOnslaught,
            CancelAssault,
            Language.Common.Yes,
            PanelManager.Back,
            Language.Common.Noo
        );
    }

    /// <summary>
    /// The statistic handler is removed here as well, so a reply that arrives after the row is gone
    /// cannot open a panel.
    /// </summary>
    public override void Clean () {
        base.Clean();
        _checker.Dispose();
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
    }

    public void SpeedClick () {
        PanelManager.ShowMarchSpeedup(CoreBase.Game.User.CurrentCityId, _assaultData.Key);
    }

    public void LeftInfoBtnClick () {
        RequestStatistic(_assaultData.UserCreator.Id);
    }

    /// <summary>
    /// A wonder target has no player to look up, so the wonder panel opens for the kingdom taken
    /// from the location's Z coordinate.
    /// </summary>
    public void RightInfoBtnClick () {
        if (_assaultData.UserDestination.Location.IsWonder) {
            PanelManager.ShowWorldWonderPanel(null, _assaultData.UserDestination.Location.Point.Z);
        } else {
            RequestStatistic(_assaultData.UserDestination.Id);
        }
    }

    /// <summary>
    /// Unsubscribing before subscribing keeps at most one handler attached, so repeated clicks
    /// still open a single panel per reply.
    /// </summary>
    void RequestStatistic (int userId) {
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
        CoreBase.Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
        CoreBase.Game.EnemyManager.RequestStatistic(userId);
    }

    protected override void CreateControls () {
        base.CreateControls();
        if (_assaultData.UserDestination.Location.IsWonder) {
            UserTo = Language.Locations.Name[10].Value;
            var wonderData = DataHelper.GetWonderByKingdom(_assaultData.UserDestination.Location.Point.Z);
            SetImage(ImageRightProperty, wonderData.EmailIconSmall);
        }
        InfoBtnVisible = true;
        _checker.Update();
    }

    /// <summary>
    /// The top row is always marked available, unlike base rows, which check whether the cities are
    /// in different kingdoms.
    /// </summary>
    protected override void InitIsAvailable () {
        NotAvailable = false;
    }

    /// <summary>
    /// Same markup as the base version, but with the detailed dialog's total-forces caption.
    /// </summary>
    protected override string FormatMilitaryCount () {
        return string.Concat(
            "[553615]",
            Language.OnslaughtMoreDetailed_Dialog.TotalForces, 
            " [b][8E0802]",
            Helper.FormatNumberWithSeparator(_assaultData.CurrentUnits),
            "/[-]",
            Helper.FormatNumberWithSeparator(_assaultData.MaxUnits),
            "[-][/b]"
        );
    }

    protected override void UpdateData () {
        base.UpdateData();
        MilitaryCount = FormatMilitaryCount();
    }

    /// <summary>
    /// After the attack has started, CanStart and StartInfo keep their last values. Otherwise
    /// StartInfo has three cases: startable with fewer units in the city than MaxUnits, startable
    /// with a full troop, or not startable, which shows NeedUtintsToStart in bold red markup.
    /// </summary>
    void checkerChangeHandler () {
        IsAttackStarted = _checker.IsAttackStarted;
        if (IsAttackStarted) return;

        CanStart = _checker.CanStart;
        StartInfo = CanStart ? (_checker.CurrentUnitsInCity < _checker.AssaultData.MaxUnits ? Language.OnslaughtMoreDetailed_Dialog.AvailableStormIncompleteStructure : Language.OnslaughtMoreDetailed_Dialog.AnOnslaughtTroopHasBeenFormed) :
                              string.Format(Language.OnslaughtMoreDetailed_Dialog.ToStartOnslaunghtNeedWarriors, string.Format("[b][8E0802]{0}[-][/b]", Helper.FormatNumberWithSeparator(_checker.NeedUtintsToStart)));
    }

    /// <summary>
    /// Back closes the confirmation dialog before the server cancel request is sent with the
    /// current city id.
    /// </summary>
    void CancelAssault () {
        PanelManager.Back();
        CoreBase.Server.Assault.CancelAssault(_assaultData.Id, CoreBase.Game.User.CurrentCityId);
    }

    /// <summary>
    /// The handler removes itself first, so only the first statistic received after a click opens
    /// the enemy panel. The statistic is passed under the "user" key.
    /// </summary>
    void EnemyManager_StatisticReceived (Data.UserStatistic v) {
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
        PanelData panelData = new PanelData();
        panelData.Set("user", v);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), panelData);
    }

    #endregion
}
