namespace Veltelix
{
    /// <summary>
    /// The bonus rows' look (BonusBlockItem): NGUI color codes of the game's palette, the plus sign and the
    /// distance unit (as ResearchBonusItem writes them); the row keeps its own preferable size.
    /// </summary>
    public class BonusBlockItemHelper : IBonusBlockItemHelper
    {
        public string DefaultColor { get { return "ffe49c"; } }
        public string ImproveColor { get { return "81c422"; } }
        public string ImproveColorWithoutProgress { get { return "dca563"; } }
        public string PlusSign { get { return "+"; } }
        public string Distance { get { return "KM"; } }

        public Point PreferableSize(BonusBlockItem control, Point preferableSize)
        {
            return preferableSize;
        }
    }
}
