/*
 * Adds an 11-unit border spacing before the sentinel content's scroll.
 */
namespace Veltelix
{
    public class SentinelContent : global::SentinelContent
    {
        protected override void BeforeScrollSpacing()
        {
            AddChild(new VBorderSpacingControl(11));
        }
    }

}
