/*
 * Research class list spacing: a 14-unit border spacing at the top and an 11-unit one at the
 * bottom.
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class ResearchClassListContent : global::ResearchClassListContent
    {
        protected override void TopSpacing()
        {
            AddChild(new VBorderSpacingControl(14));
        }

        protected override void BottomSpacing()
        {
            AddChild(new VBorderSpacingControl(11));
        }
    }
}
