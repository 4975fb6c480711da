/*
 * Adds a 5-unit spacer to user info layouts, registered through AddCompactControl.
 */
namespace Veltelix
{
    public class UserInfoDialog : global::UserInfoDialog
    {
        public UserInfoDialog() : base()
        {
        }

        protected override void AddSpacing(DynamicControl layout)
        {
            AddCompactControl(layout.AddChild(new VBorderSpacingControl(5)));
        }
    }
}
