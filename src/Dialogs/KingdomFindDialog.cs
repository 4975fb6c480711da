/*
 * A compact dialog with a 570-wide kingdom-search caption above a modal background that holds the
 * search control.
 */
using UnityEngine;

namespace Dialogs
{
    public class KingdomFindDialog : CompactDialog
    {
        public KingdomFindDialog() : base("EmptyDialogWithShading")
        {
        }

        #region Overrides of CompactDialog

        protected override void CreateControls()
        {
            base.CreateControls();
            AddCompactControl(AddChild(new DialogCaptionControl(Language.Kingdom_Dialog.Connected_Win_Name_KingdomSearch, null, 570)));
            var content = AddChild(new ModalBackground());
            AddCompactControl(content.AddChild<KingdomFindControl>());
        }

        #endregion
    }
}
