/*
 * Supplies the name panel's background spacing: a 17-unit border spacing above and a 22-unit one
 * below.
 */
namespace Veltelix
{
    public class ChangePlayerNamePanel : global::ChangePlayerNamePanel
    {
        protected override DynamicControl BackgroundTopSpacing()
        {
            return new VBorderSpacingControl(17);
        }

        protected override DynamicControl BackgroundBottomSpacing()
        {
            return new VBorderSpacingControl(22);
        }
    }
}
