/*
 * Speedup panel spacing: nothing before the background, a 16-unit border inside it, a spacer
 * between list items and a 12-unit bottom border after the scroll.
 */
namespace Veltelix
{
    public class SpeedupPanelHelper : ISpeedupPanelHelper
    {
        public SpeedupPanelHelper()
        {
        }

        public void BeforeBackgroundSpacing(DynamicControl control)
        {
        }

        public void BackgroundTopSpacing(DynamicControl control)
        {
            control.AddChild(new VBorderSpacingControl(16));
        }

        public void ListItemSpacing(DynamicControl control)
        {
            // Reuses a pooled SpacingControl when one exists. The size is overwritten either way,
            // so a recycled spacer never keeps its old size.
            var spacingControl = PoolManager.Instance.GetControl<SpacingControl>() ??
                                 new SpacingControl(0, 0);

            spacingControl.Size = new Point(0, 3, 0);

            control.AddChild(spacingControl);
        }

        public void AfterScrollSpacing(DynamicControl control)
        {
            control.AddChild(new VBottomBorderSpacingControl(12));
        }
    }
}
