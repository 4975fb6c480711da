/*
 * Veltelix variant of the boost activation dialog. It passes a fixed 566 by 528 size to the base,
 * adds an Attention caption whose close button uses the base handler, and stores an
 * ActivateBoostContent body in _content.
 */
namespace Veltelix
{
    internal class ActivateBoostDialog : global::ActivateBoostDialog
    {
        public ActivateBoostDialog() : base(new Point(566, 528))
        {
        }

        protected override void AddCaption()
        {
            var _caption    =   new DialogCaptionControl(null, null);
            _caption.Text       =   Language.Message.Attention;
            _caption.CloseClicked   +=  CaptionCloseClickedHandler;
            AddChild(_caption);
        }

        protected override void AddContent()
        {
            _content    =   this.AddChild<ActivateBoostContent>();
        }
    }
}
