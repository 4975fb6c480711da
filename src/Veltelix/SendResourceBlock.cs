/*
 * Send-resource block for an alliance member that uses the common Max text as its maximum title
 * and a competition bonus icon path.
 */
using Data;
using static Language;

namespace Veltelix
{
	public class SendResourceBlock : global::SendResourceBlock
	{
		public SendResourceBlock(AllianceMemberData allianceMember) : base(allianceMember)
		{
		}

		protected override void SetMaximumTile()
		{
			MaximumTitle = Common.Max;
		}

		protected override string GetIconPath()
		{
			return "upperBlock/time/CompetitionBonus";
		}
	}
}
