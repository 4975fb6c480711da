/*
 * Lists city moving conditions in a 559 by 490 dialog with a close button and a caption taken from
 * the panel data's caption entry. Subclasses can pick another size through the protected
 * constructor and other content by overriding AddContent.
 */

    public class CityRelocationConditionsDialog : DynamicDialog
    {
        public CityRelocationConditionsDialog() : this(559, 490) {}

        protected CityRelocationConditionsDialog(int w, int h)
            : base("EmptyDialogWithShading", new Point(w, h))
        { }

        protected override void CreateControls()
        {
            base.CreateControls();
            var caption = new DialogCaptionControl(null, null, 603);
            caption.Text = this.Data.Get<string>("caption");
            caption.CloseButtonVisible = true;
            this.AddChild(caption);
            AddContent();
        }

        protected virtual void AddContent()
        {
            this.AddChild(IoCSetup.Resolve<CityRelocationContent>());
        }
    }
