using EZData;

namespace Gui.Rating
{
    /// <summary>
    /// A line of information in a clans' list (e.g. the clans' rating search asking for more symbols).
    /// </summary>
    public class AllianceInfoTile : DynamicControl
    {
        private readonly Property<string> _privateTextProperty = new Property<string>();
        public Property<string> TextProperty { get { return _privateTextProperty; } }
        public string Text
        {
            get { return TextProperty.GetValue(); }
            set { TextProperty.SetValue(value); }
        }

        public AllianceInfoTile()
            : base("Ratings/Alliances/InfoTile")
        {
        }
    }
}
