/*
 * A compact dialog that shows kingdom data. An extra info block is added only during an active
 * kingdom competition, and only when the kingdom being shown is the enemy kingdom.
 */
using UnityEngine;

namespace Dialogs
{
    public class KingdomInfoDialog : CompactDialog
    {
        #region Overrides of CompactDialog

        public KingdomInfoDialog() : base("EmptyDialogWithShading")
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            AddCompactControl(AddChild(new DialogCaptionControl(Language.Kingdom_Dialog.Connected_Win_Name_DataOfKingdom, null, 570)));
            var background = AddChild(new ModalBackground());

            AddCompactControl(background.AddChild(new VBorderSpacingControl(6)));
            if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive)
            {
                // The kingdom data is read only when a competition is active, so outside
                // competitions it is not needed.
                var kingdom = this.Data.Get<Data.KingdomData>("KingdomData");
                if (kingdom.KingdomId == CoreBase.Game.CompetitionsManager.EnemyKingdomId)
                {
                    AddCompactControl(background.AddChild(new VBorderSpacingControl(11)));
                    AddCompactControl(background.AddChild<WorldKingdomInfoBlock>());
                }
            }
            AddCompactControl(background.AddChild(IoCSetup.Resolve<KingdomInfoControl>()));
            // The bottom spacer comes last, after the optional block and the info control.
            AddCompactControl(background.AddChild(new VBottomBorderSpacingControl(12)));
        }

        #endregion
    }
}
