/*
 * Section header on the My tab that shows the given text through a bindable Text property.
 */
namespace Gui.Rating
{
	public class MyHeaderBlock : DynamicControl
	{
		public MyHeaderBlock( string text, bool isMainBlock = true, string prefabName = "Ratings/My/HeaderBlock" ) : base( prefabName )
		{
			Text = text;
		}

		private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
		public EZData.Property<string> TextProperty
		{
			get
			{
				return _privateTextProperty;
			}
		}
		public string Text
		{
			get
			{
				return TextProperty.GetValue();
			}
			set
			{
				TextProperty.SetValue( value );
			}
		}
	}
}
