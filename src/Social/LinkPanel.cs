/*
 * Turns the shared social panel into a link/unlink screen: after the base layout it sets the
 * texts, brings every SocialItem in line with its network's link state, and keeps them in line by
 * listening to SocialManager.StateChanged until Clean. Clicks call Link or Unlink depending on the
 * item's Active state.
 */
using Data.Social;

namespace Social
{
    public class LinkPanel : BaseSocialsPanel
    {
        #region Constructors

        public LinkPanel()
        {
        }

        #endregion

        #region Overriden members

        protected override void CreateControls()
        {
            base.CreateControls();
            Caption = Language.GameAccountConnection_Dialog.LinkUnlink_Captoin;
            _selector.Text = Language.GameAccountConnection_Dialog.RestoreSave_Question;
            _description.Text = Language.GameAccountConnection_Dialog.LinkUnlink_Text;

            var items = _selector.GetChilds<SocialItem>(true);
            foreach (var item in items)
            {
                UpdateItem(item);
            }

            CoreBase.Game.SocialManager.StateChanged += StateChangedHandler;
        }

        /// <summary>
        /// Unsubscribes before base.Clean; without this the shared SocialManager would keep calling
        /// into a cleaned panel.
        /// </summary>
        public override void Clean()
        {
            CoreBase.Game.SocialManager.StateChanged -= StateChangedHandler;
            base.Clean();
        }

        #endregion

        protected override void SocialClicked(SocialItem item)
        {
            base.SocialClicked(item);

            SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
            // Active mirrors IsLinked as last set by UpdateItem; the result callbacks are empty,
            // so the items are refreshed only through StateChanged.
            if (!item.Active)
            {
                CoreBase.Game.SocialManager.Link(item.Social, SocialLinkHandler);
            }
            else
            {
                CoreBase.Game.SocialManager.Unlink(item.Social, SocialUnlinkHandler);
            }
        }

        private void SocialLinkHandler(bool result)
        {
        }
        private void SocialUnlinkHandler(bool result)
        {
        }

        private void StateChangedHandler()
        {
            var items = _selector.GetChilds<SocialItem>(true);
            foreach (var item in items)
            {
                UpdateItem(item);
            }
        }

        /// <summary>
        /// Derives every item field from Social.IsLinked; for a linked network the button is
        /// disabled, Active is true, the button reads UnlinkBtn and the description is
        /// AccountLinked formatted with the network name.
        /// </summary>
        private void UpdateItem(SocialItem item)
        {
            item.ButtonEnabled = !item.Social.IsLinked;
            item.Active = item.Social.IsLinked;
            item.ButtonText = item.Active
                                  ? Language.GameAccountConnection_Dialog.UnlinkBtn
                                  : Language.GameAccountConnection_Dialog.LinkBtn;
            item.Description = string.Format(item.Active
                                                 ? Language.GameAccountConnection_Dialog.LinkUnlink_AccountLinked
                                                 : Language.GameAccountConnection_Dialog.
                                                               LinkUnlink_AccountUnlinked,
                                             item.Social.Name);
            item.DescriptionVisible = true;
        }
    }
}
