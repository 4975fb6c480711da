/*
 * Surrounds the research item scroll area with an 11-unit border spacer before it and a 12-unit
 * bottom-border spacer after it.
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class ResearchItemContent : global::ResearchItemContent
    {
        public ResearchItemContent(ResearchType researchType) : base(researchType)
        {

        }

        protected override void PreScrollBorder()
        {
            AddChild(new VBorderSpacingControl(11));
        }

        protected override void PostScrollBorder()
        {
            AddChild(new VBottomBorderSpacingControl(12));
        }
    }
}
