/*
 * The explanation at the top of a Command Center tab with a counter below it: its caption and the
 * number (UnitsCount).
 */
using EZData;

public class CommandCenterTabDescriptionWithCounterControl : CommandCenterTabDescriptionControl
{
    private readonly Property<string> _privateCounterTextProperty = new Property<string>();
    private readonly Property<string> _privateUnitsCountProperty = new Property<string>();

    public CommandCenterTabDescriptionWithCounterControl(string text, string counterText)
        : base(text, "CommandCenter/TabDescriptionWithCounterControl")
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
