/*
 * Send-resources panel layout: a background that starts with a 14-unit border spacing, then
 * spacings 13 wide of 2 on top, 7 as background spacing, 10 at the bottom and 5 for the scroll.
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class SendResourcesPanel : global::SendResourcesPanel
    {
        /// <summary>
        /// The background is added to the panel before it is returned, so callers fill it in place.
        /// </summary>
        protected override DynamicControl AddBackground()
        {
            var bg = new BackgroundControl();
            bg.AddChild(new VBorderSpacingControl(14));
            AddChild(bg);
            return bg;
        }

        protected override void AddBgTopBorder(DynamicControl layout)
        {
            layout.AddChild(new SpacingControl(13, 2));
        }

        protected override void AddBgSpacing(DynamicControl layout)
        {
            layout.AddChild(new SpacingControl(13, 7));
        }

        protected override void AddBgBottomBorder(DynamicControl layout)
        {
            layout.AddChild(new SpacingControl(13, 10));
        }

        protected override void AddScrollSpacing(DynamicControl layout)
        {
            layout.AddChild(new SpacingControl(13, 5));
        }
    }
}
