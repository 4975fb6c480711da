/*
 * Veltelix chest block that only runs the base control creation.
 */
namespace Veltelix
{
    public class ChestBlock : global::ChestBlock
    {
        public ChestBlock() : base()
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();
        }
    }
}
