/*
 * Shows one running construction, upgrade or removal job as an info block. The constructor picks
 * the job kind and sets the title once. Each FrameLateUpdate call then refreshes the
 * remaining-time text and the button states. The kind is building when Level is 1 and upgrade
 * otherwise, and it becomes destruction if the same BuildingData is found in the current city's
 * destroy queue. The free-boost, speedup and help clicks use that kind to choose between the queue
 * key and the destroy key when calling the server or opening the speedup panel.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class BuildingInProcessBlock : DynamicControl
{
	public BuildingInProcessBlock(Data.BuildingData data) : base("BuildingsStorePanel/InfoBlock")
	{
		_buildingData = data;
		// Level 1 counts as new construction and any other level as an upgrade; for example, Level
		// 3 gives upgrade, and the title is formatted with 3.
		_currentProcessType = _buildingData.Level == 1 ? ProcessType.building : ProcessType.upgrade;
		// The check uses == on the BuildingData values, so the kind turns to destruction only when
		// the held object matches an entry stored in the destroy queue.
		foreach (var queue in CoreBase.Game.User.CurrentCity.DestroyQueue)
		{
			if (queue.Value == _buildingData)
			{
				_currentProcessType = ProcessType.destruction;
			}
		}
		
		// The title is set only here, so later UpdateData calls change the data but not the title
		// or the job kind.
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
	}

    private Data.BuildingData _buildingData;
    /// <summary>
    /// Decided once in the constructor; it selects the title text and which key the click handlers
    /// send.
    /// </summary>
    private ProcessType _currentProcessType;

    private enum ProcessType
    {
        none,
        building,
        upgrade,
        destruction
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

    #endregion
    
    /// <summary>
    /// Reads _buildingData.RemainingTime afresh on every call, so the text and flags follow
    /// whatever time the data reports.
    /// </summary>
    protected override void FrameLateUpdate()
    {
        base.FrameLateUpdate();
        TimeText = Helper.SecondsToString(_buildingData.RemainingTime, " ");
        // Free completion is offered only strictly under the free-speedup threshold; for example,
        // with a threshold of 300, a remaining time of 299 enables it and 300 does not.
        FreeBoostEnabled = _buildingData.RemainingTime < DataHelper.GetFreeSpeedupSeconds();
        // Help requires a construction or upgrade job, no free completion, an alliance with a
        // positive Id and no construct help request already recorded; Alliance is null-checked
        // before Id is read.
        HelpEnabled = _currentProcessType != ProcessType.destruction
                      && !FreeBoostEnabled
                      && CoreBase.Game.User.Alliance != null
                      && CoreBase.Game.User.Alliance.Id > 0
                      && IsHelpAvailable;

        // CompleteVisible is only ever set to true here, never back to false, so it stays on once
        // the time reaches 0.1 or less.
        if (_buildingData.RemainingTime <= 0.1f)
        {
            CompleteVisible = true;
        }
    }
    
    /// <summary>
    /// Replaces the data only when a different object is passed; the job kind and title from the
    /// constructor are kept.
    /// </summary>
    public void UpdateData(Data.BuildingData data)
    {
        if (_buildingData != null && _buildingData == data)
        {
            return;
        }

        _buildingData = data;
    }

    public void OnFreeBoostClick()
    {
        // Does nothing without data or when the data reports free acceleration as disabled.
        if (_buildingData == null || _buildingData.FreeAccelerateDisabled())
        {
            return;
        }
        
        // Construction and upgrade finish by queue key and removal by destroy key; with kind none,
        // nothing is sent.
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
                // The flag is false with the queue key and true with the destroy key.
                PanelManager.ShowBuildingSpeedup(_buildingData.CityId, _buildingData.QueueKey, false);
                break;
            case ProcessType.destruction:
                PanelManager.ShowBuildingSpeedup(_buildingData.CityId, _buildingData.DestroyKey, true);
                break;
        }
    }
    
    public void HelpClick()
    {
        // IsHelpAvailable reads _buildingData without a null check, so _buildingData must be set
        // before this runs.
        if (!IsHelpAvailable)
        {
            return;
        }

        CoreBase.Server.Alliance.RequestConstructHelp(_buildingData.CityId, _buildingData.QueueKey);
    }

    public bool IsHelpAvailable
    {
        // True when no construct help request is recorded for this block's queue key and city.
        get { return !CoreBase.Game.User.ContainsUserHelpRequest(HelpType.Construct, _buildingData.QueueKey, _buildingData.CityId); }
    }
}
