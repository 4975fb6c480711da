/*
 * Replaces the base unit list's top border with VBorderSpacingControl(14) and its bottom border
 * with SpacingControl(0, 14).
 */
namespace Veltelix
{
    public class BarrackUnitListContent : global::BarrackUnitListContent
    {
        protected override void AddTopBorder()
        {
            AddChild(new VBorderSpacingControl(14));
        }

        protected override void AddBottomBorder()
        {
            AddChild(new SpacingControl(0, 14));
        }
    }
}
