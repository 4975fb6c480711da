/*
 * Fills the profile panel with a ProfileContainer resolved through IoCSetup for the given stats,
 * placed between 12-unit and 30-unit bottom-border spacers, and then calls Update.
 */
using Data;

namespace Veltelix
{
    public class ProfileContent : global::ProfileContent
    {
        public ProfileContent() : base("EmptyControlWithBackground")
        {
        }

        protected override void FillPanel(UserStatistic stats)
        {
            AddChild(new VBottomBorderSpacingControl(12));
            AddChild(IoCSetup.Resolve<ProfileContainer>(stats));
            AddChild(new VBottomBorderSpacingControl(30));
            Update();
        }
    }
}
