/*
 * Builds the 572x860 acquaintance dialog: on creation it sends game step 3 to the server, adds a
 * caption without a close button and then the content from AddContent, by default a
 * LetGetAcquaintedContent from the IoC container.
 */
using Server;


public class LetGetAcquaintedDialog : DynamicDialog
{
    protected DialogCaptionControl caption;

    public LetGetAcquaintedDialog() : base("EmptyDialogWithShading", new Point(572, 860))
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        CoreBase.Server.Game.SendGameStep(3);

        caption = new DialogCaptionControl(Language.AcquaintanceWithPlayer_Dialog.Win_Name);
        caption.CloseButtonVisible = false;

        AddChild(caption);
        AddContent();
    }

    protected virtual void AddContent()
    {
        AddChild(IoCSetup.Resolve<LetGetAcquaintedContent>());
    }
}
