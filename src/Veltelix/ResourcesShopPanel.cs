/*
 * Resources shop variant that adds no top spacing and puts a 16-unit border spacer into the given
 * control.
 */
namespace Veltelix
{
    public class ResourcesShopPanel : global::ResourcesShopPanel
    {
        public ResourcesShopPanel() : base()
        {
        }
    
        protected override void TopSpacing()
        {
        }

        protected override void BackgroundTopSpacing(DynamicControl control)
        {
            control.AddChild(new VBorderSpacingControl(16));
        }
    }
}
