/*
 * The clan search of the clans' rating: the typed name and the search button, which hands the
 * trimmed text on through Changed (an empty text asks for the whole rating).
 */
namespace Gui.Rating
{
	public class AlliancesFilterBlock : DynamicControl
	{
		public ParameterHandler<string> Changed;

		private readonly EZData.Property<string> _privateFilterTextProperty = new EZData.Property<string>();
		private readonly EZData.Property<string> _privateSearchTextProperty = new EZData.Property<string>();
		private readonly EZData.Property<string> _privatePlaceholderTextProperty = new EZData.Property<string>();

		public AlliancesFilterBlock() : base( "Ratings/Alliances/FilterBlock" )
		{
		}

		public EZData.Property<string> FilterTextProperty { get { return _privateFilterTextProperty; } }
		public string FilterText { get { return FilterTextProperty.GetValue(); } set { FilterTextProperty.SetValue( value ); } }

		public EZData.Property<string> SearchTextProperty { get { return _privateSearchTextProperty; } }
		public string SearchText { get { return SearchTextProperty.GetValue(); } set { SearchTextProperty.SetValue( value ); } }

		public EZData.Property<string> PlaceholderTextProperty { get { return _privatePlaceholderTextProperty; } }
		public string PlaceholderText { get { return PlaceholderTextProperty.GetValue(); } set { PlaceholderTextProperty.SetValue( value ); } }

		protected override void CreateControls()
		{
			base.CreateControls();
			SearchText = Language.Common.Search;
			PlaceholderText = Language.Common.ToSearch;
		}

		public void SearchClick()
		{
			if( Changed != null )
				Changed( ( FilterText ?? string.Empty ).Trim() );
		}
	}
}
