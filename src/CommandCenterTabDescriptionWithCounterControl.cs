using EZData;

/// <summary>
/// The tab description with a counter line under it: the counter's caption and the number (already
/// formatted by the caller, e.g. the units in march).
/// </summary>
public class CommandCenterTabDescriptionWithCounterControl : CommandCenterTabDescriptionControl
{
    private readonly Property<string> _privateCounterTextProperty = new Property<string>();
    private readonly Property<string> _privateUnitsCountProperty = new Property<string>();

    public CommandCenterTabDescriptionWithCounterControl(string description, string counterText)
        : base(description, "BuildingsPanel/CommandCenter/TabDescriptionWithCounter")
    {
        CounterText = counterText;
    }

    public Property<string> CounterTextProperty
    {
        get { return _privateCounterTextProperty; }
    }

    public string CounterText
    {
        get { return CounterTextProperty.GetValue(); }
        set { CounterTextProperty.SetValue(value); }
    }

    public Property<string> UnitsCountProperty
    {
        get { return _privateUnitsCountProperty; }
    }

    public string UnitsCount
    {
        get { return UnitsCountProperty.GetValue(); }
        set { UnitsCountProperty.SetValue(value); }
    }
}
