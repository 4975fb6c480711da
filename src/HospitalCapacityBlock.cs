/// <summary>
/// Bar above the hospital unit list that shows how many wounded are selected against the hospitals'
/// capacity, as two fill values and two texts. It also holds a single toggle button that asks the
/// owner either to select all units or to clear the selection. The owner pushes the numbers in
/// through UpdateBlock, and UpdateBlock also sets the button label. SelectAllClick later reads that
/// label back to decide which event to raise, so the label is the only state the toggle keeps.
/// </summary>
public class HospitalCapacityBlock : DynamicControl
{
    public event EmptyHandler SelectAllUnitsChanged;
    public event EmptyHandler RemoveAllUnitsChanged;

    public HospitalCapacityBlock() : base("BuildingsPanel/Hospital/HospitalCapacityBlock")
    {
    }

    private readonly EZData.Property<int> _privateSelectedUnitsProperty = new EZData.Property<int>();
    public EZData.Property<int> SelectedUnitsProperty {get { return _privateSelectedUnitsProperty; } } public int SelectedUnits {get { return SelectedUnitsProperty.GetValue(); } set { SelectedUnitsProperty.SetValue(value); } }

    private readonly EZData.Property<int> _privateTotalUnitsProperty = new EZData.Property<int>();
    public EZData.Property<int> TotalUnitsProperty {get { return _privateTotalUnitsProperty; } } public int TotalUnits {get { return TotalUnitsProperty.GetValue(); } set { TotalUnitsProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateSelectedUnitsTextProperty = new EZData.Property<string>();
    public EZData.Property<string> SelectedUnitsTextProperty {get { return _privateSelectedUnitsTextProperty; } } public string SelectedUnitsText {get { return SelectedUnitsTextProperty.GetValue(); } set { SelectedUnitsTextProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateTotalUnitsTextProperty = new EZData.Property<string>();
    public EZData.Property<string> TotalUnitsTextProperty {get { return _privateTotalUnitsTextProperty; } } public string TotalUnitsText {get { return TotalUnitsTextProperty.GetValue(); } set { TotalUnitsTextProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateAddAllButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> AddAllButtonTextProperty {get { return _privateAddAllButtonTextProperty; } } public string AddAllButtonText {get { return AddAllButtonTextProperty.GetValue(); } set { AddAllButtonTextProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateWoundedCapacityTextProperty = new EZData.Property<string>();
    public EZData.Property<string> WoundedCapacityTextProperty {get { return _privateWoundedCapacityTextProperty; } } public string WoundedCapacityText {get { return WoundedCapacityTextProperty.GetValue(); } set { WoundedCapacityTextProperty.SetValue(value); } }

    private readonly EZData.Property<float> _privateSelectedScrollValueProperty = new EZData.Property<float>();
    public EZData.Property<float> SelectedScrollValueProperty {get { return _privateSelectedScrollValueProperty; } } public float SelectedScrollValue {get { return SelectedScrollValueProperty.GetValue(); } set { SelectedScrollValueProperty.SetValue(value); } }

    private readonly EZData.Property<float> _privateTotalScrollValueProperty = new EZData.Property<float>();
    public EZData.Property<float> TotalScrollValueProperty {get { return _privateTotalScrollValueProperty; } } public float TotalScrollValue {get { return TotalScrollValueProperty.GetValue(); } set { TotalScrollValueProperty.SetValue(value); } }

    private readonly EZData.Property<bool> _privateIsAvailableProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsAvailableProperty {get { return _privateIsAvailableProperty; } } public bool IsAvailable {get { return IsAvailableProperty.GetValue(); } set { IsAvailableProperty.SetValue(value); } }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddAllButtonText = Language.Common.AddAll;
        var woundedVsFree = Language.Lazaret_Dialog.WoundedAndCapacity;
        // Expects the localized text to contain a '/'. The parts before and after the first slash
        // are rejoined with spaces around the slash, and anything after a second slash is dropped.
        var splitedString = woundedVsFree.Split('/');
        WoundedCapacityText = splitedString[0] + " / " + splitedString[1];
    }

    /// <summary>
    /// Compares the current label with the localized "add all" text. On a match it raises
    /// SelectAllUnitsChanged, otherwise RemoveAllUnitsChanged, and nothing happens if no one is
    /// subscribed.
    /// </summary>
    public void SelectAllClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        if (AddAllButtonText == Language.Common.AddAll)
        {
            if (SelectAllUnitsChanged != null)
                SelectAllUnitsChanged();
        }
        else
        {
            if(RemoveAllUnitsChanged != null)
                RemoveAllUnitsChanged();
        }
    }

    /// <summary>
    /// Both fill values are fractions of capacity clamped to 1. With capacity 100, 150 wounded and
    /// 40 selected, TotalScrollValue is 1 and SelectedScrollValue is 0.4.
    /// </summary>
    public void UpdateBlock(int selectedUnits, int totalUnits, int capacity)
    {
        SelectedUnits = selectedUnits;

        TotalScrollValue = totalUnits < capacity ?
                    (float) totalUnits / capacity : totalUnits > 0 ? 1 : 0;
        SelectedScrollValue = selectedUnits < capacity ?
                    (float) selectedUnits / capacity : selectedUnits > 0 ? 1 : 0;

        // The label switches to "remove selected" only when every wounded unit is selected and
        // there is at least one. With 0 selected of 0 wounded it stays "add all".
        AddAllButtonText = (totalUnits == selectedUnits ?
                    totalUnits > 0 ? Language.Common.RemoveSelected : Language.Common.AddAll
                    : Language.Common.AddAll);

        var totalUnitsFormated = Helper.FormatNumberWithSeparator(totalUnits, 0, ",");
        // The trailing and leading spaces pad the two numbers around the slash text. The
        // right-hand text shows capacity, while TotalUnits keeps the wounded count.
        SelectedUnitsText = (Helper.FormatNumberWithSeparator(selectedUnits, 0, ",") + " ");
        TotalUnitsText = (" " + Helper.FormatNumberWithSeparator(capacity, 0, ","));
        TotalUnits = totalUnits;
    }
}
