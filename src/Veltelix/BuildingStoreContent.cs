/*
 * Building store content that tops its children with a VBorderSpacingControl built with 11,
 * replacing the base top border.
 */
namespace Veltelix
{
    public class BuildingStoreContent : global::BuildingStoreContent
    {
        protected override void AddTopBorder()
        {
            AddChild(new VBorderSpacingControl(11));
        }
    }
}
