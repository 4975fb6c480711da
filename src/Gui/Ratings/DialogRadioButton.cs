/*
 * Option row for the rating dialogs that carries any value. ClickTile raises Clicked with that
 * value, which handlers cast back to its enum type.
 */
namespace Gui.Ratings
{
	public class DialogRadioButton : DynamicControl
	{
		public DialogRadioButton( string text, object value, bool isActive, string prefab )
			: base( prefab )
		{
			IsActive = isActive;
			// FormatText picks one of two color tags from isActive. The text is colored only here,
			// so changing IsActive later does not recolor it.
			Text = FormatText( text, isActive );
			_value = value;
		}

		public event ParameterHandler<object> Clicked;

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

		private readonly EZData.Property<bool> _privateIsActiveProperty = new EZData.Property<bool>();
		public EZData.Property<bool> IsActiveProperty
		{
			get
			{
				return _privateIsActiveProperty;
			}
		}
		public bool IsActive
		{
			get
			{
				return IsActiveProperty.GetValue();
			}
			set
			{
				IsActiveProperty.SetValue( value );
			}
		}

		public void ClickTile()
		{
			if( Clicked != null )
				Clicked( _value );
		}

		protected virtual string FormatText( string text, bool isActive )
		{
			return string.Format( "[{0}]{1}[-]", isActive ? "8E0802" : "553615", text );
		}

		private readonly object _value;
	}
}
