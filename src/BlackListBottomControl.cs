/*
 * Bottom action bar for the black list's edit mode. The owner sets TotalCount to the number of
 * listed entries and CurrentSelectedCount as entries are ticked. The setters recompute the bound
 * flags for check-all availability, full or partial selection, the count label and unblock
 * visibility. Button handlers only raise OnCancel, OnUnblock and OnChange, leaving the work to the
 * subscribers.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class BlackListBottomControl : DynamicControl
{
    /// <summary>
    /// The events carry no arguments; listeners read IsAllChecked, CurrentSelectedCount and the
    /// other properties from this control after being notified.
    /// </summary>
    public event EmptyHandler OnChange;
    public event EmptyHandler OnUnblock;
    public event EmptyHandler OnCancel;

    private readonly EZData.Property<string> _privateCancelBtnLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> CancelBtnLabelProperty { get { return _privateCancelBtnLabelProperty; } }
    public string CancelBtnLabel
    {
        get { return CancelBtnLabelProperty.GetValue(); }
        set { CancelBtnLabelProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateUnblockBtnLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> UnblockBtnLabelProperty { get { return _privateUnblockBtnLabelProperty; } }
    public string UnblockBtnLabel
    {
        get { return UnblockBtnLabelProperty.GetValue(); }
        set { UnblockBtnLabelProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateUnblockBtnLabelBackProperty = new EZData.Property<string>();
    public EZData.Property<string> UnblockBtnLabelBackProperty { get { return _privateUnblockBtnLabelBackProperty; } }
    public string UnblockBtnLabelBack
    {
        get { return UnblockBtnLabelBackProperty.GetValue(); }
        set { UnblockBtnLabelBackProperty.SetValue(value); }
    }

    private readonly EZData.Property<int> _privateCheckedCountProperty = new EZData.Property<int>();
    public EZData.Property<int> CheckedCountProperty { get { return _privateCheckedCountProperty; } }
    public int CheckedCount
    {
        get { return CheckedCountProperty.GetValue(); }
        set { CheckedCountProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsAllCheckedProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsAllCheckedProperty { get { return _privateIsAllCheckedProperty; } }
    public bool IsAllChecked
    {
        get { return IsAllCheckedProperty.GetValue(); }
        set { IsAllCheckedProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsCheckAllEnabledProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsCheckAllEnabledProperty { get { return _privateIsCheckAllEnabledProperty; } }
    public bool IsCheckAllEnabled
    {
        get { return IsCheckAllEnabledProperty.GetValue(); }
        set { IsCheckAllEnabledProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsAnyCheckedProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsAnyCheckedProperty { get { return _privateIsAnyCheckedProperty; } }
    public bool IsAnyChecked
    {
        get { return IsAnyCheckedProperty.GetValue(); }
        set { IsAnyCheckedProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateUnblockVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> UnblockVisibleProperty { get { return _privateUnblockVisibleProperty; } }
    public bool UnblockVisible
    {
        get { return UnblockVisibleProperty.GetValue(); }
        set { UnblockVisibleProperty.SetValue(value); }
    }

    public BlackListBottomControl()
        : base("BlackListPannel/BlackListControlBlock")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        CancelBtnLabel = Language.Common.Cancel;
        // The unblock label and its back-side label get the same text from ActionButtonText, which
        // a subclass can override.
        UnblockBtnLabel = UnblockBtnLabelBack = ActionButtonText;
        // Pushes the current selection into the bound count; before any selection has been
        // assigned this is 0.
        CheckedCount = CurrentSelectedCount;
    }

    public void CancelClick()
    {
        if (OnCancel != null)
        {
            OnCancel();
        }
    }

    public void UnblockClick()
    {
        // The click is ignored when the list is empty or nothing is selected, so OnUnblock fires
        // only with at least one selected entry.
        if ((TotalCount == 0) || (CurrentSelectedCount == 0))
        {
            return;
        }

        if (OnUnblock != null)
        {
            OnUnblock();
        }
    }

    public void CheckAllClick()
    {
        if (TotalCount == 0)
        {
            return;
        }
        // Toggles between none and all. With TotalCount 5 and 3 selected, the count becomes 5;
        // pressed again it becomes 0. The setter updates IsAllChecked before OnChange fires, so
        // listeners see the new state.
        CurrentSelectedCount = CurrentSelectedCount == TotalCount ? 0 : TotalCount;

        if (OnChange != null)
        {
            OnChange();
        }
    }

    private int _totalCount;
    public int TotalCount
    {
        get { return _totalCount; }
        set
        {
            _totalCount = value;
            // Check-all is enabled only for a non-empty list. Changing TotalCount does not
            // recompute the selection flags; they refresh on the next CurrentSelectedCount
            // assignment.
            IsCheckAllEnabled = _totalCount > 0;
        }
    }

    private int _currentSelectedCount;
    public int CurrentSelectedCount
    {
        get { return _currentSelectedCount; }
        set
        {
            _currentSelectedCount = value;
            CheckedCount = _currentSelectedCount;
            // All-checked requires a non-zero total, so 0 of 0 is not shown as all selected.
            IsAllChecked = _currentSelectedCount == TotalCount && TotalCount != 0;
            // Partial and full selection exclude each other. With 2 of 5 selected only
            // IsAnyChecked is true; with 5 of 5 only IsAllChecked is true.
            IsAnyChecked = !IsAllChecked && _currentSelectedCount > 0;
            UnblockVisible = _currentSelectedCount > 0;
        }
    }

    /// <summary>
    /// Label for the action button, virtual so a derived bar can keep this layout with different
    /// wording.
    /// </summary>
    protected virtual string ActionButtonText { get { return Language.Common.Deblock; } }
}
