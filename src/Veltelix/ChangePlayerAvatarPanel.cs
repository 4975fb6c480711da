/*
 * Sets the avatar panel's background borders: a 17-unit spacing on top and a 20-unit spacing at
 * the bottom, each added as a compact control.
 */
namespace Veltelix
{
    class ChangePlayerAvatarPanel : global::ChangePlayerAvatarPanel
    {
        protected override void AddBgTopBorder(DynamicControl layout)
        {
            AddCompactControl(layout.AddChild(new VBorderSpacingControl(17)));
        }

        protected override void AddBgBottomBorder(DynamicControl layout)
        {
            AddCompactControl(layout.AddChild(new VBorderSpacingControl(20)));
        }
    }
}
