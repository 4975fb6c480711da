/*
 * Builds and refreshes the tab for bringing fallen units back: it lays out a title, an empty-state
 * message, a scroll of unit rows, a resurrect block and a progress block, then rebuilds all of
 * them through UpdateControls. With no resurrection queue for the city, each row has an editable
 * slider, and the total selection is kept in _selectedUnits and _selectedUnitsNumber, capped by
 * _availableUnitsNumber and passed to the resurrect block. While a queue exists, the rows are
 * preset to the queued counts and the progress block is shown instead. CreateControls subscribes
 * to building and unit manager events that trigger a rebuild, and Clean must remove those
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using Data;
using DictionaryInfo;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public abstract class HospitalContentResurrection : DynamicControl
{
    private Scroll _scroll;
    private HospitalResurrectionTitleBlock _hospitalResurrectionTitleBlock;
    private HospitalMessageBlock _hospitalMessageBlock;

    private HospitalResurrectBlock _hospitalResurrectBlock;

    private HospitalProgressContent _hospitalProgressContent;

    private HintControl _hint;

    /// <summary>
    /// Counts the thumb presses still open, raised by a false value and lowered by a true one;
    /// scrolling is allowed only while it is zero.
    /// </summary>
    private int _rolloverCounter;
    /// <summary>
    /// Sum of the counts passed to CreateListItem during the last rebuild, and the upper limit for
    /// the total selected across all rows.
    /// </summary>
    private int _availableUnitsNumber;
    private int _selectedUnitsNumber;
    /// <summary>
    /// Built and sorted once in CreateControls, then reused on every rebuild so rows always appear
    /// in the same order.
    /// </summary>
    private List<Unit> _unitsSortingOrder;

    private Dictionary<UnitId, HospitalUnitResurrectionItem> _hospitalUnitItems;
    /// <summary>
    /// Every row id gets an entry at 0 in CreateListItem, so UnitsValueChangeHandler can read the
    /// old value before it subtracts it.
    /// </summary>
    private Dictionary<UnitId, int> _selectedUnits;

    private readonly Property<bool> _privateIsHealingProperty = new Property<bool>();

    public Property<bool> IsHealingProperty
    {
        get { return _privateIsHealingProperty; }
    }

    public bool IsHealing
    {
        get { return IsHealingProperty.GetValue(); }
        set { IsHealingProperty.SetValue(value); }
    }

    /// <summary>
    /// Set in ChangeVisibilityHandler to true only while a queue exists and neither a
    /// HospitalSpeedupPanel nor an AlertDialog is open.
    /// </summary>
    private readonly Property<bool> _privateIsOverProperty = new Property<bool>();

    public Property<bool> IsOverProperty
    {
        get { return _privateIsOverProperty; }
    }

    public bool IsOver
    {
        get { return IsOverProperty.GetValue(); }
        set { IsOverProperty.SetValue(value); }
    }

    public TabButton TabButton { get; set; }

    protected HospitalContentResurrection(string prefabName)
        : base(prefabName) { }

    protected override void CreateControls()
    {
        IsFlexibleWidth = IsFlexibleHeight = true;
        base.CreateControls();

        // The hint is also stored in Data under "hint", so other code that reads this control's
        // data can reach it.
        _hint = new HintControl(Instance.gameObject, 50);
        Data.Set("hint", _hint);

        _hospitalUnitItems = new Dictionary<UnitId, HospitalUnitResurrectionItem>();
        _selectedUnits = new Dictionary<UnitId, int>();

        AddTopBorder();

        _hospitalResurrectionTitleBlock = new HospitalResurrectionTitleBlock();
        AddChild(_hospitalResurrectionTitleBlock);

        _hospitalMessageBlock = new HospitalMessageBlock(Language.Lazaret_Dialog.EmptyResurrectionTabText);
        AddChild(_hospitalMessageBlock);

        AddChild(new SpacingControl(0, 7));
        _scroll = new Scroll();
        AddChild(_scroll);

        AddSeparator();

        _hospitalResurrectBlock = IoCSetup.Resolve<HospitalResurrectBlock>();
        _hospitalResurrectBlock.SelectAllUnitsChanged += SelectAllUnitsChangedHandler;
        _hospitalResurrectBlock.RemoveAllUnitsChanged += RemoveAllUnitsChangedHandler;

        AddChild(_hospitalResurrectBlock);

        _hospitalProgressContent = IoCSetup.Resolve<HospitalProgressContent>();

        _hospitalProgressContent.ChangeVisibility += ChangeVisibilityHandler;

        AddChild(_hospitalProgressContent);

        AddBottomBorder();

        // "queueKey" is stored only if a queue already exists at creation time; it is not
        // refreshed by later rebuilds.
        if (DataHelper.GetResurrectionQueueData(Data.CityId) != null)
        {
            Data.Set("queueKey", DataHelper.GetResurrectionQueueData(Data.CityId).QueueKey);
        }

        _unitsSortingOrder = new List<Unit>();

        foreach (var item in CoreBase.Game.Dictionary.Units)
        {
            _unitsSortingOrder.Add(item.Value);
        }

        // Higher tier comes first, and within a tier the lower Id comes first. For example, tiers
        // 3 and 1 give the tier 3 unit first, and two tier 2 units with ids 5 and 7 give 5 then 7.
        _unitsSortingOrder.Sort((a, b) =>
        {
            if (a.Tier == b.Tier)
            {
                if (a.Id == b.Id)
                    return 0;
                return a.Id > b.Id ? 1 : -1;
            }

            return a.Tier > b.Tier ? -1 : 1;
        });

        // Must run after the sort, because UpdateScroll walks _unitsSortingOrder to create the
        // rows.
        UpdateControls();

        // These subscriptions live for the life of the control, and Clean removes exactly these
        // three.
        CoreBase.Game.BuildingManager.Changed += BuildingUpdateHandler;
        CoreBase.Game.UnitsManager.ResurrectionChanged += ResurrectionChangedHandler;
        CoreBase.Game.UnitsManager.ResurrectionQueueChanged += ResurrectionQueueChangedHandler;
    }

    public void UpdatePlusIcon()
    {
        if (TabButton == null)
            return;

        // The tab's red plus shows whenever the user has any units waiting for resurrection,
        // whether or not a queue is running.
        TabButton.IsRedPlusIcon = CoreBase.Game.User.ResurrectionUnits != null && CoreBase.Game.User.ResurrectionUnits.Count > 0;
    }

    protected abstract void AddTopBorder();

    protected abstract void AddSeparator();

    protected abstract void AddBottomBorder();

    protected abstract void AddScrollSeparator(DynamicControl layout);

    public override void Clean()
    {
        base.Clean();

        if (_hint != null)
        {
            _hint.Clean();
        }

        CoreBase.Game.BuildingManager.Changed -= BuildingUpdateHandler;

        CoreBase.Game.UnitsManager.ResurrectionChanged -= ResurrectionChangedHandler;
        CoreBase.Game.UnitsManager.ResurrectionQueueChanged -= ResurrectionQueueChangedHandler;
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        // If Data or "buildingData" is missing, the method returns early and the rows from the
        // previous rebuild stay as they were.
        if (Data == null)
            return;

        var buildingData = Data.Get<BuildingData>("buildingData");
        if (buildingData == null)
            return;

        bool queueListIsEmpty = DataHelper.GetResurrectionQueueData(Data.CityId) == null;

        // The counters are reset here because CreateListItem adds each row's count back onto
        // _availableUnitsNumber during UpdateScroll.
        _availableUnitsNumber = 0;
        _selectedUnitsNumber = 0;
        _hospitalUnitItems.Clear();

        UpdateScroll(queueListIsEmpty);

        bool resurrectListIsEmpty = CoreBase.Game.User.ResurrectionUnits.Count == 0;

        // These run after UpdateScroll, so the resurrect block receives the freshly rebuilt
        // _selectedUnits and _availableUnitsNumber.
        UpdateHealBlock(queueListIsEmpty, resurrectListIsEmpty);
        UpdateProgressBlock(queueListIsEmpty, resurrectListIsEmpty);

        _hospitalMessageBlock.Visible = queueListIsEmpty && resurrectListIsEmpty;

        ChangeVisibilityHandler();
        UpdatePlusIcon();
    }

    private void UpdateScroll(bool isQueueListEmpty)
    {
        _scroll.CleanChilds();
        // Resetting to the zero vector returns the list to its start after the rows are rebuilt.
        _scroll.ResetPosition(new UnityEngine.Vector2());

        _selectedUnits.Clear();
        _hospitalUnitItems.Clear();
        _selectedUnitsNumber = 0;

        AddScrollSeparator(_scroll);

        // With a queue, a unit that is both waiting and queued gets one row. Its maximum is the
        // waiting count plus the queued count, and its slider is preset to the queued count. For
        // example, 10 waiting and 4 queued give a maximum of 14 with the slider at 4, while
        // _availableUnitsNumber grows by only 10. A unit that is only queued gets a row sized to
        // the queued count, with the slider preset to that count.
        if (!isQueueListEmpty)
        {
            var queueUnits = DataHelper.GetResurrectionQueueData(Data.CityId).Units;
            
            foreach (var item in _unitsSortingOrder)
            {
                if (CoreBase.Game.User.ResurrectionUnits.ContainsKey(item.Id))
                {
                    CreateListItem(item.Id, CoreBase.Game.User.ResurrectionUnits[item.Id]);

                    if (queueUnits.ContainsKey(item.Id))
                    {
                        if (_hospitalUnitItems[item.Id] != null)
                        {
                            _hospitalUnitItems[item.Id].MaxRecoverUnitsNumber += queueUnits[item.Id];
                            _hospitalUnitItems[item.Id].Slider.SetSelectedCount(queueUnits[item.Id]);
                        }
                    }
                }
                else
                {
                    if (queueUnits.ContainsKey(item.Id))
                    {
                        CreateListItem(item.Id, queueUnits[item.Id]);
                        _hospitalUnitItems[item.Id].Slider.SetSelectedCount(queueUnits[item.Id]);
                    }
                }
            }
        }
        else
        {
            // With no queue, rows are created only for units waiting for resurrection, in the
            // sorted order.
            foreach (var item in _unitsSortingOrder)
            {
                if (CoreBase.Game.User.ResurrectionUnits.ContainsKey(item.Id))
                {
                    CreateListItem(item.Id, CoreBase.Game.User.ResurrectionUnits[item.Id]);
                }
            }
        }

        _scroll.Update();

        // The hint events are refreshed after the rows are in place.
        _hint.UpdateEvents();
    }

    private void UpdateProgressBlock(bool isQueueListEmpty, bool isResurrectionListEmpty)
    {
        if (isQueueListEmpty && isResurrectionListEmpty)
        {
            _hospitalProgressContent.Visible = false;
            return;
        }

        // The progress block is shown only while a queue exists.
        _hospitalProgressContent.Visible = !isQueueListEmpty;
    }

    private void UpdateHealBlock(bool isQueueListEmpty, bool isResurrectionListEmpty)
    {
        if (isQueueListEmpty && isResurrectionListEmpty)
        {
            _hospitalResurrectBlock.Visible = false;
            return;
        }

        // The resurrect block is shown only when there is no queue and there are units to
        // resurrect. It receives the live selection dictionary, not a copy of it.
        _hospitalResurrectBlock.Visible = isQueueListEmpty;
        if (isQueueListEmpty)
        {
            _hospitalResurrectBlock.UpdateBlock(_selectedUnits, _availableUnitsNumber);
        }
    }

    #region Events
    /// <summary>
    /// Removes this row's old value from the running total, then clamps the new value so the total
    /// stays within _availableUnitsNumber. For example, with 20 available, a total of 18 and an old
    /// value of 3, the total drops to 15; a new value of 8 would reach 23, so 5 is stored instead,
    /// IsLimit is set and the total becomes 20.
    /// </summary>
    private void UnitsValueChangeHandler(UnitId unitId, int value)
    {
        _selectedUnitsNumber -= _selectedUnits[unitId];

        int maxUpperBoundaryUnits = _availableUnitsNumber;

        if (_selectedUnitsNumber + value > maxUpperBoundaryUnits)
        {
            value = maxUpperBoundaryUnits - _selectedUnitsNumber;
            _hospitalUnitItems[unitId].IsLimit = true;
        }
        else
        {
            _hospitalUnitItems[unitId].IsLimit = false;
        }

        _selectedUnits[unitId] = value;
        _selectedUnitsNumber += _selectedUnits[unitId];

        bool isQueueListEmpty = DataHelper.GetResurrectionQueueData(Data.CityId) == null;
        // Emptiness here is taken from the scroll's child count, not from the user's resurrection
        // data.
        bool isResurrectionListEmpty = _scroll.ChildCount == 0;

        UpdateHealBlock(isQueueListEmpty, isResurrectionListEmpty);
    }

    /// <summary>
    /// Fills the rows greedily in the dictionary's enumeration order, which is not tied to the tier
    /// sort. Each row gets its maximum while the budget allows, the first row that does not fit
    /// gets whatever is left, and later rows get 0. For example, a budget of 10 and rows with
    /// maximums 4, 8 and 3 give 4, 6 and 0. It does nothing while a queue exists.
    /// </summary>
    public void SelectAllUnitsChangedHandler()
    {
        if (DataHelper.GetResurrectionQueueData(Data.CityId) != null)
            return;
        
        int availableUnits = _availableUnitsNumber;

        foreach (var unitItem in _hospitalUnitItems)
        {
            if (unitItem.Value.MaxRecoverUnitsNumber <= availableUnits)
            {
                unitItem.Value.Slider.SetMaxSliderValue();
                availableUnits -= unitItem.Value.MaxRecoverUnitsNumber;
            }
            else
            {
                unitItem.Value.Slider.SetSelectedCount(availableUnits);
                availableUnits = 0;
            }
        }
    }

    /// <summary>
    /// It does nothing while a queue exists, so the preset queued counts stay as they are.
    /// </summary>
    private void RemoveAllUnitsChangedHandler()
    {
        if(DataHelper.GetResurrectionQueueData(Data.CityId) != null)
            return;

        foreach (var unitItem in _hospitalUnitItems)
        {
            unitItem.Value.Slider.ClearSelected();
        }
    }

    /// <summary>
    /// Restores a selection onto the existing rows, skipping ids that have no row and capping each
    /// count at that row's maximum.
    /// </summary>
    private void SelectUnitsFromPanelData(Dictionary<UnitId, int> selectedUnits)
    {
        foreach (var selectedUnit in selectedUnits)
        {
            if (!_hospitalUnitItems.ContainsKey(selectedUnit.Key))
                continue;

            if (selectedUnit.Value <= _hospitalUnitItems[selectedUnit.Key].MaxRecoverUnitsNumber)
            {
                _hospitalUnitItems[selectedUnit.Key].Slider.SetSelectedCount(selectedUnit.Value);
            }
            else
            {
                _hospitalUnitItems[selectedUnit.Key].Slider.SetMaxSliderValue();
            }
        }
    }

    /// <summary>
    /// Passes IsOver to the progress block, whose SetVisibility hides the under-progress block when
    /// the value is true.
    /// </summary>
    private void ChangeVisibilityHandler()
    {
        var isHealing = DataHelper.GetResurrectionQueueData(Data.CityId) != null;
        var isOver = (PanelManager.Instance.GetPanel<HospitalSpeedupPanel>() == null) &&
                      PanelManager.Instance.GetPanel<AlertDialog>() == null;
        IsHealing = isHealing;
        IsOver = isOver && isHealing;

        _hospitalProgressContent.SetVisibility(IsOver);
    }

    #region Handlers

    /// <summary>
    /// Building changes rebuild the tab for any city, with no cityId filter, and are then followed
    /// by Update().
    /// </summary>
    private void BuildingUpdateHandler(UpdateTypes type, int cityId, List<string> list)
    {
        UpdateControls();
        Update();
    }

    private void ResurrectionChangedHandler(UpdateTypes type, int cityId, List<UnitId> unitsList)
    {
        if (cityId != Data.CityId)
            return;

        UpdateControls();
    }

    private void ResurrectionQueueChangedHandler(UpdateTypes type, int cityId, List<string> queueList)
    {
        if (cityId != Data.CityId)
            return;

        // This value is recomputed shortly afterwards, because UpdateControls ends by calling
        // ChangeVisibilityHandler.
        IsOver = DataHelper.GetResurrectionQueueData(Data.CityId) != null;
        UpdateControls();
    }

    #endregion

    /// <summary>
    /// For example, two false calls followed by one true call leave the counter at 1, so scrolling
    /// stays blocked until one more true call arrives.
    /// </summary>
    private void ScrollAllowHandler(bool value)
    {
        if (_scroll == null)
            return;

        if (!value)
        {
            _rolloverCounter++;
        }
        else if (_rolloverCounter > 0)
        {
            _rolloverCounter--;
        }
        else
        {
            _rolloverCounter = 0;
        }
        _scroll.AllowScroll = _rolloverCounter == 0;
    }
    #endregion

    #region Create Block
    private void CreateListItem(UnitId unitId, int count)
    {
        // A duplicate id is ignored so its count is not added to _availableUnitsNumber twice.
        if (_hospitalUnitItems.ContainsKey(unitId))
        {
            return;
        }

        var itemControl = IoCSetup.Resolve<HospitalUnitResurrectionItem>(unitId, count);
        itemControl.ThumbPressChanged += ScrollAllowHandler;
        _scroll.AddChild(itemControl);
        _selectedUnits.Add(unitId, 0);
        _hospitalUnitItems.Add(unitId, itemControl);
        _availableUnitsNumber += count;

        // The handler is attached only after the row is registered in both dictionaries, because
        // it indexes them by unitId.
        itemControl.UnitsValueChanged += UnitsValueChangeHandler;
    }
    #endregion
}
