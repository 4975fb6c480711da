/// <summary>
/// Turns six bound checkboxes, All plus one per colour, into a bit mask that is raised through
/// FilterClicked after every change and kept in result. Toggling All gives every colour the new All
/// state. Toggling a colour clears All, and the shared handler switches All back on when all five
/// colours end up checked. CreateControls starts with everything checked, so the initial mask is
/// 63.
/// </summary>
public class BookmarksFiltersPanel : DynamicControl
{
    /// <summary>
    /// Receives the mask built by FilterClickedHandler: All 1, Red 2, Green 4, Purple 8, Orange 16,
    /// Brown 32. The colour bits match 1 &lt;&lt; type from BookmarkTypes.
    /// </summary>
    public event ParameterHandler<int> FilterClicked;

    private int _result;

    private readonly EZData.Property<string> _privateAllSelectLabelProperty = new EZData.Property<string>();

    private readonly EZData.Property<bool> _privateCheckedFilterAllProperty = new EZData.Property<bool>();

    private readonly EZData.Property<bool> _privateCheckedFilterRedProperty = new EZData.Property<bool>();

    private readonly EZData.Property<bool> _privateCheckedFilterGreenProperty = new EZData.Property<bool>();

    private readonly EZData.Property<bool> _privateCheckedFilterPurpleProperty = new EZData.Property<bool>();

    private readonly EZData.Property<bool> _privateCheckedFilterOrangeProperty = new EZData.Property<bool>();

    private readonly EZData.Property<bool> _privateCheckedFilterBrownProperty = new EZData.Property<bool>();

    public BookmarksFiltersPanel()
        : base("BookmarksPanel/BookmarksFiltersBlock")
    {
    }

    public EZData.Property<string> AllSelectLabelProperty
    {
        get { return _privateAllSelectLabelProperty; }
    }

    public string AllSelectLabel
    {
        get { return AllSelectLabelProperty.GetValue(); }
        set { AllSelectLabelProperty.SetValue(value); }
    }

    public EZData.Property<bool> CheckedFilterAllProperty
    {
        get { return _privateCheckedFilterAllProperty; }
    }

    public bool CheckedFilterAll
    {
        get { return CheckedFilterAllProperty.GetValue(); }
        set { CheckedFilterAllProperty.SetValue(value); }
    }

    public EZData.Property<bool> CheckedFilterRedProperty
    {
        get { return _privateCheckedFilterRedProperty; }
    }

    public bool CheckedFilterRed
    {
        get { return CheckedFilterRedProperty.GetValue(); }
        set { CheckedFilterRedProperty.SetValue(value); }
    }

    public EZData.Property<bool> CheckedFilterGreenProperty
    {
        get { return _privateCheckedFilterGreenProperty; }
    }

    public bool CheckedFilterGreen
    {
        get { return CheckedFilterGreenProperty.GetValue(); }
        set { CheckedFilterGreenProperty.SetValue(value); }
    }

    public EZData.Property<bool> CheckedFilterPurpleProperty
    {
        get { return _privateCheckedFilterPurpleProperty; }
    }

    public bool CheckedFilterPurple
    {
        get { return CheckedFilterPurpleProperty.GetValue(); }
        set { CheckedFilterPurpleProperty.SetValue(value); }
    }

    public EZData.Property<bool> CheckedFilterOrangeProperty
    {
        get { return _privateCheckedFilterOrangeProperty; }
    }

    public bool CheckedFilterOrange
    {
        get { return CheckedFilterOrangeProperty.GetValue(); }
        set { CheckedFilterOrangeProperty.SetValue(value); }
    }

    public EZData.Property<bool> CheckedFilterBrownProperty
    {
        get { return _privateCheckedFilterBrownProperty; }
    }

    public bool CheckedFilterBrown
    {
        get { return CheckedFilterBrownProperty.GetValue(); }
        set { CheckedFilterBrownProperty.SetValue(value); }
    }

    /// <summary>
    /// Turning All off also unchecks every colour, giving mask 0, so no bookmark passes until a
    /// colour is checked again.
    /// </summary>
    public void FilterClickedAll()
    {
        CoreBase.LogWarning("FilterClickedAll");
        CheckedFilterAll = !CheckedFilterAll;
        CheckedFilterRed = CheckedFilterAll;
        CheckedFilterGreen = CheckedFilterAll;
        CheckedFilterPurple = CheckedFilterAll;
        CheckedFilterOrange = CheckedFilterAll;
        CheckedFilterBrown = CheckedFilterAll;

        FilterClickedHandler();
    }

    /// <summary>
    /// Clearing All first means one unchecked colour drops bit 0. Starting from all checked, a Red
    /// click leaves 4 + 8 + 16 + 32 = 60. A second Red click lets the handler recheck All, giving
    /// 63 again.
    /// </summary>
    public void FilterClickedRed()
    {
        CoreBase.LogWarning("FilterClickedRed");
        CheckedFilterAll = false;
        CheckedFilterRed = !CheckedFilterRed;

        FilterClickedHandler();
    }

    public void FilterClickedGreen()
    {
        CoreBase.LogWarning("FilterClickedGreen");
        CheckedFilterAll = false;
        CheckedFilterGreen = !CheckedFilterGreen;

        FilterClickedHandler();
    }

    public void FilterClickedPurple()
    {
        CoreBase.LogWarning("FilterClickedPurple");
        CheckedFilterAll = false;
        CheckedFilterPurple = !CheckedFilterPurple;

        FilterClickedHandler();
    }

    public void FilterClickedOrange()
    {
        CoreBase.LogWarning("FilterClickedOrange");
        CheckedFilterAll = false;
        CheckedFilterOrange = !CheckedFilterOrange;

        FilterClickedHandler();
    }

    public void FilterClickedBrown()
    {
        CoreBase.LogWarning("FilterClickedBrown");
        CheckedFilterAll = false;
        CheckedFilterBrown = !CheckedFilterBrown;

        FilterClickedHandler();
    }

    /// <summary>
    /// Last mask built, so an owner that subscribes after CreateControls can still read the
    /// starting filter.
    /// </summary>
    public int result
    {
        get { return _result; }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        AllSelectLabel = Language.Bookmarks_Dialog.All;

        CheckedFilterAll = true;
        CheckedFilterRed = CheckedFilterAll;
        CheckedFilterGreen = CheckedFilterAll;
        CheckedFilterPurple = CheckedFilterAll;
        CheckedFilterOrange = CheckedFilterAll;
        CheckedFilterBrown = CheckedFilterAll;

        // Raises the initial mask to any subscriber already attached. BookmarksContent also reads
        // result after subscribing.
        FilterClickedHandler();
    }

    private void FilterClickedHandler()
    {
        // Rebuilt from zero on each call, so the mask always mirrors the current checkboxes.
        _result = 0;

        // All is only switched on here and never off; the click methods are what switch it off.
        if(!CheckedFilterAll)
            CheckedFilterAll = CheckedFilterRed && CheckedFilterGreen && CheckedFilterPurple && CheckedFilterOrange &&
                               CheckedFilterBrown;

        if (CheckedFilterAll) ++_result;
        if (CheckedFilterRed) _result += 2;
        if (CheckedFilterGreen) _result += 4;
        if (CheckedFilterPurple) _result += 8;
        if (CheckedFilterOrange) _result += 16;
        if (CheckedFilterBrown) _result += 32;

        if (FilterClicked != null)
            FilterClicked(_result);
    }
}
