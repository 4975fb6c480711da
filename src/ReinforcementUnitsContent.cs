/*
 * A bound capacity bar for reinforcement troops. It shows the selected unit count, the capacity
 * and their ratio as a scroll value. The constructor builds the capacity caption from a
 * slash-separated string. UpdateBlock accumulates units and replaces the capacity, while
 * ResetCount zeroes the count. Both refresh the displayed texts.
 */
using EZData;

public class ReinforcementUnitsContent : DynamicControl
{
    /// <summary>
    /// A running total, because UpdateBlock adds to it rather than replacing it, so only ResetCount
    /// sets it back to zero.
    /// </summary>
    private int _unitsCount;
    private int _capacity;

    private readonly Property<string> _privateSelectedUnitsTextProperty = new Property<string>();
    private readonly Property<string> _privateTotalUnitsTextProperty = new Property<string>();
    private readonly Property<string> _privateCapacityTextProperty = new Property<string>();
    private readonly Property<float> _privateSelectedScrollValueProperty = new Property<float>();

    public Property<string> SelectedUnitsTextProperty
    {
        get { return _privateSelectedUnitsTextProperty; }
    }

    public string SelectedUnitsText
    {
        get { return SelectedUnitsTextProperty.GetValue(); }
        set { SelectedUnitsTextProperty.SetValue(value); }
    }

    public Property<string> TotalUnitsTextProperty
    {
        get { return _privateTotalUnitsTextProperty; }
    }

    public string TotalUnitsText
    {
        get { return TotalUnitsTextProperty.GetValue(); }
        set { TotalUnitsTextProperty.SetValue(value); }
    }

    public Property<string> CapacityTextProperty
    {
        get { return _privateCapacityTextProperty; }
    }

    public string CapacityText
    {
        get { return CapacityTextProperty.GetValue(); }
        set { CapacityTextProperty.SetValue(value); }
    }

    public Property<float> SelectedScrollValueProperty
    {
        get { return _privateSelectedScrollValueProperty; }
    }

    public float SelectedScrollValue
    {
        get { return SelectedScrollValueProperty.GetValue(); }
        set { SelectedScrollValueProperty.SetValue(value); }
    }

    /// <summary>
    /// An empty or null prefab falls back to the default units capacity prefab.
    /// </summary>
    public ReinforcementUnitsContent(string prefab = null, string caption = "") : base(!string.IsNullOrEmpty(prefab) ? prefab : "BuildingsPanel/Embassy/UnitsCapacity")
    {
        var parts = caption.Split('/');
        // Example: "Troops/Max" becomes "Troops / Max", and "Troops" stays "Troops". Any segments
        // after the second are dropped.
        CapacityText = parts[0] + (((parts.Length > 1)) ? " / " + parts[1] : string.Empty);
    }

    public void ResetCount()
    {
        _unitsCount = 0;
        UpdateData();
    }

    public void UpdateBlock(int unitsCount, int capacity)
    {
        // Calls add up. For example, UpdateBlock(100, 500) and then UpdateBlock(50, 500) gives a
        // count of 150 against a capacity of 500.
        _unitsCount += unitsCount;
        _capacity = capacity;
        UpdateData();
    }

    private void UpdateData()
    {
        // Float division gives the fill fraction, e.g. 150 of 600 gives 0.25.
        SelectedScrollValue = (float)_unitsCount / (float)_capacity;
        // The trailing and leading spaces keep the two numbers apart when the texts are shown side
        // by side.
        SelectedUnitsText = Helper.FormatNumberWithSeparator((double)_unitsCount, 0, ",", false) + " ";
        TotalUnitsText = " " + Helper.FormatNumberWithSeparator((double)_capacity, 0, ",", false);
    }
}
