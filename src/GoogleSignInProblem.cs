/*
 * Told when signing in to Google Play games failed.
 */
using System;

public class GoogleSignInProblem : Veltelix.AlertDialog
{
    public GoogleSignInProblem()
    {
    }

    protected override void CreateControls()
    {
        // The values are placed in Data before base.CreateControls runs, and the yes action is
        // PanelManager.Back, so that button closes the alert.
        Data.Set("caption", Language.GooglePlay_Dialog.WinName);
        Data.Set("text", Language.GooglePlay_Dialog.ErrorConnection_Text);
        Data.Set("yesText", Language.Common.Close);
        Data.Set("yesAction", (Action)PanelManager.Back);

        base.CreateControls();
    }
}
