/*
 * The colors, signs and size of a bonus row (the building's and the research's bonus blocks).
 */
namespace Veltelix
{
    public class BonusBlockItemHelper : IBonusBlockItemHelper
    {
        public string DefaultColor
        {
            get { return "ffffff"; }
        }

        public string ImproveColor
        {
            get { return "46870d"; }
        }

        public string ImproveColorWithoutProgress
        {
            get { return "ffffff"; }
        }

        public string PlusSign
        {
            get { return "+"; }
        }

        public string Distance
        {
            get { return " km"; }
        }

        public Point PreferableSize(BonusBlockItem control, Point preferableSize)
        {
            return preferableSize;
        }
    }
}
