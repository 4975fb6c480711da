/*
 * Builds one tab of the task list for a single task class. It shows a refresh timer and a
 * scrolling list of task blocks, ordered active, then completed, then available. When the list is
 * empty, or the user lacks the alliance or VIP status the class needs, it shows a message block
 * instead. CreateControls fills the panel, then subscribes to server task, task-manager and VIP
 * events, and to alliance events only for the alliance class; Clean detaches all of them. Single
 * task changes edit the shared _taskBlocks map in place, while VIP and alliance changes tear
 * everything down with ClearData and rebuild through FillPanel. Subclasses supply the spacing
 * through the abstract and virtual Fill hooks.
 */
using System.Collections.Generic;
using System.Linq;
using Braredex.Vikings.Server.API.Dictionary;


public abstract class TasksByClassContent : DynamicControl, ITabProgressContent
{
    #region Events

    public event EmptyHandler ProgressStarted;

    public event EmptyHandler ProgressFinished;

    /// <summary>
    /// Mirrors the most recent StartProgress or StopProgress call. It is set before the matching
    /// event fires, so handlers already read the new value.
    /// </summary>
    public bool IsProgressActive { get; private set; }

    #endregion

    protected void StartProgress()
    {
        IsProgressActive = true;

        if (ProgressStarted != null)
            ProgressStarted();
    }

    protected void StopProgress()
    {
        IsProgressActive = false;

        if (ProgressFinished != null)
            ProgressFinished();
    }

    #region Constants

    #endregion

    #region Fields

    /// <summary>
    /// The one class this tab shows. Every task's Class is compared against it when filtering.
    /// </summary>
    private readonly TaskClass _taskClass;

    private Scroll _scroll;
    private Scroll _warningScroll;
    private TaskRefreshComponent _refreshComponent;
    private TaskMessageBlock _messageBlock;

    /// <summary>
    /// Maps task id to its block in _scroll. It blocks duplicate adds and locates blocks for Update
    /// and Remove events. FillPanel and ClearData empty it in place rather than replacing it.
    /// </summary>
    private Dictionary<string, TaskBlock> _taskBlocks = new Dictionary<string, TaskBlock>();

    #endregion

    #region Properties

    #endregion

    #region Constructors & Destructors

    protected TasksByClassContent(TaskClass taskClass) : base("EmptyControlWithBackground")
    {
        _taskClass = taskClass;

        // Progress is raised from the constructor, before any controls exist. TaskChangedHandler
        // recomputes it on every task event.
        if (CheckActiveTasks())
            StartProgress();
    }

    #endregion

    #region Public methods

    public override void Clean()
    {
        // Detaches every handler that CreateControls and CheckTasksCount may attach. Removing a
        // delegate that was never added, such as the alliance handlers on other classes, leaves
        // the event unchanged.
        CoreBase.Game.TaskManager.TasksTimeChanged -= TasksTimeChanged;
        CoreBase.Server.VipStatus.Changed -= VipStatusChangedHandler;
        CoreBase.Game.TaskManager.TasksRemoveAll -= TaskRemoveAllHandler;
        CoreBase.Server.Task.Changed -= TaskChangedHandler;
        CoreBase.Server.Alliance.AllianceAdded -= AllianceAddedHandler;
        CoreBase.Server.Alliance.AllianceRemoved -= AllianceRemovedHandler;

        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleWidth = IsFlexibleHeight = true;

        // The layout is built first; every handler subscribed below works on the controls
        // FillPanel creates.
        FillPanel();
        Update();

        CoreBase.Server.Task.Changed += TaskChangedHandler;
        CoreBase.Game.TaskManager.TasksRemoveAll += TaskRemoveAllHandler;
        CoreBase.Server.VipStatus.Changed += VipStatusChangedHandler;

        // Joining or leaving an alliance only changes what the alliance tab shows, so only that
        // class listens.
        if (_taskClass == TaskClass.Alliance)
        {
            CoreBase.Server.Alliance.AllianceAdded += AllianceAddedHandler;
            CoreBase.Server.Alliance.AllianceRemoved += AllianceRemovedHandler;
        }
    }
    
    #endregion

    #region Private methods

    /// <summary>
    /// Pushes the countdown into the message block every frame; nothing happens while the task
    /// list, rather than a message, is shown.
    /// </summary>
    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        if (_messageBlock == null)
            return;

        _messageBlock.UpdateView(Helper.SecondsToString(CoreBase.Game.TaskManager.tasksTime));
    }

    protected virtual void FillRefreshSpacing()
    {
        AddChild(new VBorderSpacingControl(5));
    }

    protected virtual void FillBottomSpacing()
    {
        AddChild(new VBorderSpacingControl(11));
    }

    protected virtual void FillWarningBottomSpacing()
    {
        AddChild(new VBorderSpacingControl(16));
    }

    protected abstract void FillPanelTopSpacing();

    protected abstract void FillPanelSpacing();

    protected abstract void EmptyTaskSpacing();

    /// <summary>
    /// Adds the normal layout: top spacing, refresh timer, spacing, task scroll, bottom spacing,
    /// then the task blocks. If the user lacks the alliance or VIP status this class needs, it adds
    /// only a warning block, and _scroll and _refreshComponent keep whatever value they had.
    /// </summary>
    private void FillPanel()
    {
        FillPanelTopSpacing();

        // The warning appears only when there is also nothing completed or active in this class. A
        // user who left an alliance but still has an active alliance task gets the list, and
        // AddTasks keeps that task.
        if (_taskClass == TaskClass.Alliance && CoreBase.Game.User.Alliance == null && CoreBase.Game.TaskManager.CompletedAllianceTasksCount == 0 && CoreBase.Game.TaskManager.ActiveAllianceTasksCount == 0)
        {
            // This warning block is not stored in _messageBlock, so FrameUpdate and
            // TasksTimeChanged never update it.
            AddChild(IoCSetup.Resolve<TaskMessageBlock>(new object[] { _taskClass, Language.Tasks_Dialog.ToPerformThisTaskYouNeedAllianceJoinOneOrCreate, "Blocks/Task/TaskWarningMessage", false, Language.Common.Alliances }));
            return;
        }

        if (_taskClass == TaskClass.Vip && CoreBase.Game.User.VipStatus == VipStatusType.InActive && CoreBase.Game.TaskManager.CompletedVipTasksCount == 0 && CoreBase.Game.TaskManager.ActiveVipTasksCount == 0)
        {
            AddChild(IoCSetup.Resolve<TaskMessageBlock>(new object[] { _taskClass, Language.Tasks_Dialog.ToPerformThisTaskYouHaveToBuyVIP, "Blocks/Task/TaskWarningMessage", false, Language.Common.VipStatuses, true }));
            return;
        }

        FillPanelSpacing();

        _refreshComponent = (TaskRefreshComponent)AddChild(new TaskRefreshComponent());
        _refreshComponent.Title = Language.Tasks_Dialog.TimeLeftTillUpdateTaskList;

        FillRefreshSpacing();

        // Task list
        _scroll = (Scroll)AddChild(new Scroll());

        FillBottomSpacing();

        if (_taskBlocks == null)
        {
            _taskBlocks = new Dictionary<string, TaskBlock>();
        }
        else
        {
            // Clearing keeps the same dictionary object, so a rebuild starts with no stale ids.
            _taskBlocks.Clear();
        }

        AddTasks();
    }

    /// <summary>
    /// Returns true at the first task of this class whose status is Active. It returns false when
    /// User.Tasks is empty.
    /// </summary>
    private bool CheckActiveTasks()
    {
        var tasks = CoreBase.Game.User.Tasks;

        foreach (var task in tasks)
        {
            if (task.Value.Class != _taskClass || task.Value.Status != TaskStatus.Active)
                continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sorts this class's tasks into three lists and appends them in order: active, completed,
    /// available. Within each group, User.Tasks enumeration order is kept. Example: A Available, B
    /// Active, C Completed gives blocks B, C, A.
    /// </summary>
    private void AddTasks()
    {
        var tasks = CoreBase.Game.User.Tasks;
        var pairs = tasks.ToList();
        var activeTasks = new List<TaskData>();
        var completedTasks = new List<TaskData>();
        var availableTasks = new List<TaskData>();

        foreach (var pair in pairs)
        {
            if (pair.Value.Class != _taskClass)
                continue;

            // Without VIP, only VIP tasks that are already Completed or Active remain visible;
            // Available ones are hidden. The alliance check below does the same when the user has
            // no alliance.
            if (pair.Value.Class == TaskClass.Vip && CoreBase.Game.User.VipStatus == VipStatusType.InActive && pair.Value.Status != TaskStatus.Completed && pair.Value.Status != TaskStatus.Active)
                continue;

            if (pair.Value.Class == TaskClass.Alliance && CoreBase.Game.User.Alliance == null && pair.Value.Status != TaskStatus.Completed && pair.Value.Status != TaskStatus.Active)
                continue;

            // A status other than these three lands in no list, so that task gets no block.
            if (pair.Value.Status == TaskStatus.Active)
                activeTasks.Add(pair.Value);

            if (pair.Value.Status == TaskStatus.Completed)
                completedTasks.Add(pair.Value);

            if (pair.Value.Status == TaskStatus.Available)
                availableTasks.Add(pair.Value);
        }

        var taskList = activeTasks.ToList();

        foreach (var centerTask in completedTasks)
        {
            taskList.Add(centerTask);
        }

        foreach (var rightTask in availableTasks)
        {
            taskList.Add(rightTask);
        }

        foreach (var taskData in taskList)
        {
            if (taskData.Class != _taskClass)
                continue;

            // The id check prevents Dictionary.Add from throwing on a duplicate id.
            if (!_taskBlocks.ContainsKey(taskData.Id))
            {
                var taskBlock = IoCSetup.Resolve<TaskBlock>(new object[] { taskData, _scroll });
                _taskBlocks.Add(taskData.Id, taskBlock);
                _scroll.AddChild(taskBlock);
            }
        }

        // If no block was added, this replaces the layout with the empty-state message.
        CheckTasksCount();

        Update();
    }

    /// <summary>
    /// Rebuilds the panel as a timer plus one message block when no task block exists. The time
    /// handler is detached first so it is never attached twice. It is reattached only in this empty
    /// state, once _messageBlock has just been assigned.
    /// </summary>
    protected virtual void CheckTasksCount()
    {
        CoreBase.Game.TaskManager.TasksTimeChanged -= TasksTimeChanged;

        if (_taskBlocks.Count == 0)
        {
            ClearData();

            EmptyTaskSpacing();

            _refreshComponent = AddChild<TaskRefreshComponent>();
            _refreshComponent.Title = Language.Tasks_Dialog.TimeLeftTillUpdateTaskList;
            
            // UIConsts.Instance.NeedWarningScroll decides whether the message sits inside a new
            // Scroll or directly on this control.
            var parent = UIConsts.Instance.NeedWarningScroll ? (DynamicControl)(_warningScroll = AddChild<Scroll>()) : this;

            // ClearData has just nulled _messageBlock. At most one of these two warnings matches,
            // because _taskClass holds a single value. The null check below then falls back to the
            // all-done message.
            if (_taskClass == TaskClass.Vip && CoreBase.Game.User.VipStatus == VipStatusType.InActive && CoreBase.Game.TaskManager.CompletedVipTasksCount == 0 && CoreBase.Game.TaskManager.ActiveVipTasksCount == 0)
                _messageBlock = (TaskMessageBlock)parent.AddChild(IoCSetup.Resolve<TaskMessageBlock>(new object[] { _taskClass, Language.Tasks_Dialog.ToPerformThisTaskYouHaveToBuyVIP, "Blocks/Task/TaskWarningMessage", false, Language.Common.VipStatuses, true }));

            if (_taskClass == TaskClass.Alliance && CoreBase.Game.User.Alliance == null && CoreBase.Game.TaskManager.CompletedAllianceTasksCount == 0 && CoreBase.Game.TaskManager.ActiveAllianceTasksCount == 0)
                _messageBlock = (TaskMessageBlock)parent.AddChild(IoCSetup.Resolve<TaskMessageBlock>(new object[] { _taskClass, Language.Tasks_Dialog.ToPerformThisTaskYouNeedAllianceJoinOneOrCreate, "Blocks/Task/TaskWarningMessage", false, Language.Common.Alliances }));

            if (_messageBlock == null)
                _messageBlock = (TaskMessageBlock)parent.AddChild(IoCSetup.Resolve<TaskMessageBlock>(new object[] { _taskClass, Language.Tasks_Dialog.AllTasksOfThisTypeAreDoneNewTasksWillBeAvailableIn, "Blocks/Task/TaskWarningMessageCompleted", true, string.Empty }));

            _messageBlock.IsFlexibleHeight = true;

            FillWarningBottomSpacing();

            Update();

            CoreBase.Game.TaskManager.TasksTimeChanged += TasksTimeChanged;
        }
    }

    /// <summary>
    /// Cleans each held control and nulls its field, so later checks such as _scroll == null and
    /// _messageBlock == null see the empty state. It then empties _taskBlocks and calls
    /// CleanChilds.
    /// </summary>
    private void ClearData()
    {
        if (_refreshComponent != null)
        {
            _refreshComponent.Clean();
            _refreshComponent = null;
        }

        if (_scroll != null)
        {
            _scroll.Clean();
            _scroll = null;
        }

        if (_warningScroll != null)
        {
            _warningScroll.Clean();
            _warningScroll = null;
        }

        if (_messageBlock != null)
        {
            _messageBlock.Clean();
            _messageBlock = null;
        }

        if (_taskBlocks != null)
        {
            _taskBlocks.Clear();
        }

        CleanChilds();
    }

    #endregion

    #region UI Handlers

    #endregion

    #region Network requests

    #endregion

    #region Outer events handling

    /// <summary>
    /// Recomputes progress from all user tasks, then applies each task in the event. Alliance and
    /// VIP tasks are skipped while the user lacks the alliance or VIP status, so the warning layout
    /// is left alone.
    /// </summary>
    private void TaskChangedHandler(UpdateTypes type, Data.TaskEventData data)
    {
        if (CheckActiveTasks())
            StartProgress();
        else
            StopProgress();

        foreach (var task in data.Tasks)
        {
            if (task.Class == TaskClass.Alliance && _taskClass == TaskClass.Alliance && CoreBase.Game.User.Alliance == null)
                continue;

            if (task.Class == TaskClass.Vip && _taskClass == TaskClass.Vip && CoreBase.Game.User.VipStatus == VipStatusType.InActive)
                continue;

            switch (type)
            {
                case UpdateTypes.Add:
                    if (task.Class == _taskClass && !_taskBlocks.ContainsKey(task.Id))
                    {
                        // A null _scroll means a message layout is showing, so one block cannot
                        // simply be appended. The panel is rebuilt from User.Tasks.
                        // CheckTasksCount also runs here: if FillPanel stopped at a warning
                        // without calling AddTasks, the emptied _taskBlocks makes it build the
                        // timer-and-message layout.
                        if (_scroll == null)
                        {
                            ClearData();

                            FillPanel();
                            CheckTasksCount();
                        }
                        else
                        {
                            var taskBlock = IoCSetup.Resolve<TaskBlock>(new object[] { task, _scroll });
                            _taskBlocks.Add(task.Id, taskBlock);
                            _scroll.AddChild(taskBlock);
                        }

                        Update();
                        // Both this control and its parent are updated after a block is added.
                        Parent.Update();
                    }

                    break;

                case UpdateTypes.Update:
                    if (_taskBlocks.ContainsKey(task.Id))
                    {
                        _taskBlocks[task.Id].UpdateView();
                    }

                    break;

                case UpdateTypes.Remove:
                    if (_taskBlocks.ContainsKey(task.Id))
                    {
                        _taskBlocks[task.Id].Clean();
                        _taskBlocks.Remove(task.Id);

                        // _scroll can be null here, for example after a rebuild that ended in a
                        // message layout.
                        if (_scroll != null)
                            _scroll.ResetPosition();

                        // Removing the last block switches the tab to the empty-state message.
                        CheckTasksCount();
                    }

                    break;
            }
        }
    }

    private void TaskRemoveAllHandler()
    {
        CoreBase.Game.TaskManager.TasksTimeChanged -= TasksTimeChanged;

        // && binds tighter than ||, so this reads as (alliance class without alliance) or (VIP
        // class without VIP). In those cases the warning layout stays as it is.
        if (_taskClass == TaskClass.Alliance && CoreBase.Game.User.Alliance == null || _taskClass == TaskClass.Vip && CoreBase.Game.User.VipStatus == VipStatusType.InActive)
            return;

        ClearData();
        Update();
    }

    private void VipStatusChangedHandler(UpdateTypes type, VipStatusEventData data)
    {
        CoreBase.Game.TaskManager.TasksTimeChanged -= TasksTimeChanged;

        // Same rebuild sequence as the add branch of TaskChangedHandler, so a warning result still
        // ends with CheckTasksCount's layout.
        ClearData();

        FillPanel();
        CheckTasksCount();
        Update();
    }

    /// <summary>
    /// Attached only after CheckTasksCount assigns _messageBlock. Every teardown path detaches it
    /// before ClearData.
    /// </summary>
    private void TasksTimeChanged(float taskTime)
    {
        _messageBlock.UpdateView(Helper.SecondsToString(taskTime));
    }

    private void AllianceAddedHandler(Data.AllianceData v)
    {
        CoreBase.Game.TaskManager.TasksTimeChanged -= TasksTimeChanged;

        // Unlike VipStatusChangedHandler, this rebuild calls no CheckTasksCount. A warning branch
        // therefore leaves just the top spacing and the warning block.
        ClearData();

        FillPanel();
        Update();
    }

    private void AllianceRemovedHandler()
    {
        CoreBase.Game.TaskManager.TasksTimeChanged -= TasksTimeChanged;

        ClearData();

        FillPanel();
        Update();
    }

    #endregion
}
