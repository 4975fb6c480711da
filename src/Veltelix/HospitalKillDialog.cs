/*
 * Builds the hospital dismissal dialog after the base controls. It adds a caption 570 wide, then a
 * HospitalKillControl for the unit type and count read from the dialog data under "unitId" and
 * "count".
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    internal class HospitalKillDialog : global::HospitalKillDialog
    {
        public HospitalKillDialog() : base() { }

        protected override void CreateControls()
        {
            base.CreateControls();

            var caption         =   new DialogCaptionControl(Language.Lazaret_Dialog.GetRidCaption, "DialogCaption", 570);
            AddChild(caption);

            UnitId unitId       =   Data.Get<UnitId>("unitId");
            int count           =   Data.Get<int>("count");

            var hospitalKillControl  =    new HospitalKillControl(unitId, count);
            AddChild(hospitalKillControl);
        }
    }
}
