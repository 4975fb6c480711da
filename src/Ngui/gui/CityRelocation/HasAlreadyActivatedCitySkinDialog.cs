/*
 * Warns that a city look is already active and lets the player confirm or back out. The caller's
 * yesClicked action from the panel data is attached to the content's YesClicked event. Closing
 * through the caption calls the content's NoClick and detaches both handlers.
 */
using DictionaryInfo;

    public class HasAlreadyActivatedCitySkinDialog : CompactDialog
    {
        private System.Action _yesClicked;
        private HasAlreadyActivatedCitySkinControl _content;
        private DialogCaptionControl _caption;

        public HasAlreadyActivatedCitySkinDialog()
            : base("EmptyDialogWithShading")
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            Item item = this.Data.Get<Item>("item");
            _yesClicked = this.Data.Get<System.Action>("yesClicked");
            _caption = new DialogCaptionControl(Language.Message.Attention, null, 570);
            AddCompactControl(AddChild(_caption));
            var modalBackground = AddChild(new ModalBackground());
            AddCompactControl(modalBackground.AddChild(new VBorderSpacingControl(3)));
            _content = modalBackground.AddChild<HasAlreadyActivatedCitySkinControl>();
            AddCompactControl(_content);
            AddCompactControl(modalBackground.AddChild(new VBottomBorderSpacingControl(15)));

            _caption.CloseClicked += CaptionCloseClickedHandler;
            // Without a yesClicked entry nothing is attached, and the close handler skips
            // detaching it.
            if (_yesClicked != null)
            {
                _content.YesClicked += _yesClicked;
            }
        }

        private void CaptionCloseClickedHandler()
        {
            // Unsubscribing first means a repeated close on the caption does not run NoClick
            // again.
            _caption.CloseClicked -= CaptionCloseClickedHandler;
            if (_content != null)
            {
                _content.NoClick();
            }
            if ((_content != null) && (_yesClicked != null))
            {
                _content.YesClicked -= _yesClicked;
            }
        }
    }
