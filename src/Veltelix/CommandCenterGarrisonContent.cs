/*
 * Replaces the garrison content's spacing hooks: PreSpacing appends SpacingControl(0, 15) and
 * PostSpacing appends SpacingControl(0, 12) to this control.
 */
using EZData;

namespace Veltelix
{
    public class CommandCenterGarrisonContent : global::CommandCenterGarrisonContent
    {
        public CommandCenterGarrisonContent()
        {
        }

        protected override void PreSpacing()
        {
            AddChild(new SpacingControl(0, 15));
        }

        protected override void PostSpacing()
        {
            AddChild(new SpacingControl(0, 12));
        }
    }
}
