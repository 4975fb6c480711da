/*
 * Lays out the language list dialog. It creates a background with a 16-unit top spacer and returns
 * it to the base as the container, with 10 units above the scroll area and none below.
 */
namespace Veltelix
{
    public class LanguageListDialog : Dialogs.LanguageListDialog
    {
        public LanguageListDialog() : base() { }

        protected override DynamicControl CreateBackground()
        {
            var back = AddChild<BackgroundControl>();
            back.AddChild(new VBorderSpacingControl(16));
            return back;
        }

        protected override void ScrollTopSpacing(DynamicControl control)
        {
            control.AddChild(new VBorderSpacingControl(10));
        }

        protected override void ScrollBottomSpacing(DynamicControl control)
        {
        }
    }
}
