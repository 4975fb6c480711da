/*
 * A line of information over the clans' rating, such as the search's minimum length.
 */
namespace Gui.Rating
{
	public class AllianceInfoTile : DynamicControl
	{
		private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

		public AllianceInfoTile() : base( "Ratings/Alliances/InfoTile" )
		{
			IsFlexibleWidth = true;
		}

		public EZData.Property<string> TextProperty { get { return _privateTextProperty; } }
		public string Text { get { return TextProperty.GetValue(); } set { TextProperty.SetValue( value ); } }
	}
}
