/*
 * Lays out the shared social-account panel: an optional top border, then a background holding a
 * description, spacing and a selector with the Facebook and Play Games items side by side, 20
 * units apart. Subclasses fill in texts after base.CreateControls and react to item clicks by
 * overriding SocialClicked, which both items are wired to here.
 */
namespace Social
{
    public class BaseSocialsPanel : CaptionPanel
    {
        #region Fields

        protected Description _description;
        protected Selector _selector;
        protected SocialItem _facebook;
        protected SocialItem _gameCenter;
        protected SocialItem _playGames;

        #endregion

        #region Constructors

        public BaseSocialsPanel()
        {
        }

        #endregion

        #region Overriden members

        protected override void CreateControls()
        {
            base.CreateControls();

            AddTopBorder();

            var bg = AddChild<BackgroundControl>();
            AddUpSpacing(bg);

            _description = bg.AddChild<Description>();
            AddSpacingAfterDescription(bg);

            _selector = bg.AddChild<Selector>();
            var layout = _selector.AddChild(new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl"));
            _facebook = layout.AddChild(new SocialItem(CoreBase.Game.SocialManager.Facebook)) as SocialItem;
            _facebook.Clicked += SocialClicked;
            layout.AddChild(new SpacingControl(20, 0));
            _playGames = layout.AddChild(new SocialItem(CoreBase.Game.SocialManager.PlayGames)) as SocialItem;
            _playGames.Clicked += SocialClicked;
        }

        #endregion

        /// <summary>
        /// The spacing and border hooks let subclasses change the layout without rewriting
        /// CreateControls; by default there is no top border and 13 units of vertical space at each
        /// spacing point.
        /// </summary>
        protected virtual void AddUpSpacing(DynamicControl bg)
        {
            bg.AddChild(new SpacingControl(0, 13));
        }

        protected virtual void AddSpacingAfterDescription(DynamicControl bg)
        {
            bg.AddChild(new SpacingControl(0, 13));
        }

        protected virtual void AddTopBorder()
        {
        }

        protected virtual void SocialClicked(SocialItem item)
        {
        }
    }
}
