/*
 * The explanation at the top of a Command Center tab.
 */
using EZData;

/// <summary>
/// The text sits in a bindable property for the prefab to show; subclasses pass their own prefab
/// path, and setting Text updates the binding.
/// </summary>
public class CommandCenterTabDescriptionControl : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public CommandCenterTabDescriptionControl(string text, string prefabName = "CommandCenter/TabDescriptionControl")
        : base(prefabName)
    {
        Text = text;
    }

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }
}
