/*
 * Sets the units content's spacing: a 15-unit border spacer at the top, SpacingControl(0, 7) after
 * the tab description, and a 12-unit bottom border spacer at the end.
 */
using EZData;

namespace Veltelix
{
    public class CommandCenterUnitsContent : global::CommandCenterUnitsContent
    {
        public CommandCenterUnitsContent()
        {
        }

        protected override void TopSpacing()
        {
            AddChild(new VBorderSpacingControl(15));
        }

        protected override void TabDescriptionSpacing()
        {
            AddChild(new SpacingControl(0, 7));
        }

        /// <summary>
        /// Unlike the other hooks, this one adds SpacingControl(1, 7) to the control passed in, not
        /// to this content.
        /// </summary>
        protected override void UnitsSpacing(DynamicControl control)
        {
            control.AddChild(new SpacingControl(1, 7));
        }

        protected override void BottomSpacing()
        {
            AddChild(new VBottomBorderSpacingControl(12));
        }
    }
}
