/*
 * Base for the hospital tab: it lists wounded units with sliders, caps the player's selection at
 * the city's combined hospital capacity and switches to a progress view while a recovery queue
 * runs. CreateControls builds the children, sorts every dictionary unit, runs UpdateControls and
 * subscribes to the building and unit managers, and Clean removes those subscriptions.
 * UpdateControls sums capacity, rebuilds the unit items and then sets the capacity, heal, progress
 * and message blocks from two flags: whether a queue is active and whether any wounded wait.
 * Slider changes flow back through UnitsValueChangeHandler into _selectedUnits and
 * _selectedUnitsNumber. Subclasses supply the borders and spacing.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public abstract class HospitalContent : DynamicControl, ITabProgressContent
{
    public event EmptyHandler ProgressStarted;
    public event EmptyHandler ProgressFinished;

    private readonly EZData.Property<bool> _privateIsHealingProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsHealingProperty {get { return _privateIsHealingProperty; } } public bool IsHealing {get { return IsHealingProperty.GetValue(); } set { IsHealingProperty.SetValue(value); } }

    private readonly EZData.Property<bool> _privateIsOverProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsOverProperty {get { return _privateIsOverProperty; } } public bool IsOver {get { return IsOverProperty.GetValue(); } set { IsOverProperty.SetValue(value); } }


    protected Scroll _scroll;    
    protected HospitalCapacityBlock _hospitalCapacityBlock;
    protected HospitalMessageBlock _hospitalMessageBlock;
    protected HospitalHealBlock _hospitalHealBlock;
    protected HospitalProgressContent _hospitalProgressContent;

    /// <summary>
    /// Number of slider thumbs currently held. The scroll may move only while this is zero.
    /// </summary>
    private int _rolloverCounter;
    private int _hospitalCapacity; //How mach troops can we simultaneously recover?
    /// <summary>
    /// Sum of the counts passed to CreateListItem since the last reset, which is the pool that
    /// selection may draw from.
    /// </summary>
    private int _availableUnitsNumber;
    private int _selectedUnitsNumber;
    private Dictionary<UnitId, HospitalUnitItem> _hospitalUnitItems; // <UnitId, Item>
    private Dictionary<UnitId, int> _selectedUnits; //Current selectd units <unitId, count>

    /// <summary>
    /// Every dictionary unit ordered by tier from highest to lowest, then by Id from lowest to
    /// highest. UpdateScroll walks this list, so it fixes the row order.
    /// </summary>
    private List<DictionaryInfo.Unit> _unitsSortingOrder;

    protected HospitalContent(string prefabName = null)
        : base(prefabName)
    {

    }

    public ProgressTabButton TabButton { get; set; }

    protected override void CreateControls()
    {
        IsFlexibleHeight = IsFlexibleWidth = true;
        base.CreateControls();

        _hospitalUnitItems = new Dictionary<UnitId, HospitalUnitItem>();
        _selectedUnits = new Dictionary<UnitId, int>();
        AddTopBorder(); //Overriden

        _hospitalCapacityBlock = new HospitalCapacityBlock();
        _hospitalCapacityBlock.SelectAllUnitsChanged += SelectAllUnitsChangedHandler;
        _hospitalCapacityBlock.RemoveAllUnitsChanged += RemoveAllUnitsChangedHandler;
        AddChild(_hospitalCapacityBlock);

        _hospitalMessageBlock = new HospitalMessageBlock(Language.Lazaret_Dialog.JarlYouDontHaveWoundedWarriors);
        AddChild(_hospitalMessageBlock);
        AddSpacing(); //Overriden

        _scroll = new Scroll();
        AddChild(_scroll);

        AddChild(new SpacingControl(0, 7));

        _hospitalHealBlock = new HospitalHealBlock();
        AddChild(_hospitalHealBlock);

        _hospitalProgressContent = IoCSetup.Resolve<HospitalProgressContent>();
        _hospitalProgressContent.ChangeVisibility += ChangeVisibilityHandler;
        AddChild(_hospitalProgressContent);

        AddBottomBorder(); //Overriden

        // A queue that already exists when the tab opens starts progress at once and stores its
        // key in Data.
        if (DataHelper.GetRecoveryQueueData(Data.CityId) != null)
        {
            StartProgress();
            Data.Set("queueKey", DataHelper.GetRecoveryQueueData(Data.CityId).QueueKey);
        }

        _unitsSortingOrder = new List<DictionaryInfo.Unit>();
        foreach (var kvp in CoreBase.Game.Dictionary.Units)
        {
            _unitsSortingOrder.Add(kvp.Value);
        }

        // Example: tier 3 id 5 sorts before tier 2 id 1, and within tier 2, id 1 sorts before id
        // 4.
        _unitsSortingOrder.Sort((a, b) => {
            if (a.Tier == b.Tier) {
                if (a.Id == b.Id) {
                    return 0;
                }
                if (a.Id > b.Id) {
                    return 1;
                } else {
                    return -1;
                }
            } else if(a.Tier > b.Tier) {
                return -1;
            } else {
                return 1;
            }
        });

        // Runs only after the sort order is built, because UpdateScroll iterates
        // _unitsSortingOrder.
        UpdateControls();

        CoreBase.Game.BuildingManager.Changed += BuildingUpdateHandler;
        CoreBase.Game.UnitsManager.RecoveryChanged += RecoveryChangedHandler;
        CoreBase.Game.UnitsManager.RecoveryQueueChanged += RecoveryQueueChangedHandler;
    }

    public void UpdatePlusIcon()
    {
        // Green plus appears whenever any wounded units wait. Nothing is done if no tab button is
        // set.
        if(TabButton == null) return;
        if (CoreBase.Game.User.RecoveryUnits != null && CoreBase.Game.User.RecoveryUnits.Count > 0)
            TabButton.IsGreenPlusIcon = true;
        else
            TabButton.IsGreenPlusIcon = false;
    }


    /// <summary>
    /// Only starts progress when the user's recovery queue has entries. It never stops it.
    /// </summary>
    public void CheckRecoveryProgress()
    {
        if (CoreBase.Game.User.RecoveryQueue != null && CoreBase.Game.User.RecoveryQueue.Count > 0)
        {
            StartProgress();
        }
    }

    public bool IsProgressActive { get; private set; }

    /// <summary>
    /// The null checks cover a Clean that runs before CreateControls created the blocks. Manager
    /// handlers are removed after base.Clean.
    /// </summary>
    public override void Clean()
    {
        if (_hospitalCapacityBlock != null)
        {
            _hospitalCapacityBlock.SelectAllUnitsChanged -= SelectAllUnitsChangedHandler;
            _hospitalCapacityBlock.RemoveAllUnitsChanged -= RemoveAllUnitsChangedHandler;
        }

        if (_hospitalProgressContent != null)
            _hospitalProgressContent.ChangeVisibility -= ChangeVisibilityHandler;

        base.Clean();
        CoreBase.Game.BuildingManager.Changed -= BuildingUpdateHandler;
        CoreBase.Game.UnitsManager.RecoveryChanged -= RecoveryChangedHandler;
        CoreBase.Game.UnitsManager.RecoveryQueueChanged -= RecoveryQueueChangedHandler;
    }

    protected abstract void AddTopBorder();
    protected abstract void AddSpacing();
    protected abstract void AddBottomBorder();
    protected abstract void AddScrollSpacing(DynamicControl layout);

    protected override void UpdateControls()
    {
        base.UpdateControls();

        if(Data == null) return;

        var buildingData = Data.Get<Data.BuildingData>("buildingData");

        if (buildingData == null)
            return;

        // Capacity is rebuilt from zero on every update. Hospitals with bonuses 500 and 300 give
        // 800. A hospital with no current level data adds nothing.
        _hospitalCapacity = 0;


        var hospitalLazarets = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.Hospital, Data.CityId);
        for(var i = 0; i < hospitalLazarets.Count; i++)
        {
            var building = hospitalLazarets[i];
            if (building.CurrentLevelBuilding == null)
                continue;
            _hospitalCapacity += (int)building.CurrentLevelBuilding.Bonuses[DictionaryInfo.BuildingBonusType.HospitalCapacity];
        }

        var recoveryQueueData = DataHelper.GetRecoveryQueueData(Data.CityId);
        var isQueueListEmpty = recoveryQueueData == null;

        // Counters are reset before UpdateScroll, which adds to them again through CreateListItem.
        _availableUnitsNumber = 0;              
        _selectedUnitsNumber = 0;

        _hospitalUnitItems.Clear();

        UpdateScroll(isQueueListEmpty);

        var isRecoveryListEmpty = CoreBase.Game.User.RecoveryUnits.Count == 0;

        UpdateCapacityBlock(isQueueListEmpty, isRecoveryListEmpty);
        UpdateHealBlock(isQueueListEmpty, isRecoveryListEmpty);
        UpdateProgressBlock(isQueueListEmpty, isRecoveryListEmpty);

        // The "no wounded warriors" message shows only when there is no queue and no wounded unit.
        _hospitalMessageBlock.Visible = isQueueListEmpty && isRecoveryListEmpty;

        // A selection passed in through Data is reapplied after the rebuild, clamped to each
        // item's maximum.
        if(Data.Contain("selectedUnits"))
            SelectUnitsFromPanelData(Data.Get<Dictionary<UnitId, int>>("selectedUnits"));

        ChangeVisibilityHandler();
        UpdatePlusIcon();
    }

    /// <summary>
    /// Clears rows, selections and the selected total, then re-creates rows in sorted order.
    /// Without a queue only wounded units get rows.
    /// </summary>
    protected virtual void UpdateScroll(bool isQueueListEmpty)
    {
        _scroll.CleanChilds();
        _scroll.ResetPosition();
        _selectedUnits.Clear();
        _hospitalUnitItems.Clear();
        _selectedUnitsNumber = 0;

        AddScrollSpacing(_scroll);

        if (!isQueueListEmpty)
        {
            var recoveryQueueData = DataHelper.GetRecoveryQueueData(Data.CityId);
            var queueList = recoveryQueueData.Units;
            // While a queue runs, a unit that is both wounded and queued gets one row. Its maximum
            // is raised by the queued count and its slider shows the queued count. With 50 wounded
            // and 20 queued the maximum is 70 and the slider shows 20, while _availableUnitsNumber
            // only gains the 50 passed to CreateListItem. A unit that is only queued gets a row
            // sized to its queued count.
            foreach (var unit in _unitsSortingOrder)
            {
                if (CoreBase.Game.User.RecoveryUnits.ContainsKey(unit.Id))
                {
                    CreateListItem(unit.Id, CoreBase.Game.User.RecoveryUnits[unit.Id]);
                    if (queueList.ContainsKey(unit.Id) && _hospitalUnitItems[unit.Id] != null)
                    {
                        _hospitalUnitItems[unit.Id].MaxRecoverUnitsNumber += queueList[unit.Id];
                        _hospitalUnitItems[unit.Id].Slider.SetSelectedCount(queueList[unit.Id]);
                    }
                }
                else
                {
                    if (queueList.ContainsKey(unit.Id))
                    {
                        CreateListItem(unit.Id, queueList[unit.Id]);
                        _hospitalUnitItems[unit.Id].Slider.SetSelectedCount(queueList[unit.Id]);
                    }
                }
            }
        }
        else
        {
            foreach (var unit in _unitsSortingOrder)
            {
                if (!CoreBase.Game.User.RecoveryUnits.ContainsKey(unit.Id))
                    continue;
                CreateListItem(unit.Id, CoreBase.Game.User.RecoveryUnits[unit.Id]);
            }
        }
        
        _scroll.Update();
    }

    /// <summary>
    /// Progress shows only while a queue is active, and it is refreshed whenever either list has
    /// content.
    /// </summary>
    protected virtual void UpdateProgressBlock(bool isQueueListEmpty, bool isRecoveryListEmpty)
    {
        if (isQueueListEmpty && isRecoveryListEmpty)
        {
            _hospitalProgressContent.Visible = false;
            return;
        }

        _hospitalProgressContent.Visible = !isQueueListEmpty;
        _hospitalProgressContent.Update();
    }

    /// <summary>
    /// The heal block shows only when there is no queue and wounded units exist, and it receives
    /// the current per-unit selection.
    /// </summary>
    private void UpdateHealBlock(bool isQueueListEmpty, bool isRecoveryListEmpty)
    {
        if (isQueueListEmpty && isRecoveryListEmpty)
        {
            _hospitalHealBlock.Visible = false;
            return;
        }

        _hospitalHealBlock.Visible = isQueueListEmpty;

        if (isQueueListEmpty)
            _hospitalHealBlock.UpdateBlock(_selectedUnits);
    }

    /// <summary>
    /// With nothing at all the bar shows zeros against capacity and is disabled. With a queue but
    /// no wounded it is left unchanged. Otherwise it is updated, and it accepts input only while no
    /// queue runs.
    /// </summary>
    protected virtual void UpdateCapacityBlock(bool isQueueListEmpty, bool isRecoveryListEmpty)
    {
        if (isQueueListEmpty && isRecoveryListEmpty)
        {
            _hospitalCapacityBlock.UpdateBlock(0, 0, _hospitalCapacity);
            _hospitalCapacityBlock.IsAvailable = false;
            return;
        }
        if (isRecoveryListEmpty)
            return;
        _hospitalCapacityBlock.UpdateBlock(_selectedUnitsNumber, _availableUnitsNumber, _hospitalCapacity);
        _hospitalCapacityBlock.IsAvailable = isQueueListEmpty;
    }

    /// <summary>
    /// Takes the unit's old count out of the total, then clamps the new value so the total fits
    /// min(available, capacity). Example: capacity 100, 150 available, 70 selected elsewhere, new
    /// value 50 gives 70 + 50 = 120, so 30 is stored and IsLimit is set. The clamped count goes
    /// only into _selectedUnits, and the slider is not touched here.
    /// </summary>
    private void UnitsValueChangeHandler(UnitId unitId, int value)
    {
        _selectedUnitsNumber -= _selectedUnits[unitId]; //Remove from overall pool
        var capacity = (_availableUnitsNumber > _hospitalCapacity ? _hospitalCapacity : _availableUnitsNumber);

        if (_selectedUnitsNumber + value > capacity)
        {
            value = capacity - _selectedUnitsNumber;
            _hospitalUnitItems[unitId].IsLimit = true;
        }
        else
            _hospitalUnitItems[unitId].IsLimit = false;


        _selectedUnits[unitId] = value;
        _selectedUnitsNumber += _selectedUnits[unitId];

        var isQueueListEmpty = DataHelper.GetRecoveryQueueData(Data.CityId) == null;
        // Emptiness here is judged by the scroll's child count rather than by the user's recovery
        // list.
        var isRecoveryListEmpty = _scroll.ChildCount == 0;

        UpdateCapacityBlock(isQueueListEmpty, isRecoveryListEmpty);
        UpdateHealBlock(isQueueListEmpty, isRecoveryListEmpty);
    }

    /// <summary>
    /// Ignored while a queue runs. It fills items in the dictionary's enumeration order until
    /// capacity runs out. With capacity 100 and maxima 60, 30 and 40, the first two are filled, the
    /// third gets 10 and any later item gets 0.
    /// </summary>
    private void SelectAllUnitsChangedHandler()
    {
        if (DataHelper.GetRecoveryQueueData(Data.CityId) != null)
            return;

        var capacity = (_availableUnitsNumber >= _hospitalCapacity ? _hospitalCapacity : _availableUnitsNumber);

        foreach (var item in _hospitalUnitItems)
        {
            var unit = item.Value;
            if (unit.MaxRecoverUnitsNumber <= capacity)
            {
                unit.Slider.SetMaxSliderValue();
                capacity -= unit.MaxRecoverUnitsNumber;
            }
            else
            {
                unit.Slider.SetSelectedCount(capacity);
                capacity = 0;
            }
        }
    }

    /// <summary>
    /// Ignored while a queue runs. Otherwise it clears every slider.
    /// </summary>
    private void RemoveAllUnitsChangedHandler()
    {
        if (DataHelper.GetRecoveryQueueData(Data.CityId) != null)
            return;

        foreach (var unit in _hospitalUnitItems)
            unit.Value.Slider.ClearSelected();
    }

    private void SelectUnitsFromPanelData(Dictionary<UnitId, int> selectedUnits)
    {
        foreach (var unit in selectedUnits)
        {
            if (!_hospitalUnitItems.ContainsKey(unit.Key))
                continue;
            if (unit.Value <= _hospitalUnitItems[unit.Key].MaxRecoverUnitsNumber)
                _hospitalUnitItems[unit.Key].Slider.SetSelectedCount(unit.Value);
            else
                _hospitalUnitItems[unit.Key].Slider.SetSelectedCount(_hospitalUnitItems[unit.Key].MaxRecoverUnitsNumber);
        }
    }

    /// <summary>
    /// The second flag is true only when neither the speedup panel nor an alert dialog is open.
    /// IsOver therefore needs an active queue and no such panel open.
    /// </summary>
    private void ChangeVisibilityHandler()
    {
        var hasActiveQueue = (DataHelper.GetRecoveryQueueData(Data.CityId) != null);
        var noSpeedupOrErrorPanelOpen = (PanelManager.Instance.GetPanel<HospitalSpeedupPanel>() == null && PanelManager.Instance.GetPanel<AlertDialog>() == null);

        IsHealing = hasActiveQueue;
        IsOver = noSpeedupOrErrorPanelOpen && hasActiveQueue;
        _hospitalProgressContent.SetVisibility(IsOver);
    }

    /// <summary>
    /// Reacts to any building change without a city filter, and both rebuilds and re-lays out the
    /// tab.
    /// </summary>
    private void BuildingUpdateHandler(UpdateTypes type, int cityId, List<string> list)
    {
        UpdateControls();
        Update();
    }

    private void RecoveryChangedHandler(UpdateTypes type, int cityId, List<UnitId> unitsList)
    {
        if (cityId != Data.CityId)
            return;
        
        UpdateControls();
    }

    private void RecoveryQueueChangedHandler(UpdateTypes type, int cityId, List<string> queueList)
    {
        if (cityId != Data.CityId)
            return;

        // On Add the queue data is read again for its key, so the code relies on that data
        // existing right after an Add. On Remove progress stops, and in every case the tab is
        // rebuilt.
        IsOver = DataHelper.GetRecoveryQueueData(Data.CityId) != null;

        if (type == UpdateTypes.Add)
        {
            StartProgress();
            Data.Set("queueKey", DataHelper.GetRecoveryQueueData(Data.CityId).QueueKey);
        }

        if (type == UpdateTypes.Remove)
        {
            StopProgress();
        }

        UpdateControls();
    }

    /// <summary>
    /// A pressed thumb sends false and raises the count, and a release sends true and lowers it,
    /// never below zero. With two thumbs held and one released the count is 1 and scrolling stays
    /// locked.
    /// </summary>
    private void ScrollAllowHandler(bool value)
    {
        if (_scroll == null)
            return;

        if (!value) 
            _rolloverCounter++;
        else
        {
            if (_rolloverCounter > 0) 
                _rolloverCounter--;
            else 
                _rolloverCounter = 0;
        }
        _scroll.AllowScroll = _rolloverCounter == 0;
    }

    /// <summary>
    /// A unit that already has a row is skipped before anything is counted, so a repeated call
    /// never adds its count to _availableUnitsNumber twice.
    /// </summary>
    private void CreateListItem(UnitId unitId, int count)
    {
        if (_hospitalUnitItems.ContainsKey(unitId))
            return;

        var unit = IoCSetup.Resolve<HospitalUnitItem>(unitId, count);
        unit.ThumbPressChanged += ScrollAllowHandler;

        _scroll.AddChild(unit);

        if (!_selectedUnits.ContainsKey(unitId))
            _selectedUnits.Add(unitId, 0);

        if (!_hospitalUnitItems.ContainsKey(unitId))
            _hospitalUnitItems.Add(unitId, unit);

        _availableUnitsNumber += count;
        unit.UnitsValueChanged += UnitsValueChangeHandler;
    }

    /// <summary>
    /// Raises the progress events used by the tab button. IsProgressActive changes only in these
    /// two methods.
    /// </summary>
    private void StartProgress()
    {
        IsProgressActive = true;
        if (ProgressStarted != null)
            ProgressStarted();
    }

    private void StopProgress()
    {
        IsProgressActive = false;
        if (ProgressFinished != null)
            ProgressFinished();
    }

}
