/*
 * Builds a compact dialog with a caption carrying a fixed literal text, followed by a background
 * control.
 */
using Assets.Scripts.NGUIScripts.Helpers;

namespace Social
{
    public class ErrorDialog : CompactDialog
    {
        #region Constructors

        public ErrorDialog()
            : base(null)
        {
        }

        #endregion

        #region Overriden members

        protected override void CreateControls()
        {
            base.CreateControls();

            var caption = new DialogCaptionControl(null, null, 570);
            caption.Text = "@Найден игровой аккаунт!@";
            // The caption is both added as a child and passed to AddCompactControl.
            AddCompactControl(AddChild(caption));

            var bg = AddChild<BackgroundControl>();
        }

        #endregion
    }
}
