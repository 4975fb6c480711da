/*
 * A dialog that shows the caption stored under "caption" in its data above the language-apply
 * content.
 */
namespace Dialogs
{
    public class LanguageApplyDialog : DynamicDialog
    {
        public LanguageApplyDialog()
                : base("EmptyDialogWithShading")
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();

            DialogCaptionControl caption = new DialogCaptionControl(Data.Get<string>("caption"), "DialogCaption", 570);
            AddChild(caption);

            AddChild(new LanguageApplyContent());
        }

    }
}
