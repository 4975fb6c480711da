/*
 * The colors, signs and size of the bonus rows (BonusBlockItem): a value in the text color, its rise
 * to the next level in green.
 */
namespace Veltelix
{
    public class BonusBlockItemHelper : IBonusBlockItemHelper
    {
        public string DefaultColor
        {
            get { return "dca563"; }
        }

        public string ImproveColor
        {
            get { return "46870d"; }
        }

        public string ImproveColorWithoutProgress
        {
            get { return "ffe49c"; }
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
