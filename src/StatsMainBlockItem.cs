/*
 * A single label and value row built from the StatsMainBlockItem prefab. The constructor sets both
 * strings through bindable properties. Clicked forwards to the optional Click delegate and does
 * nothing when none is attached.
 */
using EZData;

public class StatsMainBlockItem : DynamicControl
{
    #region Public properties

    /// <summary>
    /// A public delegate field, so callers attach with +=; StatsMainBlock hooks its city navigation
    /// here.
    /// </summary>
    public EmptyHandler Click;

    public Property<string> NameProperty { get { return _privateNameProperty; } }

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    public Property<string> ValueProperty { get { return _privateValueProperty; } }

    public string Value
    {
        get { return ValueProperty.GetValue(); }
        set { ValueProperty.SetValue(value); }
    }
    #endregion

    #region Private properies

    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<string> _privateValueProperty = new Property<string>();

    #endregion
    
    public StatsMainBlockItem(string name, string value) : base("EnemyPlayerPanel/StatsMainBlockItem")
    {
        Name = name;
        Value = value;
    }

    public void Clicked()
    {
        if (Click != null) Click();
    }
}
