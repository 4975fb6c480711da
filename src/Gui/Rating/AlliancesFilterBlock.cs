using EZData;

namespace Gui.Rating
{
    /// <summary>
    /// The clan search over the clans' rating: a name field and a search button; the button hands the
    /// typed text to Changed (AlliancesRatingContent checks its length and asks for the ratings).
    /// </summary>
    public class AlliancesFilterBlock : DynamicControl
    {
        public event ParameterHandler<string> Changed;

        private readonly Property<string> _privateFilterTextProperty = new Property<string>();
        public Property<string> FilterTextProperty { get { return _privateFilterTextProperty; } }
        public string FilterText
        {
            get { return FilterTextProperty.GetValue(); }
            set { FilterTextProperty.SetValue(value); }
        }

        private readonly Property<string> _privateSearchButtonTextProperty = new Property<string>();
        public Property<string> SearchButtonTextProperty { get { return _privateSearchButtonTextProperty; } }
        public string SearchButtonText
        {
            get { return SearchButtonTextProperty.GetValue(); }
            set { SearchButtonTextProperty.SetValue(value); }
        }

        public AlliancesFilterBlock()
            : base("Ratings/Alliances/FilterBlock")
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            SearchButtonText = Language.Common.Search;
        }

        public void SearchClick()
        {
            if (Changed != null)
                Changed((FilterText ?? string.Empty).Trim());
        }
    }
}
