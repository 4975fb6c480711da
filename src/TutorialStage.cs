/// <summary>
/// A stage of the tutorial, bound to one quest. TutorialManager starts it at the step that the
/// quest's state calls for: the task, the task in progress, or taking the reward. The stage calls
/// Finish when its last step is over.
/// </summary>
public abstract class TutorialStage
{
    public abstract int QuestId { get; }

    /// <summary>
    /// True when the quest's task has been begun and is not over yet.
    /// </summary>
    public abstract bool IsTaskInProgress { get; }

    public virtual void StartTaskSteps()
    {
        CoreBase.Log("Tutorial: quest {0}, task", QuestId);
    }

    public virtual void StartTaskInProgressSteps()
    {
        CoreBase.Log("Tutorial: quest {0}, task in progress", QuestId);
    }

    public virtual void StartRewardSteps()
    {
        CoreBase.Log("Tutorial: quest {0}, reward", QuestId);
    }

    protected void Finish()
    {
        CoreBase.Log("Tutorial: quest {0} finished", QuestId);
        TutorialManager.Instance.StageFinished(this);
    }
}
