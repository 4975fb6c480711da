/*
 * CreateBackgrond stores a BackgroundControl(10, null) in _background and puts an 11-unit border
 * spacer inside it. AddBottomBorder appends a 12-unit bottom spacer to that same background, so
 * CreateBackgrond must run first.
 */
using EZData;

namespace Veltelix
{
    public class CommandCenterMarchDetailPanel : global::CommandCenterMarchDetailPanel
    {
        public CommandCenterMarchDetailPanel()
        {
        }

        protected override void CreateBackgrond()
        {
            _background = AddChild(new BackgroundControl(10, null));
            _background.AddChild(new VBorderSpacingControl(11));
        }

        protected override void AddBottomBorder()
        {
            _background.AddChild(new VBottomBorderSpacingControl(12));
        }
    }
}
