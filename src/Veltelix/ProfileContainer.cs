/*
 * Sets the profile container's spacing: a 16-unit border spacer at the top and 9-unit border
 * spacers for the profile info and town info blocks. The hero and alliance block hooks add
 * nothing.
 */
using EZData;
using Data;

namespace Veltelix
{
    public class ProfileContainer : global::ProfileContainer
    {
        public ProfileContainer(UserStatistic userStatistic) : base(userStatistic)
        {
        }
		
		protected override void TopSpacing()
        {
            AddChild(new VBorderSpacingControl(16));
        }
		
        protected override void ProfileInfoBlockSpacing()
        {
            AddChild(new VBorderSpacingControl(9));
        }

        protected override void TownInfoBlockSpacing()
        {
            AddChild(new VBorderSpacingControl(9));
        }

        protected override void ProfileHeroBlockSpacing()
        {
        }

        protected override void ProfileAllianceBlockSpacing()
        {
        }
    }
}
