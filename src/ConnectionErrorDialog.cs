/*
 * Shows a topmost connection-error dialog whose caption comes from the panel data and whose
 * content offers restart and support actions. Restart runs the caller's buttonAction, or calls
 * BeginGame when none was given. The static IsExist flag is raised when the controls are built and
 * cleared in Clean, so other code can check whether the dialog is open.
 */
using System;
using EZData;

public class ConnectionErrorDialog : DynamicDialog
{
    public ConnectionErrorDialog() : base("EmptyDialogWithShading", new Point(570, UIConsts.Instance.ConnectionErrorDialogHeight))
    {
        Topmost = true;
    }

    public static bool IsExist { get; private set; }

    protected override void CreateControls()
    {
        base.CreateControls();

        Topmost = true;
        
        DialogCaptionControl captionControl = new DialogCaptionControl(Data.Get<string>("caption"));
        // The empty handler stops CloseClick from falling back to popping the panel, so the
        // caption can never dismiss this dialog.
        captionControl.CloseClicked += delegate { };
        AddChild(captionControl);
        captionControl.CloseButtonVisible = false;

        DynamicControl content = AddChild(new AlertBackgroundControl());
        ConnectionErrorContent errorContent = content.AddChild<ConnectionErrorContent>();
        content.AddChild(new VBottomBorderSpacingControl(12)); 

        errorContent.RestartClicked += delegate
        {
            Action buttonAction = Data.Get<Action>("buttonAction");
            if (buttonAction != null)
                buttonAction();
            else
                CoreBase.Instance.BeginGame();
        };
        errorContent.SupportClicked += () => HelpBlock.OpenQuestionWindow();

        IsExist = true;
    }

    public override void Clean()
    {
        base.Clean();

        IsExist = false;
    }
}
