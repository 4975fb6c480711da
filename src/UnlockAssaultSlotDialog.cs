/*
 * Shows a shaded dialog for unlocking an assault slot, holding a caption and a content control
 * taken from the IoC container, and closes itself once its assault ends or the alliance is
 * removed. CreateControls reads the assault from the dialog data and subscribes three handlers,
 * and Clean unsubscribes the same three.
 */
using Data;

using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class UnlockAssaultSlotDialog : DynamicDialog
{
    private AssaultData _assaultData;

    public UnlockAssaultSlotDialog() : base("EmptyDialogWithShading", new Point(570, 510, 0))
    {
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.AssaultManager.AssaultDelete -= AssaultDeleteHandler;
        CoreBase.Game.AssaultManager.AssaultUpdate -= AssaultUpdateHandler;

        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        var caption = new DialogCaptionControl(Language.OnslaughtMoreDetailed_Dialog.Connected_Win_Name_DeblockSlot);
        AddChild(caption);

        var content = IoCSetup.Resolve<UnlockAssaultSlotContent>();
        AddChild(content);

        // Stored because the assault handlers compare incoming ids against this assault's Id.
        _assaultData = Data.Get<AssaultData>("assaultData");
        CoreBase.Game.AssaultManager.AssaultDelete += AssaultDeleteHandler;
        CoreBase.Game.AssaultManager.AssaultUpdate += AssaultUpdateHandler;

        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
    }

    private void AllianceChangedHandler(UpdateTypes v)
    {
        // Only a removal closes the dialog; other alliance update types are ignored.
        if (v == UpdateTypes.Remove)
        {
            PanelManager.Close(this);
        }
    }

    private void AssaultUpdateHandler(AssaultData v)
    {
        // An update closes the dialog only when it is for this assault and its status is Closed;
        // any other update leaves it open.
        if (_assaultData.Id == v.Id && v.Status == AssaultStatus.Closed)
        {
            PanelManager.Close(this);
        }
    }

    private void AssaultDeleteHandler(string v)
    {
        if (_assaultData.Id == v)
        {
            PanelManager.Close(this);
        }
    }
}
