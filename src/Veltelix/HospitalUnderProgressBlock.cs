/*
 * Supplies the NGUI color tags for the recovering-warriors text and the recovery-queue text.
 */
namespace Veltelix
{
    public class HospitalUnderProgressBlock : global::HospitalUnderProgressBlock
    {
        protected override string GetRecoveringWarriorsColor()
        {
            return "[E4BB5A]";
        }

        protected override string GetRecoveryQueueColor()
        {
            return "[FFE49C]";
        }
    }
}
