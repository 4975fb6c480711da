/// <summary>
/// Placeholder block built from a fixed prefab that shows a bindable message, set at construction,
/// for empty lists.
/// </summary>
public class NoBlock : DynamicControl {
    public NoBlock(string msg) : base("Mail/Common/NoBlock") {
        Text = msg;
    }

	private readonly EZData.Property<string> _privateTextProperty =         new EZData.Property<string>();
	public EZData.Property<string> TextProperty {
	    get { return _privateTextProperty; }
	}
	public string Text {
	    get { return TextProperty.GetValue(); }
	    set { TextProperty.SetValue(value); }
	}
}
