/*
 * Shows a fixed-size dialog with a caption taken from Data and a language selection content wired
 * to the Data action callback. It listens for alliance changes while open and steps back once the
 * user belongs to an alliance.
 */
using System;
using Braredex.Vikings.Server.API.Dictionary;

public class AllianceLanguageSelectDialog : DynamicDialog
{
    public AllianceLanguageSelectDialog()
        : base("EmptyDialogWithShading", new Point(570, 638))
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        var caption = new DialogCaptionControl(null, null, 570);
        caption.Text = Data.Get<string>("caption");
        caption.CloseButtonVisible = false;
        AddChild(caption);
        var action = Data.Get<Action<string>>("action");
        AddChild(new AllianceLanguageSelectContent(action));

        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChanged;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChanged;
    }

    private void AllianceChanged(UpdateTypes type)
    {
        // Any update type counts; only current membership matters.
        if (CoreBase.Game.User.Alliance != null)
        {
            PanelManager.Back();
        }
    }
}
