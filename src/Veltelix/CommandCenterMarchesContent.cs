/*
 * Replaces the marches content's spacing: TopSpacing appends SpacingControl(0, 15) and
 * BottomSpacing appends SpacingControl(0, 12).
 */
using EZData;

namespace Veltelix
{
    public class CommandCenterMarchesContent : global::CommandCenterMarchesContent
    {
        public CommandCenterMarchesContent()
        {
        }

        protected override void TopSpacing()
        {
            AddChild(new SpacingControl(0, 15));
        }

        protected override void BottomSpacing()
        {
            AddChild(new SpacingControl(0, 12));
        }
    }
}
