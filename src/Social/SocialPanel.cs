/*
 * Entry panel for account connection. A description and a selector hold two action items: one
 * opens the save social panel, the other opens the restore social panel, each after a click sound.
 * The top border and all spacing are virtual hooks, so subclasses can change the layout without
 * rewriting CreateControls.
 */
namespace Social
{
    public class SocialPanel : CaptionPanel
    {
        /// <summary>
        /// OverwriteAccountDialog uses both values as color tags inside [..] markup.
        /// </summary>
        public const string TEXT_COLOR = "DCA563";
        public const string SOCIAL_NAME_COLOR = "FFF5B6";
        public SocialPanel()
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            // The hook is empty here and is called before the caption and background are added.
            AddTopBorder();
            
            Caption = Language.GameAccountConnection_Dialog.RestoreSaveCaption;


            var background = AddChild<BackgroundControl>();
            AddUpSpacing(background);
            var description = background.AddChild<Description>();
            description.Text = Language.GameAccountConnection_Dialog.RestoreSave_Text;
            AddSpacingAfterDescription(background);

            var selector = background.AddChild<Selector>();
            selector.Text = Language.GameAccountConnection_Dialog.RestoreSave_Question;
            
            // Both action items sit in one centered horizontal layout inside the selector,
            // separated by AddHorizontalSpacing.
            var horizontal = selector.AddChild(new HorizontalLayout(HorizontalAnchor.Center));
            var item = horizontal.AddChild<ActionItem>();
            item.Text = Language.GameAccountConnection_Dialog.LinkCurrentAccountBtn;
            item.SetImageFromResource(item.IconProperty, "MainMenu/connect_account", false, false);
            item.Clicked += SaveClickedHandler;

            AddHorizontalSpacing(horizontal);

            item = horizontal.AddChild<ActionItem>();
            item.Text = Language.Common.RestoreSavedAccountBtn;
            item.SetImageFromResource(item.IconProperty, "MainMenu/recover_account", false, false);
            item.Clicked += RestoreClickedHandler;
        }

        void SaveClickedHandler()
        {
            SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
            PanelManager.OpenSaveSocialPanel();
        }

        void RestoreClickedHandler()
        {
            SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
            PanelManager.OpenRestoreSocialPanel();
        }

        protected virtual void AddHorizontalSpacing(DynamicControl horizontal)
        {
            horizontal.AddChild(new SpacingControl(42));
        }

        protected virtual void AddUpSpacing(DynamicControl bg)
        {
            bg.AddChild(new SpacingControl(0, 13));
        }

        protected virtual void AddSpacingAfterDescription(DynamicControl bg)
        {
            bg.AddChild(new SpacingControl(0, 17));
        }

        protected virtual void AddTopBorder()
        {
        }
    }
}
