/*
 * Hosts a three-tab control with regular, alliance and VIP task lists, and keeps the tab counters
 * in step with the task manager. Each tab is a TasksByClassContent resolved through IoCSetup for
 * its class. CreateControls builds the tabs, then subscribes to the task manager's Changed and
 * Refresh events; both handlers recompute every counter, and Clean detaches them. The selected tab
 * index is saved under "taskTabIndex" in Data on every tab change and reapplied on every
 * UpdateTabs call.
 */
using System.Collections.Generic;
using UnityEngine;


public class TasksContent : VerticalDynamicContent
{
    private TabControl _tab;

    public TasksContent() : base("EmptyControl", 768)
    {
        _layoutType = LayoutType.Vertical;
    }

    #region Constants	

    #endregion

    #region Fields

    /// <summary>
    /// Null when ParentPanel is not a CaptionPanel, because the as cast fails.
    /// </summary>
    private CaptionPanel CaptionPanel { get { return ParentPanel as CaptionPanel; } }
    #endregion

    #region Properties

    #endregion

    #region Public methods

    #region Overriden

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.TaskManager.Changed -= TaskManagerOnChangedHandler;
        CoreBase.Game.TaskManager.Refresh -= TaskManagerRefreshHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleWidth = IsFlexibleHeight = true;

        FillContent();
        Update();

        CoreBase.Game.TaskManager.Changed += TaskManagerOnChangedHandler;
        CoreBase.Game.TaskManager.Refresh += TaskManagerRefreshHandler;
    }

    #endregion

    #endregion

    #region Private methods

    private void FillContent()
    {
        _tab = new TabControl("TabButton", "TabControl");
        AddChild(_tab);

        // TasksByClassContent is abstract, so the container has to supply a concrete subclass,
        // constructed with the class as its argument.
        var regularTasksContent = IoCSetup.Resolve<TasksByClassContent>(new object[] { TaskClass.Regular });
        var allianceTasksContent = IoCSetup.Resolve<TasksByClassContent>(new object[] { TaskClass.Alliance });
        var vipTasksContent = IoCSetup.Resolve<TasksByClassContent>(new object[] { TaskClass.Vip });

        // Each content is passed twice: once as the tab body and once as the ITabProgressContent
        // that exposes its progress events.
        CreateTab(regularTasksContent, regularTasksContent, Language.Tasks_Dialog.Tab_Regular, TabButtonIcons.Task);
        CreateTab(allianceTasksContent, allianceTasksContent, Language.Tasks_Dialog.Tab_Alliance, TabButtonIcons.TaskAlliance);
        CreateTab(vipTasksContent, vipTasksContent, Language.Tasks_Dialog.Tab_VIP, TabButtonIcons.Vip);

        _tab.Changed += TabOnChanged;

        UpdateTabs();
    }

    private void TabOnChanged()
    {
        Data.Set("taskTabIndex", _tab.SelectedIndex);
    }

    /// <summary>
    /// Tab buttons 0, 1 and 2 follow the creation order above. Counter is the available-task count
    /// and AdditionalCounter the completed count.
    /// </summary>
    private void UpdateTabs()
    {
        TabButton tabButtons = _tab.GetTabButton(0);
        tabButtons.Counter = CoreBase.Game.TaskManager.GetAvailableTasksCountByClass(TaskClass.Regular);
        tabButtons.AdditionalCounter = CoreBase.Game.TaskManager.GetCompletedTasksCountByClass(TaskClass.Regular);
        tabButtons.UpdateCounter();

        tabButtons = _tab.GetTabButton(1);
        // Without an alliance, the available count is forced to 0, matching the alliance tab
        // hiding Available tasks. The completed count is still shown.
        if (CoreBase.Game.User.Alliance == null)
        {
            tabButtons.Counter = 0;
            tabButtons.AdditionalCounter = CoreBase.Game.TaskManager.GetCompletedTasksCountByClass(TaskClass.Alliance);
            tabButtons.UpdateCounter();
        }
        else
        {
            tabButtons.Counter = CoreBase.Game.TaskManager.GetAvailableTasksCountByClass(TaskClass.Alliance);
            tabButtons.AdditionalCounter = CoreBase.Game.TaskManager.GetCompletedTasksCountByClass(TaskClass.Alliance);
            tabButtons.UpdateCounter();
        }

        tabButtons = _tab.GetTabButton(2);
        if (CoreBase.Game.User.VipStatus == VipStatusType.InActive)
        {
            tabButtons.Counter = 0;
            tabButtons.AdditionalCounter = CoreBase.Game.TaskManager.GetCompletedTasksCountByClass(TaskClass.Vip);
            tabButtons.UpdateCounter();
        }
        else
        {
            tabButtons.Counter = CoreBase.Game.TaskManager.GetAvailableTasksCountByClass(TaskClass.Vip);
            tabButtons.AdditionalCounter = CoreBase.Game.TaskManager.GetCompletedTasksCountByClass(TaskClass.Vip);
            tabButtons.UpdateCounter();
        }

        // Only an index above 0 is applied, so 0 or a negative value leaves the current selection.
        // Because UpdateTabs runs on every task manager event, the saved tab is reselected each
        // time.
        var index = Data.Get<int>("taskTabIndex");
        if (index > 0)
            _tab.SetSelectedIndex(index, false);
    }

    private void CreateTab(DynamicControl tabContent, ITabProgressContent tabProgressContent, string tabName, string spriteIcon)
    {
        var tab = _tab.AddProgressTab(tabContent, tabProgressContent, spriteIcon);
        tab.Text = tabName;
    }

    #endregion

    #region UI Handlers

    #endregion

    #region Network requests

    #endregion

    #region Outer events handling

    /// <summary>
    /// The update type and keys are ignored; any change recomputes all three counters.
    /// </summary>
    private void TaskManagerOnChangedHandler(UpdateTypes type, List<string> keys)
    {
        UpdateTabs();
    }

    private void TaskManagerRefreshHandler()
    {
        UpdateTabs();
    }

    #endregion
}
