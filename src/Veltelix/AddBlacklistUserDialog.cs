/*
 * Sets the add-to-blacklist dialog's vertical spacers: 20 at the top and 4 for each separator.
 * Each spacer is added to the given layout and registered through AddCompactControl.
 */
namespace Veltelix
{
    public class AddBlacklistUserDialog : global::AddBlacklistUserDialog
    {
        public AddBlacklistUserDialog() : base() { }

        protected override void AddTopSpacing(DynamicControl layout)
        {
            AddCompactControl(layout.AddChild(new VBorderSpacingControl(20)));
        }

        protected override void AddSeparator(DynamicControl layout)
        {
            AddCompactControl(layout.AddChild(new VBorderSpacingControl(4)));
        }
    }
}
