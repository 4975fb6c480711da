/*
 * Social panel variant for restoring progress. It relabels the inherited caption, selector and
 * description. Every SocialItem under the selector is set inactive, with a Restore button and no
 * description. Clicking an item asks SocialManager to restore from that item's network.
 */
namespace Social
{
    public class RestorePanel : BaseSocialsPanel
    {
        public RestorePanel()
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            
            Caption = Language.GameAccountConnection_Dialog.RestoreCaption;
            _selector.Text = Language.GameAccountConnection_Dialog.RestoreCaption_RestoreGameProgress;
            _description.Text = Language.GameAccountConnection_Dialog.RestoreCaption_Text;
            
            // The items are collected after base.CreateControls, so the base panel must have
            // created them by this point.
            var items = _selector.GetChilds<SocialItem>(true);
            foreach (var socialItem in items)
            {
                socialItem.Active = false;
                socialItem.ButtonText = Language.Common.Restore;
                socialItem.DescriptionVisible = false;
            }
        }

        protected override void SocialClicked(SocialItem item)
        {
            base.SocialClicked(item);
            SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
            // The base click handling runs first, then the sound, then the restore request for the
            // item's network.
            CoreBase.Game.SocialManager.Restore(item.Social, SocialRestoreHandler);
        }

        void SocialRestoreHandler(bool result)
        {
        }
    }
}
