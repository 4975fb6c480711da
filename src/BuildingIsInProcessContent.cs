/*
 * Shows the current city's running builder job in a modal, with a timer, progress, and free-boost,
 * speedup and help actions. CreateControls and every FrameUpdate call UpdatePanel, which first
 * picks the job through UpdateData and then refreshes the bound values through UpdateVisualData.
 * UpdateData keeps the held job until 0.1 seconds or less remain. It then takes the first
 * building-queue entry, else the first destroy-queue entry, else clears the job; an empty city
 * closes the panel only on the opening pass. The click handlers use the job kind to choose between
 * the queue key and the destroy key.
 */
using System.Linq;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class BuildingIsInProcessContent : DynamicControl
{
    /// <summary>
    /// The job currently shown; null when neither queue had entries at the last re-pick.
    /// </summary>
    private BuildingData _buildingData;

    private enum ProcessType
    {
        none,
        building,
        upgrade,
        destruction,
    }
    
    /// <summary>
    /// Set together with _buildingData in UpdateData; none makes UpdateVisualData show the complete
    /// state.
    /// </summary>
    private ProcessType _currentProcessType;

    public BuildingIsInProcessContent() : base("BuildingsStorePanel/BuildingIsInProcessContent")
	{
	}

    #region Properties
    
    public EZData.Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }
    private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
    
    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }
    
    public EZData.Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();
    
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }
    
    public EZData.Property<bool> TimerVisibleProperty
    {
        get { return _privateTimerVisibleProperty; }
    }
    private readonly EZData.Property<bool> _privateTimerVisibleProperty = new EZData.Property<bool>();
    
    public bool TimerVisible
    {
        get { return TimerVisibleProperty.GetValue(); }
        set { TimerVisibleProperty.SetValue(value); }
    }
    
    public EZData.Property<bool> CompleteVisibleProperty
    {
        get { return _privateCompleteVisibleProperty; }
    }
    private readonly EZData.Property<bool> _privateCompleteVisibleProperty = new EZData.Property<bool>();
    
    public bool CompleteVisible
    {
        get { return CompleteVisibleProperty.GetValue(); }
        set { CompleteVisibleProperty.SetValue(value); }
    }

    /// <summary>
    /// Set in CreateControls and cleared at the end of the next UpdateData call that gets past its
    /// early return, so the empty-queue Back call happens only when the panel opens with both
    /// queues empty.
    /// </summary>
    private bool _firstRun;
    
    public EZData.Property<bool> FreeBoostEnabledProperty
    {
        get { return _privateFreeBoostEnabledProperty; }
    }
    private readonly EZData.Property<bool> _privateFreeBoostEnabledProperty = new EZData.Property<bool>();
    
    public bool FreeBoostEnabled
    {
        get { return FreeBoostEnabledProperty.GetValue(); }
        set { FreeBoostEnabledProperty.SetValue(value); }
    }
    
    public EZData.Property<bool> HelpEnabledProperty
    {
        get { return _privateHelpEnabledProperty; }
    }
    private readonly EZData.Property<bool> _privateHelpEnabledProperty = new EZData.Property<bool>();
    
    public bool HelpEnabled
    {
        get { return HelpEnabledProperty.GetValue(); }
        set { HelpEnabledProperty.SetValue(value); }
    }

    public EZData.Property<bool> YesButtonEnabledProperty
    {
        get { return _privateYesButtonEnabledProperty; }
    }
    private readonly EZData.Property<bool> _privateYesButtonEnabledProperty = new EZData.Property<bool>();
    
    public bool YesButtonEnabled
    {
        get { return YesButtonEnabledProperty.GetValue(); }
        set { YesButtonEnabledProperty.SetValue(value); }
    }
    
    public EZData.Property<string> TimeTextProperty
    {
        get { return _privateTimeTextProperty; }
    }
    private readonly EZData.Property<string> _privateTimeTextProperty = new EZData.Property<string>();
    
    public string TimeText
    {
        get { return TimeTextProperty.GetValue(); }
        set { TimeTextProperty.SetValue(value); }
    }
    
    public EZData.Property<double> TimeSecondsProperty
    {
        get { return _privateTimeSecondsProperty; }
    }
    private readonly EZData.Property<double> _privateTimeSecondsProperty = new EZData.Property<double>();
    
    public double TimeSeconds
    {
        get { return TimeSecondsProperty.GetValue(); }
        // Setting the seconds also rewrites TimeText, so the two bound values change together; the
        // double is cast to float for formatting.
        set
        { 
            TimeText = Helper.SecondsToString((float)value, " ");
            TimeSecondsProperty.SetValue(value);
        }
    }
    
    public EZData.Property<float> TimeScrollValueProperty
    {
        get { return _privateTimeScrollValueProperty; }
    }
    private readonly EZData.Property<float> _privateTimeScrollValueProperty = new EZData.Property<float>();
    
    public float TimeScrollValue
    {
        get { return TimeScrollValueProperty.GetValue(); }
        set { TimeScrollValueProperty.SetValue(value); }
    }

    #endregion

    /// <summary>
    /// Uses the queue key with false for construction or upgrade, and the destroy key with true for
    /// removal; with no job or kind none, it does nothing.
    /// </summary>
    public void OnSpeedupClick()
    {
        if (_buildingData == null)
        {
            return;
        }
        
         switch (_currentProcessType)
        {
            case ProcessType.building:
            case ProcessType.upgrade:
                PanelManager.ShowBuildingSpeedup(_buildingData.CityId, _buildingData.QueueKey, false);
                break;
            case ProcessType.destruction:
                PanelManager.ShowBuildingSpeedup(_buildingData.CityId, _buildingData.DestroyKey, true);
                break;
        }
    }
    
    public void OnCloseClick()
    {
        PanelManager.Back();
    }
    
    public void FreeBoostClick()
    {
        // Does nothing without a job or when the data reports free acceleration as disabled;
        // completion goes through the building or destroy call depending on the job kind.
        if (_buildingData == null || _buildingData.FreeAccelerateDisabled())
        {
            return;
        }
        
        switch (_currentProcessType)
        {
            case ProcessType.building:
            case ProcessType.upgrade:
                CoreBase.Server.Building.Complete(_buildingData.CityId, _buildingData.QueueKey);
                break;
            case ProcessType.destruction:
                CoreBase.Server.Building.DestroyComplete(_buildingData.CityId, _buildingData.DestroyKey);
                break;
        }
    }

    protected override void CreateControls()
    {
        // The flag must be set before UpdatePanel runs, so that its UpdateData can tell the
        // opening pass from later frames.
        _firstRun = true;
        base.CreateControls();
        UpdatePanel();
    }
    
    protected override void FrameUpdate()
    {
        // The job is re-checked and every bound value is rewritten on each frame update, so the
        // view follows RemainingTime without any events.
        base.FrameUpdate();
        UpdatePanel();
    }

    private void UpdatePanel()
    {           
        // The order matters, because UpdateVisualData reads _buildingData and _currentProcessType
        // exactly as UpdateData has just left them.
        UpdateData();
        UpdateVisualData();
    }

    private void UpdateData()
    {
        var currentCity = CoreBase.Game.User.CurrentCity;
        // Keeps the current job while more than 0.1 seconds remain; for example, 5 seconds left
        // returns here, while 0.05 seconds left or no job at all re-reads the queues.
        if (_buildingData != null && _buildingData.RemainingTime > 0.1f)
        {
            return;
        }
        
        // Construction jobs take priority over removals; First() takes the first entry the queue
        // enumerates.
        if (currentCity.BuildingsQueue.Count > 0)
        {
            _buildingData = CoreBase.Game.User.CurrentCity.BuildingsQueue.First().Value;
            // Level 1 counts as new construction and any other level as an upgrade.
            _currentProcessType = _buildingData.Level == 1 ? ProcessType.building : ProcessType.upgrade;
            TimerVisible = true;
            CompleteVisible = false;
        }
        else if (currentCity.DestroyQueue.Count > 0)
        {
            // For removals, TimerVisible and CompleteVisible are left to UpdateVisualData, which
            // sets them right after.
            _buildingData = CoreBase.Game.User.CurrentCity.DestroyQueue.First().Value;
            _currentProcessType = ProcessType.destruction;
        }
        else
        {
            // Only the opening pass closes the panel; later, emptied queues switch the view to its
            // complete state instead.
            if (_firstRun)
            {
                PanelManager.Back();
            }
            
            _buildingData = null;
            _currentProcessType = ProcessType.none;
        }

        _firstRun = false;
    }

    private void UpdateVisualData()
    {
        // Leaves all bound values untouched while IsPanelCleaning is set.
        if (IsPanelCleaning)
            return;
        
        // With no job, the timer is hidden and the complete state is shown before any code below
        // reads the null data.
        if (_currentProcessType == ProcessType.none)
        {
            TimerVisible = false;
            CompleteVisible = true;
            return;
        }
        
        switch (_currentProcessType)
        {
            case ProcessType.building:
                Title = string.Format(Language.Message.ConstructingN, (string)Language.Buildings.Name[_buildingData.Building.Id]);
                break;
            case ProcessType.upgrade:
                Title = string.Format(Language.Message.UpgradingNToLevelN, (string)Language.Buildings.Name[_buildingData.Building.Id], _buildingData.Level);
                break;
            case ProcessType.destruction:
                Title = string.Format(Language.Message.RemovingBuilding, (string)Language.Buildings.Name[_buildingData.Building.Id]);
                break;
        }

        Description = Language.Message.AtThisMomentThereAreAlreadyRunningProcessesYouCanPerformAnotherActionForGoldOrSpeedUpCurrentProcess;
        
        TimerVisible = true;
        CompleteVisible = false; 
        TimeSeconds = _buildingData.RemainingTime;      
        // The fraction already done; for example, a TotalTime of 600 and a RemainingTime of 150
        // give (600 - 150) / 600 = 0.75.
        TimeScrollValue = (_buildingData.TotalTime - _buildingData.RemainingTime) / _buildingData.TotalTime;
        
        // Free completion is enabled only strictly under the free-speedup seconds.
        FreeBoostEnabled = _buildingData.RemainingTime < DataHelper.GetFreeSpeedupSeconds();

        // Help requires a construction or upgrade job, no free completion, an alliance with a
        // positive Id and no help request already recorded.
        HelpEnabled = _currentProcessType != ProcessType.destruction
                      && !FreeBoostEnabled
                      && CoreBase.Game.User.Alliance != null
                      && CoreBase.Game.User.Alliance.Id > 0
                      && IsHelpAvailable;

        // The yes button is enabled only when neither help nor free completion is offered; for
        // example, HelpEnabled being true gives false.
        YesButtonEnabled = !HelpEnabled && !FreeBoostEnabled;
    }

    public bool IsHelpAvailable
    {
        // Null-guarded here, so with no job, help is reported as unavailable and HelpClick returns
        // early.
        get { return _buildingData != null && !CoreBase.Game.User.ContainsUserHelpRequest(HelpType.Construct, _buildingData.QueueKey, _buildingData.CityId); }
    }
    
    public void HelpClick()
    {
        if (!IsHelpAvailable)
        {
            return;
        }

        CoreBase.Server.Alliance.RequestConstructHelp(_buildingData.CityId, _buildingData.QueueKey);
    }
}
