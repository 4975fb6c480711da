/*
 * Asked before a city that is in a clan moves to another kingdom: the move means leaving the
 * clan. Yes closes the dialog and runs the caller's action (PanelData "yesAction"); No only
 * closes it.
 */
using System;

public class MoveCityWithAllianceDialog : Veltelix.AlertDialog
{
    public MoveCityWithAllianceDialog()
    {
    }

    protected override void CreateControls()
    {
        var yesAction = Data.Get<Action>("yesAction");
        Data.Set("caption", Language.Message.Attention);
        Data.Set("text", Language.Message.YouSureYouWantToQuitClan);
        Data.Set("yesText", Language.Common.Yes);
        Data.Set("noText", Language.Common.Noo);
        Data.Set("noAction", (Action)PanelManager.Back);
        Data.Set("yesAction", (Action)(() =>
        {
            PanelManager.Back();
            if (yesAction != null)
                yesAction();
        }));

        base.CreateControls();
    }
}
