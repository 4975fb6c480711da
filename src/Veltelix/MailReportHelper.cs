/*
 * Layout hooks for mail reports: the report image, spacing, five units per row, no top control,
 * and an alliance info block chosen by location type.
 */
using Assets.Core.Scripts.Helpers;
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class MailReportHelper : IMailReportHelper
    {
        public void AddReportMailImage(Scroll scroll)
        {
            scroll.AddChild<ReportMailImage>();
        }

        public int GetUnitCountInLine()
        {
            return 5;
        }

        public void AddSpacingBeforeDetails(Scroll scroll)
        {
            scroll.AddChild(new VBorderSpacingControl(16));
        }

        public void AddCommonBlockSpacing(Scroll scroll)
        {
            scroll.AddChild(new VBorderSpacingControl(6));
        }

        public void AddTopControl(Scroll scroll)
        {
        }

        public void AddAllianceInfoBlock(bool isAttackerMine, DynamicControl h, LocationType locationType,
            System.Func<DynamicControl> createEmptyBlock)
        {
            // Palestine PVE locations get the empty block built by the caller's factory instead of
            // alliance info; every other location type shows the alliance block for the
            // attacker-mine flag.
            if (locationType != LocationType.PVELocationPalestine)
            {
                h.AddChild(new UserAllianceInfoBlock(isAttackerMine));
            }
            else
            {
                h.AddChild(createEmptyBlock());
            }
        }
    }
}
