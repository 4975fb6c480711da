/*
 * Speed-up block variants, one for each kind of queue: item crafting, hospital recovery, jewel
 * crafting, marches, research, tasks and unit training. Each one overrides the base update hook
 * for its queue and finds its entry by Data.QueueKey or by city. It then sets Description and
 * stores the entry in _queueData. Hospital, march, research, task and training blocks call
 * PanelManager.Back when their entry is gone. The craft, jewel and research blocks override
 * FreeBoostClick: they run the base click first, then ask the server to finish the entry, unless
 * _queueData is null or FreeAccelerateDisabled returns true.
 */
using Braredex.Vikings.Server.API;
using System.Collections.Generic;
using Data;

public class CraftSpeedupBlock : SpeedupBlock
{
    public CraftSpeedupBlock()
    {
    }

    protected override void CraftUpdated()
    {
        base.CraftUpdated();
        // The flag is raised before the lookup, so it is set even when the entry has already left
        // the queue.
        _checkFreeSpeedup = true;

        // When the key has left the queue, the method returns early and the previous Description
        // and _queueData stay in place.
        if (!CoreBase.Game.User.CraftQueue.ContainsKey(Data.QueueKey)) return;

        var craftData = CoreBase.Game.User.CraftQueue[Data.QueueKey];
        Description = string.Format(Language.SpeedUpProcess_Dialog.CreatingItemInProgress, CoreBase.Game.Dictionary.Armors[craftData.Id].Name);

        _queueData = craftData;
    }

    public override void FreeBoostClick()
    {
        base.FreeBoostClick();

        if (_queueData == null || _queueData.FreeAccelerateDisabled())
            return;

        // Completion is sent for the user's current city, not for Data.CityId.
        CoreBase.Server.Craft.CompleteCraft(CoreBase.Game.User.CurrentCityId, Data.QueueKey);
    }
}

public class HospitalSpeedupBlock : SpeedupBlock
{
    public HospitalSpeedupBlock()
    {
    }

    protected override void UnitsUpdated()
    {
        base.UnitsUpdated();

        // The optional "changeVisibility" callback from Data runs in both branches. When the queue
        // is gone, it runs after PanelManager.Back.
        var function = Data.Get<EmptyHandler>("changeVisibility");

        // The recovery entry is looked up by the current city, while the unit count below uses
        // Data.CityId.
        var recoveryData = DataHelper.GetRecoveryQueueData(CoreBase.Game.User.CurrentCityId);
        if (recoveryData == null)
        {
            PanelManager.Back();
            if (function != null)
                function();
            return;
        }

        if (function != null)
            function();

        Description = string.Format(Language.SpeedUpProcess_Dialog.RecoveringWarriorInProgress, Helper.FormatNumberWithSeparator(DataHelper.GetRecoveryQueueUnitsNumber(Data.CityId)));
        _queueData = recoveryData;
    }
}

public class JewelryCraftSpeedupBlock : SpeedupBlock
{
    public JewelryCraftSpeedupBlock()
    {
    }

    protected override void CraftUpdated()
    {
        base.CraftUpdated();
        _checkFreeSpeedup = true;

        if (!CoreBase.Game.User.JewelCraftQueue.ContainsKey(Data.QueueKey)) return;

        var craftData = CoreBase.Game.User.JewelCraftQueue[Data.QueueKey];
        Description = string.Format(Language.Jewellery_Dialog.ProcessCombineGems, CoreBase.Game.Dictionary.Jewels[craftData.Id].Name);

        _queueData = craftData;
    }

    public override void FreeBoostClick()
    {
        base.FreeBoostClick();

        if (_queueData == null || _queueData.FreeAccelerateDisabled())
            return;


        CoreBase.Server.Craft.CompleteJewelCraft(CoreBase.Game.User.CurrentCityId, Data.QueueKey);
    }
}

public class MarchSpeedupBlock : SpeedupBlock
{
    public MarchSpeedupBlock()
    {
    }

    /// <summary>
    /// Raised from UpdateData with the march's direction each time a refresh finds the march.
    /// </summary>
    public event ParameterHandler<MarchDirection> DirectionEvent;

    /// <summary>
    /// True while the march is returning. UpdateProgressTime sets it before the base class draws
    /// the progress.
    /// </summary>
    public EZData.Property<bool> ProgressIsReverseProperty { get; } = new EZData.Property<bool>();

    public bool ProgressIsReverse { get { return ProgressIsReverseProperty.GetValue();} set { ProgressIsReverseProperty.SetValue(value);}}

    protected override void CreateControls()
    {
        base.CreateControls();

        // These subscriptions are removed again in Clean. The two must stay paired, or the
        // handlers keep running after the block is cleaned.
        CoreBase.Game.MarchManager.QueueChanged += QueueChangedHandler;
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
        
        UpdateData();
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.MarchManager.QueueChanged -= QueueChangedHandler;
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
    }

    /// <summary>
    /// Every march queue change triggers a full refresh, whatever the update type, city or list of
    /// keys.
    /// </summary>
    void QueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        UpdateData();
    }

    /// <summary>
    /// Only alliance removal is handled. With no march loaded, the panel goes back. A march with an
    /// AssaultId closes all panels. A march without one stays open.
    /// </summary>
    void AllianceChangedHandler(UpdateTypes type)
    {
        if(type != UpdateTypes.Remove)
            return;

        var march = _queueData as MarchData;
        if (march == null)
        {
            PanelManager.Back();
            return;
        }

        if(string.IsNullOrEmpty(march.AssaultId))
            return;

        PanelManager.CloseAll();
    }

    void UpdateData()
    {
        if (Data == null)
            return;

        var march = DataHelper.GetMarchData(Data.CityId, Data.QueueKey);
        // _queueData is assigned even when the lookup returns null, so UpdateProgressTime skips
        // its work afterwards.
        _queueData = march;
        if (_queueData == null)
        {
            PanelManager.Back();
            return;
        }

        Description = Language.City_Dialog.MarchIsPerformed;

        if(DirectionEvent != null)
            DirectionEvent(march.Direction);
    }

    protected override void UpdateProgressTime()
    {
        if (_queueData == null)
            return;

        // The cast depends on UpdateData being the only writer of _queueData, and it stores only
        // MarchData results.
        ProgressIsReverse = (_queueData as MarchData).Direction == MarchDirection.Return;

        base.UpdateProgressTime();
    }
}

public class ResearchSpeedupBlock : SpeedupBlock
{
    public ResearchSpeedupBlock()
    {
    }

    public override void FreeBoostClick()
    {
        base.FreeBoostClick();

        if (_queueData == null || _queueData.FreeAccelerateDisabled())
            return;


        // Research is completed by its TimerKey rather than by Data.QueueKey.
        CoreBase.Server.Research.Complete(_queueData.TimerKey);
    }

    protected override void ResearchUpdated()
    {
        base.ResearchUpdated();

        // Updates that arrive while the panel is being cleaned are ignored.
        if (Data == null || IsPanelCleaning)
            return;

        _checkFreeSpeedup = true;
        var researchData = DataHelper.GetResearchQueueData(Data.QueueKey);
        if (researchData == null)
        {
            PanelManager.Back();
            return;
        }
        
        // The research name table is indexed by the research type as an int.
        var researchName = (string)Language.Researches.Name[(int) researchData.Research.Type];
        Description = string.Format(Language.SpeedUpProcess_Dialog.ResearchIsImprovedUpToLevel, researchName, researchData.Level);
        _queueData = researchData;
    }
}

public class TaskSpeedupBlock : SpeedupBlock
{
    public TaskSpeedupBlock()
    {
    }

    protected override void TaskUpdated()
    {
        base.TaskUpdated();

        var task = DataHelper.GetTaskData(Data.QueueKey);
        // A task that has reached Complete is handled like a missing task, so the panel goes back.
        if (task == null || task.Status == Braredex.Vikings.Server.API.Dictionary.TaskStatus.Complete)
        {
            PanelManager.Back();
            return;
        }

        Description = string.Format(Language.SpeedUpProcess_Dialog.CompletingTaskInProgress, Language.Tasks.Title[task.TextId]);
        _queueData = task;
    }
}

public class UnitTrainingSpeedupBlock : SpeedupBlock
{
    public UnitTrainingSpeedupBlock()
    {
    }

    protected override void UnitsUpdated()
    {
        base.UnitsUpdated();
        // Training clears _checkFreeSpeedup on every update, whereas the other blocks set it.
        _checkFreeSpeedup = false;

        if (Data == null || IsPanelCleaning)
            return;


        var unitData = DataHelper.GetUnitQueueData(Data.CityId, Data.QueueKey);
        if (unitData == null)
        {
            PanelManager.Back();
            return;
        }

        Description = string.Format(Language.SpeedUpProcess_Dialog.TrainingWarriorInProgress, unitData.Unit.Name, Helper.FormatNumberWithSeparator(unitData.Count));
        _queueData = unitData;
    }

    public override void FreeBoostClick()
    {
        UnityEngine.Debug.Log(" -- UnitTrainingSpeedupBlock.FreeBoostClick");
    }
}
