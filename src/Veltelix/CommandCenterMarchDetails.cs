/*
 * Lays out march details as a 13-unit spacer, a Scroll and a 12-unit spacer. A MarchDetailsInfo
 * resolved through IoCSetup for MarchBase goes inside the scroll, not beside it.
 */
using EZData;
using Data;

namespace Veltelix
{
    public class CommandCenterMarchDetails : global::CommandCenterMarchDetails
    {
        protected CommandCenterMarchDetails(MarchBaseData march) : base(march)
        {
        }

        protected override void PrepareControls()
        {
            AddChild(new VBorderSpacingControl(13));

            _scroll = this.AddChild<Scroll>();

            AddChild(new VBorderSpacingControl(12));

            _scroll.AddChild(IoCSetup.Resolve<MarchDetailsInfo>(MarchBase));
        }
    }
}
