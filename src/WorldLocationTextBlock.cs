/// <summary>
/// Plain text row in a location dialog. The constructor pushes the given string into the bound Text
/// property, and the same setter changes it later.
/// </summary>
public class WorldLocationTextBlock : DialogControl
{
	#region Constructors (1) 

	public WorldLocationTextBlock(string text) : base ("World/LocationTextBlock")
	{
		Text = text;
	}

	#endregion Constructors 

	#region Properties (1) 

	private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
	public EZData.Property<string> TextProperty
	{
		get { return _privateTextProperty; }
	}
	public string Text
	{
		get { return TextProperty.GetValue(); }
		set { TextProperty.SetValue(value); }
	}

	#endregion Properties 
}
