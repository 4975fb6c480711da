/*
 * Builds the reward list shown under one task by passing each present to the subclass's
 * AddAwardBonusBlock in a fixed order. Presents are grouped first by present kind and then, for
 * resource presents, by resource type. Once the list is filled, it listens to the server's task
 * events. It removes itself through Clean when its own task is removed or when all tasks are
 * removed.
 */
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

/// <summary>
/// Abstract because only a subclass decides how a single present is drawn; this base only decides
/// which presents are shown and in what order.
/// </summary>
public abstract class TaskAwardsBlock : DynamicControl
{
    private readonly Property<string> _privateTitleProperty = new Property<string>();

    /// <summary>
    /// Called once per present whose type appears in the ordered list in CreateControls; presents
    /// of any other type never reach it.
    /// </summary>
    protected abstract void AddAwardBonusBlock(PresentData data);

    /// <summary>
    /// Used only to recognise this block's own task in removal events.
    /// </summary>
    private readonly string _taskId;
    private readonly List<PresentData> _presents;

    public TaskAwardsBlock(string taskId, List<PresentData> presents) : base("Blocks/Task/TaskAwardsBlock")
    {
        _taskId = taskId;
        _presents = presents;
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

    /// <summary>
    /// Child award blocks are parented under the prefab's "childs" node rather than the root.
    /// </summary>
    public override UnityEngine.Transform ContentTransform
    {
        get
        {
            return Instance.transform.Find("childs");
        }
    }

    /// <summary>
    /// Removing a handler that is not subscribed is a no-op for C# events, so Clean may run more
    /// than once, including from the handlers below.
    /// </summary>
    public override void Clean()
    {
        CoreBase.Server.Task.Changed -= TaskChangedHandler;
        CoreBase.Server.Task.TasksRemoveAll -= TaskRemoveAllHandler;
        base.Clean();
    }

    /// <summary>
    /// Kinds are added in this order: buildings, permanent buildings, research, units, items,
    /// talismans, build decors, land and decors, then resources. For example, presents [FOOD
    /// resource, UNIT, RESEARCH] are shown as RESEARCH, UNIT, FOOD.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        Title = Language.Tasks_Dialog.Reward;
        
        List<PresentData> temp;

        temp = GetPresentsByType(PresentType.BUILDINGS);
        for (int i = 0; i < temp.Count; i++)
        {
            AddAwardBonusBlock(temp[i]);
        }

        temp = GetPresentsByType(PresentType.BUILDINGS_PERMANENT);
        for (int i = 0; i < temp.Count; i++)
        {
            AddAwardBonusBlock(temp[i]);
        }
        
        temp = GetPresentsByType(PresentType.RESEARCH);
        for (int i = 0; i < temp.Count; i++)
        {
            AddAwardBonusBlock(temp[i]);
        }

        temp = GetPresentsByType(PresentType.UNIT);
        for (int i = 0; i < temp.Count; i++)
        {
            AddAwardBonusBlock(temp[i]);
        }

        temp = GetPresentsByType(PresentType.ITEM);
        for (int i = 0; i < temp.Count; i++)
        {
            AddAwardBonusBlock(temp[i]);
        }

        temp = GetPresentsByType(PresentType.TALISMANS);
        for (int i = 0; i < temp.Count; i++)
        {
            AddAwardBonusBlock(temp[i]);
        }

        temp = GetPresentsByType(PresentType.BUILD_DECORS);
        for (int i = 0; i < temp.Count; i++)
        {
            AddAwardBonusBlock(temp[i]);
        }
        
        temp = GetPresentsByType(PresentType.LAND);
        for (int i = 0; i < temp.Count; i++)
        {
            AddAwardBonusBlock(temp[i]);
        }

        temp = GetPresentsByType(PresentType.DECORS);
        for (int i = 0; i < temp.Count; i++)
        {
            AddAwardBonusBlock(temp[i]);
        }

        // Resources are split again by resource type: paladium, money, gold, food, wood. A
        // resource present of any other type is never shown.
        var resources = GetPresentsByType(PresentType.RESOURCES);

        var tempResources = GetResourceByType(resources, ResourceType.PALADIUM);
        for (int i = 0; i < tempResources.Count; i++)
        {
            AddAwardBonusBlock(tempResources[i]);
        }

        tempResources = GetResourceByType(resources, ResourceType.MONEY);
        for (int i = 0; i < tempResources.Count; i++)
        {
            AddAwardBonusBlock(tempResources[i]);
        }

        tempResources = GetResourceByType(resources, ResourceType.GOLD);
        for (int i = 0; i < tempResources.Count; i++)
        {
            AddAwardBonusBlock(tempResources[i]);
        }

        tempResources = GetResourceByType(resources, ResourceType.FOOD);
        for (int i = 0; i < tempResources.Count; i++)
        {
            AddAwardBonusBlock(tempResources[i]);
        }

        tempResources = GetResourceByType(resources, ResourceType.WOOD);
        for (int i = 0; i < tempResources.Count; i++)
        {
            AddAwardBonusBlock(tempResources[i]);
        }

        // Runs once, after every award block is in place.
        Update();

        // Subscriptions are made only after the content is built; Clean removes both.
        CoreBase.Server.Task.Changed += TaskChangedHandler;
        CoreBase.Server.Task.TasksRemoveAll += TaskRemoveAllHandler;
    }

    /// <summary>
    /// Linear filter that keeps the input order. It returns an empty list when nothing matches, so
    /// the caller's loop simply does not run.
    /// </summary>
    private List<PresentData> GetPresentsByType(PresentType type)
    {
        var result = new List<PresentData>();
        
        for (int i = 0; i < _presents.Count; i++)
        {
            if(_presents[i].Type != type)
                continue;
            
            result.Add(_presents[i]);
        }

        return result;
    }

    /// <summary>
    /// Same filter applied to an already filtered list, this time on the Resource field.
    /// </summary>
    private List<PresentData> GetResourceByType(List<PresentData> resList, ResourceType type)
    {
        var result = new List<PresentData>();

        for (int i = 0; i < resList.Count; i++)
        {
            if(resList[i].Resource != type)
                continue;
            
            result.Add(resList[i]);
        }

        return result;
    }

    /// <summary>
    /// Only Remove updates matter. The first task in the batch with this block's id triggers Clean,
    /// and the break stops a second Clean for a duplicate id.
    /// </summary>
    private void TaskChangedHandler(UpdateTypes type, TaskEventData v)
    {
        if (type != UpdateTypes.Remove)
            return;
        
        for (var i = 0; i < v.Tasks.Count; i++)
        {
            if (v.Tasks[i].Id != _taskId)
                continue;
            
            Clean();
            break;
        }
    }

    /// <summary>
    /// Clearing all tasks always removes the awards block, whatever task it belongs to.
    /// </summary>
    private void TaskRemoveAllHandler()
    {
        Clean();
    }
}
