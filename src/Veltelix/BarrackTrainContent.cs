/*
 * Replaces the base train screen's top border with VBorderSpacingControl(14) and its separator
 * with SpacingControl(0, 7).
 */
namespace Veltelix
{
    public class BarrackTrainContent : global::BarrackTrainContent
    {
        protected override void AddTopBorder()
        {
            AddChild(new VBorderSpacingControl(14));
        }

        protected override void AddSeparator()
        {
            AddChild(new SpacingControl(0, 7));
        }
    }
}
