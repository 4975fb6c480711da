/*
 * Market layout: no top border, a 15-unit border spacing between ranks, and a 13 by 8 search
 * separator.
 */
namespace Veltelix
{
    public class MarketContent : global::MarketContent
    {
        protected override void AddTopBorder()
        {

        }

        protected override void AddRanksSeparator()
        {
            AddChild(new VBorderSpacingControl(15));
        }

        protected override void AddSearchSeparator()
        {           
            AddChild(new SpacingControl(13, 8));
        }
    }
}
