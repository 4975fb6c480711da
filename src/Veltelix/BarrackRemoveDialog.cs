/*
 * Builds the troop-dismiss dialog after the base controls. It adds an Attention caption 570 wide,
 * then a BarrackRemoveControl for the unit type and count read from the dialog data under "unitId"
 * and "count".
 */
using Braredex.Vikings.Server.API.Dictionary;

namespace Veltelix
{
    public class BarrackRemoveDialog : global::BarrackRemoveDialog
    {
        public BarrackRemoveDialog() : base() { }

        protected override void CreateControls()
        {
            base.CreateControls();

            UnitId _unitId      =   Data.Get<UnitId>("unitId");
            int _count          =   Data.Get<int>("count");

            var caption         =   new DialogCaptionControl(Language.Message.Attention, "DialogCaption", 570);
            AddChild(caption);

            var barrackRemoveControl    =   new BarrackRemoveControl(_unitId, _count);
            // Replaces the control's description with the dismiss confirmation question.
            barrackRemoveControl.DescriptionText   =   Language.Message.YouSureYouWantToDismissTroopOfWarriors;
            AddChild(barrackRemoveControl);
        }
    }
}
