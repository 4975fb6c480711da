
    /// <summary>
    /// Dialog shell for changing alliance enlistment status. It is a shaded dialog, 565 by 584
    /// unless sized otherwise, holding a caption read from the panel data key caption with its
    /// close button hidden, followed by the status-change content.
    /// </summary>
    public class AllianceStatusChangeDialog : DynamicDialog
    {
        public AllianceStatusChangeDialog() : base("EmptyDialogWithShading", new Point(565, 584)) { }
        public AllianceStatusChangeDialog(int width, int height) : base("EmptyDialogWithShading", new Point(width, height)) { }

        protected override void CreateControls()
        {
            base.CreateControls();
            
            var captionEl = new DialogCaptionControl(null, null, 570) { Text = Data.Get<string>("caption"), CloseButtonVisible = false };

            AddChild(captionEl);
            AddChild(new AllianceStatusChangeDialogContent());
        }
    }
