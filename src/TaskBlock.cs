/*
 * Shows one row of the task list. It copies a TaskData's title, type, status, timing and progress
 * into EZData properties that the prefab binds to, and wires the row's buttons to server task
 * commands. UpdateView recomputes everything at creation and on every server task change, while
 * FrameUpdate advances only the progress bar and countdown of a task in progress. Expanding the
 * row lazily creates a TaskAwardsBlock as the next item in the parent ListBox; collapsing only
 * hides it. Every button handler does nothing while the server plugin is waiting for a command.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class TaskBlock : DynamicControl
{
    /// <summary>
    /// The row always reflects this TaskData object; FrameUpdate re-reads its RemainingTime every
    /// frame.
    /// </summary>
    protected readonly TaskData _task;
    /// <summary>
    /// Refreshed after the awards block is shown, hidden or created, so the scroll area follows the
    /// changed content height.
    /// </summary>
    private readonly Scroll _scroll;

    /// <summary>
    /// Null until the first expansion, and reset to null once the block is found detached, so a
    /// fresh one is built next time.
    /// </summary>
    protected TaskAwardsBlock _awardsBlock;

    private readonly Property<string> _privateTaskTypeTitleProperty = new Property<string>();
    private readonly Property<string> _privateTaskTypeValueProperty = new Property<string>();
    /// <summary>
    /// Set to 1 while the task is processing and 0 otherwise; see UpdateView.
    /// </summary>
    private readonly Property<int> _privateTimeViewTypeProperty = new Property<int>();
    private readonly Property<string> _privateTaskTimeTitleProperty = new Property<string>();
    private readonly Property<string> _privateTaskTimeValueProperty = new Property<string>();
    private readonly Property<string> _privateTaskTimeValueSmallProperty = new Property<string>();
    private readonly Property<string> _privateSpeedUpBtnTextProperty = new Property<string>();
    private readonly Property<float> _privateScrollValueProperty = new Property<float>();
    private readonly Property<string> _privateProgressValueProperty = new Property<string>();
    private readonly Property<double> _privateTimeSecondsProperty = new Property<double>();
    /// <summary>
    /// Holds the TaskStatus enum cast to int so the prefab can switch its layout on it.
    /// </summary>
    private readonly Property<int> _privateTaskStatusViewProperty = new Property<int>();
    private readonly Property<bool> _privateIsExpandedProperty = new Property<bool>();
    private readonly Property<bool> _privateIsEnabledProperty = new Property<bool>();
    /// <summary>
    /// Holds the TaskType enum cast to int; UpdateView also uses it to index the localized type
    /// names.
    /// </summary>
    private readonly Property<int> _privateTaskTypeViewProperty = new Property<int>();
    private readonly Property<bool> _privateActivateBtnIsEnabledProperty = new Property<bool>();
    private readonly Property<string> _privateActivateTaskBtnTextProperty = new Property<string>();
    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateTakeAwardBtnTextProperty = new Property<string>();
    private readonly Property<bool> _privateUberEffectEnableProperty = new Property<bool>();

    public TaskBlock(TaskData task, Scroll scroll) : base("Blocks/Task/TaskBlock")
    {
        _task = task;
        _scroll = scroll;
    }

    //---------------------------------

    public Property<string> TaskTypeTitleProperty
    {
        get
        {
            return _privateTaskTypeTitleProperty;
        }
    }

    public string TaskTypeTitle
    {
        get
        {
            return TaskTypeTitleProperty.GetValue();
        }
        set
        {
            TaskTypeTitleProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> TaskTypeValueProperty
    {
        get
        {
            return _privateTaskTypeValueProperty;
        }
    }

    public string TaskTypeValue
    {
        get
        {
            return TaskTypeValueProperty.GetValue();
        }
        set
        {
            TaskTypeValueProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<int> TimeViewTypeProperty
    {
        get
        {
            return _privateTimeViewTypeProperty;
        }
    }

    public int TimeViewType
    {
        get
        {
            return TimeViewTypeProperty.GetValue();
        }
        set
        {
            TimeViewTypeProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> TaskTimeTitleProperty
    {
        get
        {
            return _privateTaskTimeTitleProperty;
        }
    }

    public string TaskTimeTitle
    {
        get
        {
            return TaskTimeTitleProperty.GetValue();
        }
        set
        {
            TaskTimeTitleProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> TaskTimeValueProperty
    {
        get
        {
            return _privateTaskTimeValueProperty;
        }
    }

    public string TaskTimeValue
    {
        get
        {
            return TaskTimeValueProperty.GetValue();
        }
        set
        {
            TaskTimeValueProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> TaskTimeValueSmallProperty
    {
        get
        {
            return _privateTaskTimeValueSmallProperty;
        }
    }

    public string TaskTimeValueSmall
    {
        get
        {
            return TaskTimeValueSmallProperty.GetValue();
        }
        set
        {
            TaskTimeValueSmallProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> SpeedUpBtnTextProperty
    {
        get
        {
            return _privateSpeedUpBtnTextProperty;
        }
    }

    public string SpeedUpBtnText
    {
        get
        {
            return SpeedUpBtnTextProperty.GetValue();
        }
        set
        {
            SpeedUpBtnTextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<float> ScrollValueProperty
    {
        get
        {
            return _privateScrollValueProperty;
        }
    }

    public float ScrollValue
    {
        get
        {
            return ScrollValueProperty.GetValue();
        }
        set
        {
            ScrollValueProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> ProgressValueProperty
    {
        get
        {
            return _privateProgressValueProperty;
        }
    }

    public string ProgressValue
    {
        get
        {
            return ProgressValueProperty.GetValue();
        }
        set
        {
            ProgressValueProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<double> TimeSecondsProperty
    {
        get
        {
            return _privateTimeSecondsProperty;
        }
    }

    public double TimeSeconds
    {
        get
        {
            return TimeSecondsProperty.GetValue();
        }
        // Writing TimeSeconds also rewrites ProgressValue as formatted text, so each assignment
        // from FrameUpdate keeps the countdown label in step with the number.
        set
        {
            ProgressValue = Helper.SecondsToString(value);
            TimeSecondsProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<int> TaskStatusViewProperty
    {
        get
        {
            return _privateTaskStatusViewProperty;
        }
    }

    public int TaskStatusView
    {
        get
        {
            return TaskStatusViewProperty.GetValue();
        }
        set
        {
            TaskStatusViewProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<bool> IsExpandedProperty
    {
        get
        {
            return _privateIsExpandedProperty;
        }
    }

    public bool IsExpanded
    {
        get
        {
            return IsExpandedProperty.GetValue();
        }
        set
        {
            IsExpandedProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<bool> IsEnabledProperty
    {
        get
        {
            return _privateIsEnabledProperty;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return IsEnabledProperty.GetValue();
        }
        set
        {
            IsEnabledProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<int> TaskTypeViewProperty
    {
        get
        {
            return _privateTaskTypeViewProperty;
        }
    }

    public int TaskTypeView
    {
        get
        {
            return TaskTypeViewProperty.GetValue();
        }
        set
        {
            TaskTypeViewProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<bool> ActivateBtnIsEnabledProperty
    {
        get
        {
            return _privateActivateBtnIsEnabledProperty;
        }
    }

    public bool ActivateBtnIsEnabled
    {
        get
        {
            return ActivateBtnIsEnabledProperty.GetValue();
        }
        set
        {
            ActivateBtnIsEnabledProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> ActivateTaskBtnTextProperty
    {
        get
        {
            return _privateActivateTaskBtnTextProperty;
        }
    }

    public string ActivateTaskBtnText
    {
        get
        {
            return ActivateTaskBtnTextProperty.GetValue();
        }
        set
        {
            ActivateTaskBtnTextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> TitleProperty
    {
        get
        {
            return _privateTitleProperty;
        }
    }

    public string Title
    {
        get
        {
            return TitleProperty.GetValue();
        }
        set
        {
            TitleProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<string> TakeAwardBtnTextProperty
    {
        get
        {
            return _privateTakeAwardBtnTextProperty;
        }
    }

    public string TakeAwardBtnText
    {
        get
        {
            return TakeAwardBtnTextProperty.GetValue();
        }
        set
        {
            TakeAwardBtnTextProperty.SetValue(value);
        }
    }

    //---------------------------------

    public Property<bool> UberEffectEnableProperty
    {
        get
        {
            return _privateUberEffectEnableProperty;
        }
    }

    public bool UberEffectEnable
    {
        get
        {
            return UberEffectEnableProperty.GetValue();
        }
        set
        {
            UberEffectEnableProperty.SetValue(value);
        }
    }

    //---------------------------------

    public virtual void ExpandClick()
    {
        // Toggled first, so UpdateAwardsBlock works from the new state.
        IsExpanded = !IsExpanded;

        UpdateAwardsBlock();

        SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
        
        // Collapsing ends here. On expansion, the parent ListBox is asked one frame later to show
        // the item at IndexInParent + 1, which is where AddTaskAwardsBlock puts the awards block.
        if(!IsExpanded)
            return;

        Helper.Wait1Frame((() =>
        {
            var parents = this.FindParent<ListBox>();

            if(parents == null)
                return;

            parents.ShowItem(IndexInParent + 1);
        }));
    }

    /// <summary>
    /// PressStart and PressEnd switch the highlight effect on only while the row is being pressed.
    /// </summary>
    public void PressStart()
    {
        UberEffectEnable = true;
    }

    public void PressEnd()
    {
        UberEffectEnable = false;
    }

    public void ActivateTaskBtnClick()
    {
        // Requests are ignored while another server command is pending, so a double click cannot
        // send Activate twice.
        if (Server.BasePlugin.IsWaitCommand) return;

        // Both id and class are sent; UpdateView later disables Begin for other tasks of the same
        // class.
        CoreBase.Server.Task.Activate(_task.Id, _task.Class);

        SoundManager.Instance.PlaySoundByName("task_start", string.Empty);
    }

    
    public void TakeAwardBtnClick()
    {
        if (Server.BasePlugin.IsWaitCommand) return;

        CoreBase.Server.Task.TakeAward(_task.Id);

        SoundManager.Instance.PlaySoundByName("pick_up_award", string.Empty);
    }

    public void SpeedUpBtnClick()
    {
        // The speed-up dialog is keyed by task id only.
        if (_task == null || Server.BasePlugin.IsWaitCommand) return;

        PanelManager.ShowTaskSpeedup(_task.Id);
    }

    public TaskData Task
    {
        get { return _task; }
    }

    public void UpdateView()
    {
        // Status and type views are written first because TaskTypeValue below indexes by
        // TaskTypeView.
        TaskStatusView = (int) _task.Status;
        TaskTypeView = (int) _task.Type;
        
        Title = Language.Tasks.Title[_task.TextId];
        TaskTypeTitle = Language.Tasks_Dialog.Type;
        TaskTypeValue = Language.Tasks_Dialog.Task_Types[TaskTypeView];

        TimeViewType = _task.Status == TaskStatus.Processing ? 1 : 0;
        
        TaskTimeTitle = Language.Tasks_Dialog.Time;
        // A completed task shows only the "done" text; any other status shows the task's total
        // duration in the small time field.
        TaskTimeValue = _task.Status == TaskStatus.Complete ? Language.Tasks_Dialog.TaskIsDone : string.Empty;
        TaskTimeValueSmall = _task.Status == TaskStatus.Complete ? string.Empty : Helper.SecondsToString(_task.TotalTime);

        switch (_task.Status)
        {
            // Begin is enabled only if no other task of the same class is already processing. For
            // example, while one Building task runs, every Active Building task gets a disabled
            // Begin. The loop stops at the first match.
            case TaskStatus.Active:
                var kvp = CoreBase.Game.User.Tasks;
                var btnIsEnabled = true;

                foreach (var task in kvp)
                {
                    if (task.Value.Status != TaskStatus.Processing || task.Value.Class != _task.Class)
                        continue;

                    btnIsEnabled = false;
                        break;
                }

                ActivateBtnIsEnabled = btnIsEnabled;
                ActivateTaskBtnText = Language.Common.Begin;
                break;

            // Progress is the elapsed fraction of total time: with TotalTime 600 and RemainingTime
            // 150, (600 − 150) / 600 = 0.75. The label shows the 150 seconds still to go.
            case TaskStatus.Processing:
                ActivateTaskBtnText = Language.Common.Begin;
                SpeedUpBtnText = Language.Common.SpeedUp;
                ScrollValue = (_task.TotalTime - _task.RemainingTime)/_task.TotalTime;
                ProgressValue = Helper.SecondsToString(_task.RemainingTime);
                break;

            // For other statuses the switch sets nothing, so the button properties keep their
            // previous values.
            case TaskStatus.Complete:
                TakeAwardBtnText = Language.Common.Take;
                break;
        }
    }

    protected override void CreateControls() 
    {
        base.CreateControls();

        // Every row starts collapsed with the press effect off before its first view refresh.
        IsExpanded = false;
        UberEffectEnable = false;

        UpdateView();

        // Subscribed after the first UpdateView, so later refreshes come only from server task
        // changes.
        CoreBase.Server.Task.Changed += TaskChangedHandler;
    }

    protected virtual void AddTaskAwardsBlock(ListBox list)
    {
        // The awards block is resolved through IoCSetup with this task's id and presents and
        // inserted at NextSibling, directly after this row. The `as` cast leaves _awardsBlock null
        // if the resolved control is not a TaskAwardsBlock.
        _awardsBlock = list.AddChild(IoCSetup.Resolve<TaskAwardsBlock>(_task.Id, _task.Presents.List), NextSibling) as TaskAwardsBlock;
    }

    protected void UpdateAwardsBlock()
    {
        // An awards block with no parent while this row still has one has been removed from the
        // list (for example after cleaning itself), so the stale reference is dropped.
        if (_awardsBlock != null && _awardsBlock.Parent == null && Parent != null)
            _awardsBlock = null;
        
        if (!IsExpanded)
        {
            if (_awardsBlock != null)
            {
                _awardsBlock.Visible = false;
            }
        }
        else
        {
            // The block is created on first expansion only when the row sits inside a ListBox;
            // later expansions just make it visible again.
            if (_awardsBlock == null)
            {
                var list = this.FindParent<ListBox>();
                if (list != null)
                {
                    AddTaskAwardsBlock(list);
                }
            }
            else
            {
                _awardsBlock.Visible = true;
            }
        }

        // Both the scroll area and this row are refreshed after every show, hide or create.
        _scroll.Update();
        Update();
    }
    
    private void TaskChangedHandler(UpdateTypes type, TaskEventData data)
    {
        // The view is refreshed for any task change, whatever its update type and whichever task
        // it concerns.
        UpdateView();

        for (var i = 0; i < data.Tasks.Count; i++)
        {
            if (data.Tasks[i].Id != _task.Id)
                continue;

            break;
        }
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        // Only processing tasks change between frames; the other statuses are handled by
        // UpdateView.
        if (_task.Status != TaskStatus.Processing)
            return;

        // Enabled only while more than 3 seconds remain. With 2.5 seconds left it turns false, and
        // with 3.5 seconds left it is true.
        IsEnabled = _task.RemainingTime > 3f;
        ScrollValue = (_task.TotalTime - _task.RemainingTime)/_task.TotalTime;
        TimeSeconds = _task.RemainingTime;
    }
}
