/*
 * Builds color-tagged count texts for sending troops, with both numbers formatted with separators.
 */
namespace Veltelix
{
    public class WorldSendBlockHelper : IWorldSendBlockHelper
    {
        public WorldSendBlockHelper()
        {
        }

        public string GetCountText(int lastCount, int maxCount)
        {
            // When the count exceeds the maximum, the first number gets the A01010 color tag
            // instead of FEE39B.
            return string.Format(lastCount > maxCount ? "[A01010]{0}[FEE39B]/ [DBA463]{1}" : "[FEE39B]{0} / [DBA463]{1}", Helper.FormatNumberWithSeparator(lastCount), Helper.FormatNumberWithSeparator(maxCount));
        }

        public string GetCountAndCapacityText(int count, int maxCount, int capacity)
        {
            // Appends the capacity in parentheses after the count text.
            return string.Format("{0} [DBA463]({1})", GetCountText(count, maxCount), Helper.FormatNumberWithSeparator(capacity));
        }
    }
}
