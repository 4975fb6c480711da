/// <summary>
/// Holds the bindable count and caption texts for the assault-forces summary. The caption is stored
/// in CapacityTextProperty, so bindings to that property display it; the count is rewritten through
/// ResetCount and UpdateBlock.
/// </summary>
public class AssaultUnitsContent : DynamicControl
{
    public AssaultUnitsContent(string prefab = null, string caption = "") : base(!string.IsNullOrEmpty(prefab)?prefab: "BuildingsPanel/Embassy/UnitsContent")
    {
        CaptionText = caption;
    }

    public EZData.Property<string> UnitsCountTextProperty { get { return _privateUnitsCountTextProperty; } }
    private readonly EZData.Property<string> _privateUnitsCountTextProperty = new EZData.Property<string>();


    public string UnitsCountText
    {
        get { return UnitsCountTextProperty.GetValue(); }
        set { UnitsCountTextProperty.SetValue(value); }
    }

    public EZData.Property<string> CapacityTextProperty { get { return _privateCapacityTextProperty; } }
    private readonly EZData.Property<string> _privateCapacityTextProperty = new EZData.Property<string>();

    public string CaptionText
    {
        get { return CapacityTextProperty.GetValue(); }
        set { CapacityTextProperty.SetValue(value); }
    }

    public void ResetCount()
    {
        UnitsCountText = "0";
    }

    /// <summary>
    /// Replaces the shown text rather than adding to it, formatting the number with separators.
    /// </summary>
    public void UpdateBlock(int unitsCount)
    {
        UnitsCountText = Helper.FormatNumberWithSeparator(unitsCount, 0);
    }

}
