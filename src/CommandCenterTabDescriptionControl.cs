using EZData;

/// <summary>The line of text that tells what a Command Center tab shows, above the tab's list.</summary>
public class CommandCenterTabDescriptionControl : DynamicControl
{
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();

    public CommandCenterTabDescriptionControl(string description)
        : this(description, "BuildingsPanel/CommandCenter/TabDescription")
    {
    }

    protected CommandCenterTabDescriptionControl(string description, string prefabName)
        : base(prefabName)
    {
        Description = description;
    }

    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }
}
