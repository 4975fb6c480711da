/*
 * Backs the left-side HUD panel with bindable EZData values for quests, tasks, competitions and
 * the kingdoms battle, and raises popup events when the player is in a suitable view. Nothing is
 * subscribed until Init runs. Init fills the task counts and competition values, then subscribes
 * to the game managers, the view switcher, the panel manager and city loading, and starts a
 * coroutine that refreshes timers once a second. Manager events recompute values through
 * DataHelper. View switches, city loads, quest completions and panel closes decide whether
 * QuestPopuped or KingdomsBattlePopuped is raised. UpdateQuestIcon keeps the loaded quest icon
 * texture matched to the recommended quest.
 */
using System;
using System.Collections;
using Data;
using DictionaryInfo;
using EZData;
using UnityEngine;
using Server;
using static Language;
using Helper = Client.Utils.Helper;

public class LeftPanel : Context
{
    #region Events
    /// <summary>
    /// Raised by InvokeQuestPopup, only when a user exists and a recommended quest still remains.
    /// </summary>
    public event EventHandler QuestPopuped;
    /// <summary>
    /// Raised by InvokeKingdomsBattlePopup whenever a user exists; UpdateKingdomsBattleButton calls
    /// that each time it leaves the button enabled.
    /// </summary>
    public event EventHandler KingdomsBattlePopuped;
    #endregion

    #region Properties
    /// <summary>
    /// Each bindable value below follows one pattern: views bind to a readonly Property&lt;T&gt;,
    /// which is exposed through a ...Property getter. A plain wrapper property goes through
    /// GetValue and SetValue, so writes made through it reach bound views.
    /// </summary>
    private readonly Property<String> _privateCurrentQuestNameProperty = new Property<String>();
    public Property<String> CurrentQuestNameProperty { get { return _privateCurrentQuestNameProperty; } }
    public String CurrentQuestName
    {
        get { return CurrentQuestNameProperty.GetValue(); }
        set { CurrentQuestNameProperty.SetValue(value); }
    }

    /// <summary>
    /// Number of completed quests, less one when the quest with id 986 is among them; set in
    /// UpdateQuestIcon.
    /// </summary>
    private readonly Property<Int32> _privateCompletedQuestsCountProperty = new Property<Int32>();
    public Property<Int32> CompletedQuestsCountProperty { get { return _privateCompletedQuestsCountProperty; } }
    public Int32 CompletedQuestsCount
    {
        get { return CompletedQuestsCountProperty.GetValue(); }
        set { CompletedQuestsCountProperty.SetValue(value); }
    }

	/// <summary>
	/// Both task counts are read from DataHelper in Init and read again after VIP changes, task
	/// changes and task refreshes.
	/// </summary>
	private readonly Property<int> _privateCompletedTasksCountProperty = new Property<int>();
	public Property<int> CompletedTasksCountProperty { get { return this._privateCompletedTasksCountProperty; } }
	public int CompletedTasksCount
	{
		get { return CompletedTasksCountProperty.GetValue(); }
		set { CompletedTasksCountProperty.SetValue(value); }
	}

	private readonly Property<int> _privateAvailableTasksCountProperty = new Property<int>();
	public Property<int> AvailableTasksCountProperty { get { return this._privateAvailableTasksCountProperty; } }
	public int AvailableTasksCount
	{
		get { return AvailableTasksCountProperty.GetValue(); }
		set { AvailableTasksCountProperty.SetValue(value); }
	}

    /// <summary>
    /// Texture of the recommended quest's icon, null once no recommended quest remains; set from
    /// the asynchronous load callback in UpdateQuestIcon.
    /// </summary>
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    public Property<Texture2D> IconImageProperty { get { return this._privateImageProperty; } }
    public Texture2D IconImage
    {
        get { return IconImageProperty.GetValue(); }
        set { IconImageProperty.SetValue(value); }
    }

	/// <summary>
	/// Formatted countdown built from TaskManager.Time and rewritten every second by UpdateData.
	/// </summary>
	private readonly Property<string> _privateTasksRefreshTimeProperty = new Property<string>();
	public Property<string> TasksRefreshTimeProperty { get { return _privateTasksRefreshTimeProperty; } }
	public string TasksRefreshTime
	{
		get { return TasksRefreshTimeProperty.GetValue() as string; }
		set
		{
			TasksRefreshTimeProperty.SetValue(value);
		}
	}

    private readonly Property<GameObject> _privateQuestButtonGameObjectProperty = new Property<GameObject>();
    public Property<GameObject> QuestButtonGameObjectProperty { get { return this._privateQuestButtonGameObjectProperty; } }
    public GameObject QuestButtonGameObject
    {
        get { return QuestButtonGameObjectProperty.GetValue(); }
        set { QuestButtonGameObjectProperty.SetValue(value); }
    }

    /// <summary>
    /// Number of the user's competitions that are AchievementChallenge with status
    /// RewardCanBeClaimed; recomputed by UpdateCompetitionData.
    /// </summary>
    private readonly Property<int> _privateItemCountProperty = new Property<int>();
    public Property<int> ItemCountProperty { get { return this._privateItemCountProperty; } }
    public int ItemCount
    {
        get { return ItemCountProperty.GetValue(); }
        set { ItemCountProperty.SetValue(value); }
    }

	/// <summary>
	/// True only while the kingdom competition is active and the current view is World or Kingdoms.
	/// </summary>
	private readonly Property<bool> _privateKingdomsBattleEnableProperty = new Property<bool>();
	public Property<bool> KingdomsBattleEnableProperty { get { return _privateKingdomsBattleEnableProperty; } }
	public bool KingdomsBattleEnable
	{
		get { return KingdomsBattleEnableProperty.GetValue(); }
		set { KingdomsBattleEnableProperty.SetValue(value); }
	}

	private readonly Property<string> _privateKingdomsBattleLabelProperty = new Property<string>();
	public Property<string> KingdomsBattleLabelProperty { get { return _privateKingdomsBattleLabelProperty; } }
	public string KingdomsBattleLabel
	{
		get { return KingdomsBattleLabelProperty.GetValue(); }
		set { KingdomsBattleLabelProperty.SetValue(value); }
	}

	/// <summary>
	/// Remaining kingdom battle time. It is refreshed only while a user exists and the competition
	/// is active; otherwise it keeps its last value.
	/// </summary>
	private readonly Property<string> _privateKingdomsBattleFinishTimeProperty = new Property<string>();
	public Property<string> KingdomsBattleFinishTimeProperty { get { return this._privateKingdomsBattleFinishTimeProperty; } }
	public string KingdomsBattleFinishTime
	{
		get { return KingdomsBattleFinishTimeProperty.GetValue(); }
		set { KingdomsBattleFinishTimeProperty.SetValue(value); }
	}

	/// <summary>
	/// True when DataHelper.GetNotCompletedCompetitions returns more than zero; CompetitionTime
	/// holds that same value formatted.
	/// </summary>
	private readonly Property<bool> _privateShowCompetitionTimerProperty = new Property<bool>();
	public Property<bool> ShowCompetitionTimerProperty { get { return this._privateShowCompetitionTimerProperty; } }
	public bool ShowCompetitionTimer
	{
		get { return ShowCompetitionTimerProperty.GetValue(); }
		set { ShowCompetitionTimerProperty.SetValue(value); }
	}

	private readonly Property<string> _privateCompetitionTimeProperty = new Property<string>();
	public Property<string> CompetitionTimeProperty { get { return this._privateCompetitionTimeProperty; } }
	public string CompetitionTime
	{
		get { return CompetitionTimeProperty.GetValue(); }
		set { CompetitionTimeProperty.SetValue(value); }
	}

	#endregion

    /// <summary>
    /// True when the user's quests have no recommended quest; while it is true, InvokeQuestPopup
    /// raises nothing.
    /// </summary>
    private readonly Property<bool> _privateIsAllQuestsFinishedProperty = new Property<bool>();
    public Property<bool> IsAllQuestsFinishedProperty { get { return this._privateIsAllQuestsFinishedProperty; } }
    public bool IsAllQuestsFinished
    {
        get { return IsAllQuestsFinishedProperty.GetValue(); }
        set { IsAllQuestsFinishedProperty.SetValue(value); }
    }

    /// <summary>
    /// Bundle path of the icon texture that is loaded or loading, empty when there is none. It is
    /// used to unload the previous texture and to drop stale load callbacks.
    /// </summary>
    private string _iconPath = string.Empty;

    #region Methods
    public void OpenQuestList()
    {
        PanelManager.OpenQuestList();
    }

    public void OpenTasksPanel()
    {
        PanelManager.OpenTasksPanel();
    }

    public void OpenEventsPanel()
    {
        PanelManager.OpenEventsListPanel();
    }

	/// <summary>
	/// Does nothing unless the kingdom competition is active; otherwise it opens the event info
	/// panel for that competition's id.
	/// </summary>
	public void OpenKingdomsBattle()
	{
		if (!CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive)
			return;
		PanelManager.OpenEventInfoPanel(CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId);
	}

	/// <summary>
	/// Needs a user. The handler is copied to a local before the null check, so it cannot become
	/// null between the check and the call.
	/// </summary>
	protected void InvokeQuestPopup()
	{
		if (CoreBase.Game.User == null)
			return;
		var handler = QuestPopuped;
		if (handler != null && !IsAllQuestsFinished)
			handler(this, EventArgs.Empty);
	}

	protected void InvokeKingdomsBattlePopup()
	{
		if (CoreBase.Game.User == null)
			return;
		var handler = this.KingdomsBattlePopuped;
		if (handler != null)
			handler(this, EventArgs.Empty);
	}

	/// <summary>
	/// The initial fill runs before any subscription, so bound values are set even if no event ever
	/// fires. UpdateKingdomsBattleButton may already raise KingdomsBattlePopuped here.
	/// </summary>
	public void Init()
	{
		this.CompletedTasksCount = DataHelper.GetCompletedTasksCount();
		this.AvailableTasksCount = DataHelper.GetAvailableTasksCount();

		this.KingdomsBattleLabel = Language.KingdomsWar.KingdomsBattle_Plashka;
		UpdateCompetition();
		UpdateKingdomsBattleButton();

        CoreBase.Game.VipStatusManager.Changed += this.VipChangedHandler;
        CoreBase.Game.UserManager.UserChanged += this.UserManagerOnUserChanged;
        CoreBase.Game.QuestManager.Changed += this.QuestManagerOnChanged;
		CoreBase.Game.TaskManager.Changed += this.TaskManagerOnChangedHandler;
		CoreBase.Game.TaskManager.Refresh += this.TaskManagerRefreshHandler;
		CoreBase.Game.CompetitionsManager.Changed += this.CompetitionChangedHandler;

		ViewSwitcher.Instance.Changed += this.ViewSwitcherOnChanged;
		PanelManager.Instance.PanelClosed += this.OnPanelClosed;
        CityView_v2.Instance.CityLoaded += this.CityLoadedHandler;

		CoreBase.Game.CompetitionsManager.Added += new ParameterHandler<System.Collections.Generic.List<int>>(this.CompetitionEventsAddedHandler);
		CoreBase.Game.CompetitionsManager.Deleted += new ParameterHandler< int>(this.CompetitionEventsDeletedHandler);
		// CompetitionsManager.Changed now has two handlers: CompetitionChangedHandler refreshes
		// the competition timer and claimable count, and CompetionChangedHandler refreshes the
		// kingdoms battle button.
		CoreBase.Game.CompetitionsManager.Changed += new EmptyHandler(this.CompetionChangedHandler);

		// UpdateCoroutine has no exit, so UpdateData keeps running once a second on the
		// PanelManager instance.
		PanelManager.Instance.StartCoroutine(UpdateCoroutine());
	}

	#region QuestPopup

	/// <summary>
	/// Adding or deleting competitions can change how many rewards are claimable, so both handlers
	/// recount them.
	/// </summary>
	private void CompetitionEventsDeletedHandler(int v)
	{
		UpdateCompetitionData();
	}

	private void CompetitionEventsAddedHandler(System.Collections.Generic.List<int> v)
	{
		UpdateCompetitionData();
	}

	/// <summary>
	/// Example: with three competitions, two of them AchievementChallenge with RewardCanBeClaimed
	/// and one of another type, ItemCount becomes 2. With no user, ItemCount keeps its old value.
	/// </summary>
	private void UpdateCompetitionData()
	{
		if (CoreBase.Game.User == null)
			return;

		int count = 0;

		foreach (var compData in CoreBase.Game.User.Competitions)
		{
			if (compData.Value.CompetitionsType ==  Braredex.Vikings.Server.API.Dictionary.CompetitionsType.AchievementChallenge
				&& compData.Value.CompetitionStatus == Braredex.Vikings.Server.API.Dictionary.CompetitionStatus.RewardCanBeClaimed)
			{
				count++;
			}
		}
		ItemCount = count;
	}

	/// <summary>
	/// Refreshes the quest icon on the first user change only, then unsubscribes, so later user
	/// changes do not reach this handler.
	/// </summary>
	private void UserManagerOnUserChanged()
	{
		this.UpdateQuestIcon();

		CoreBase.Game.UserManager.UserChanged -= this.UserManagerOnUserChanged;
	}

	/// <summary>
	/// The label is reset on every city load, but the quest popup is tried only while the city view
	/// is current.
	/// </summary>
	private void CityLoadedHandler()
    {
		this.KingdomsBattleLabel = Language.KingdomsWar.KingdomsBattle_Plashka;
		if (ViewSwitcher.Instance.CurrentViewType != GUILocationType.City)
			return;
		this.InvokeQuestPopup();
	}

	/// <summary>
	/// Closing a dialog never leads to a popup; any other closed panel starts a delayed popup
	/// check.
	/// </summary>
	private void OnPanelClosed(DynamicControl dynamicControl)
	{
		if (dynamicControl is DynamicDialog)
			return;
		PanelManager.Instance.StartCoroutine(this.QuestPopupTimeout());
	}

	/// <summary>
	/// The button is updated in every view before the city-only quest popup check.
	/// </summary>
	private void ViewSwitcherOnChanged()
	{
		this.UpdateKingdomsBattleButton();
		if (ViewSwitcher.Instance.CurrentViewType != GUILocationType.City)
			return;
		this.InvokeQuestPopup();
	}

	/// <summary>
	/// The icon is refreshed on every quest change, but the popup follows only a newly completed
	/// quest.
	/// </summary>
	private void QuestManagerOnChanged(QuestEventData questEventData, QuestChangedType type)
	{
		this.UpdateQuestIcon();
		if (type != QuestChangedType.CompletedAdded)
			return;
		this.InvokeQuestPopup();
	}

	/// <summary>
	/// Precondition: CoreBase.Game.User is set, because its Quests are read directly.
	/// </summary>
	private void UpdateQuestIcon()
	{
		var quests = CoreBase.Game.User.Quests;

		this.IsAllQuestsFinished = quests.Recommended == null;
		this.CompletedQuestsCount = quests.Completed.Count;
		// The quest with id 986 is left out of the count. The break stops after the first match,
		// so the count drops by at most one. Example: 5 completed quests including 986 gives 4.
		foreach (QuestBase quest in quests.Completed)
		{
			if (quest.Id == 986)
			{
				this.CompletedQuestsCount--;
				break;
			}
		}

		// With no recommended quest, the icon is cleared and its texture unloaded. _iconPath
		// resets to empty so that a later quest loads its icon again.
		if (quests.Recommended == null)
		{
			this.IconImage = null;
			Bundles.Textures.UnloadAsset(this._iconPath, UnloadType.NormalSkipUnload);
			this._iconPath = string.Empty;
			return;
		}
        this.CurrentQuestName = Helper.LocalizedToNGUIString((string)Quests.Screen_QuestsName[quests.Recommended.Id]);
		string currentIconPath = quests.Recommended.Icon;
		// The same path is already loaded or loading, so there is nothing to unload or reload.
		if (this._iconPath == currentIconPath)
			return;
		// The old texture is unloaded before _iconPath moves to the new one, so the panel does not
		// keep the previous icon loaded.
		Bundles.Textures.UnloadAsset(this._iconPath, UnloadType.NormalSkipUnload);
		this._iconPath = currentIconPath;

        // The load finishes later. The callback discards the texture if _iconPath has changed
        // since, so a slow load of an older icon cannot replace a newer one.
        Bundles.Textures.Load(new LoadWaiter<Texture2D> { Preload = false, sender = this, Callback = (texture) =>
        {
            if (this._iconPath != currentIconPath) return;
            IconImageProperty.SetValue(texture);
        }}, this._iconPath);
    }

    /// <summary>
    /// Waits half a second, then gives up if any panel is visible, so the quest popup does not
    /// appear over another panel.
    /// </summary>
    private IEnumerator QuestPopupTimeout()
	{
		yield return new WaitForSeconds(0.5f);
		if (PanelManager.Instance.IsAnyPanelVisible)
			yield break;
		this.InvokeQuestPopup();
	}

	/// <summary>
	/// Same half-second wait and visibility check as QuestPopupTimeout, ending in
	/// InvokeKingdomsBattlePopup.
	/// </summary>
	private IEnumerator KingdomsBattlePopupTimeout()
	{
		yield return new WaitForSeconds(0.5f);
		if (PanelManager.Instance.IsAnyPanelVisible)
			yield break;
		this.InvokeKingdomsBattlePopup();
    }

    #endregion

	/// <summary>
	/// VIP changes, task changes and task refreshes all recompute both task counts from DataHelper
	/// and ignore their event arguments.
	/// </summary>
	private void VipChangedHandler(VipStatusData data)
	{
		this.CompletedTasksCount = DataHelper.GetCompletedTasksCount();
		this.AvailableTasksCount = DataHelper.GetAvailableTasksCount();
	}

	private void TaskManagerOnChangedHandler(UpdateTypes type, System.Collections.Generic.List<string> keys)
	{
		this.CompletedTasksCount = DataHelper.GetCompletedTasksCount();
		this.AvailableTasksCount = DataHelper.GetAvailableTasksCount();
	}

	private void TaskManagerRefreshHandler()
	{
		this.CompletedTasksCount = DataHelper.GetCompletedTasksCount();
		this.AvailableTasksCount = DataHelper.GetAvailableTasksCount();
	}

	/// <summary>
	/// Runs UpdateData at once and then every second.
	/// </summary>
	private IEnumerator UpdateCoroutine()
	{
		while (true)
		{
			this.UpdateData();
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// The task timer and competition values update even without a user; the kingdom battle time
	/// needs a user and an active competition.
	/// </summary>
	private void UpdateData()
	{
		this.TasksRefreshTime = Helper.SecondsToString(CoreBase.Game.TaskManager.Time);
		this.UpdateCompetition();
		if (CoreBase.Game.User == null)
			return;
		if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive)
			this.KingdomsBattleFinishTime = Helper.SecondsToString(CoreBase.Game.CompetitionsManager.KingdomBattleCompetition.RemainingTime);
	}

	private void CompetitionChangedHandler()
	{
		this.UpdateCompetition();
	}

	/// <summary>
	/// Example: a value of 90 shows the timer with 90 formatted by SecondsToString; a value of 0
	/// hides the timer. ItemCount is recounted on every call.
	/// </summary>
	private void UpdateCompetition()
	{
		float notCompletedCompetitions = DataHelper.GetNotCompletedCompetitions();
		this.ShowCompetitionTimer = notCompletedCompetitions > 0f;
		this.CompetitionTime = Helper.SecondsToString(notCompletedCompetitions);

		UpdateCompetitionData();
	}

	/// <summary>
	/// Every call that leaves the button enabled raises the kingdoms battle popup again. This
	/// happens on each view switch into World or Kingdoms and on each competition change during an
	/// active battle.
	/// </summary>
	private void UpdateKingdomsBattleButton()
	{
		this.KingdomsBattleEnable = CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive && (ViewSwitcher.Instance.CurrentViewType == GUILocationType.World || ViewSwitcher.Instance.CurrentViewType == GUILocationType.Kingdoms);
		if (!this.KingdomsBattleEnable)
			return;
		this.InvokeKingdomsBattlePopup();
	}

	/// <summary>
	/// Second handler on CompetitionsManager.Changed; it keeps the button matched to whether the
	/// kingdom competition is active.
	/// </summary>
	private void CompetionChangedHandler()
	{
		this.UpdateKingdomsBattleButton();
	}

	#endregion
}
