/*
 * Shows the countdown until the task list next refreshes. It reads the TaskManager's tasksTime at
 * creation, again on every PanelManager frame, and whenever TasksTimeChanged reports a new value.
 * Clean detaches both handlers.
 */
using EZData;

public class TaskRefreshComponent : DynamicControl
{
    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateTimeValueProperty = new Property<string>();

    public TaskRefreshComponent() : base("Blocks/Task/TaskRefreshComponent")
    {
    }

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

    public Property<string> TimeValueProperty
    {
        get
        {
            return _privateTimeValueProperty;
        }
    }

    public string TimeValue
    {
        get
        {
            return TimeValueProperty.GetValue();
        }
        set
        {
            TimeValueProperty.SetValue(value);
        }
    }

    //---------------------------------

    public override void Clean()
    {
        base.Clean();

        PanelManager.Instance.FrameUpdate -= FrameUpdateHandler;
        CoreBase.Game.TaskManager.TasksTimeChanged -= TasksTimeChanged;
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();

        Title = Language.Tasks_Dialog.TimeLeftTillUpdateTaskList;
        TimeValue = Helper.SecondsToString(CoreBase.Game.TaskManager.tasksTime);

        CoreBase.Game.TaskManager.TasksTimeChanged += TasksTimeChanged;
        PanelManager.Instance.FrameUpdate += FrameUpdateHandler;
    }

    /// <summary>
    /// Shows the value carried by the event directly, without reading TaskManager.
    /// </summary>
    private void TasksTimeChanged(float taskTime)
    {
        TimeValue = Helper.SecondsToString(taskTime);
    }

    /// <summary>
    /// Re-reading every frame keeps the label moving even when no TasksTimeChanged event fires.
    /// </summary>
    private void FrameUpdateHandler()
    {
        TimeValue = Helper.SecondsToString(CoreBase.Game.TaskManager.tasksTime);
    }
}
