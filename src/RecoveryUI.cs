/*
 * Progress and message blocks for a city's warrior recovery queue in the hospital panel. The
 * over-progress block adds speed-up and cancel actions and raises VisibilityHandler whenever its
 * dialogs open or close, so the owner can update its display. Both progress variants rebuild the
 * title, remaining time and elapsed fraction from the current city's recovery data on every
 * progress update.
 */
using UnityEngine;
using Data;
using EZData;
using static Language;
using Helper = Client.Utils.Helper;

internal class HospitalOverProgressBlock : ProgressBlock
{
    public HospitalOverProgressBlock () : base ("BuildingsPanel/Hospital/HospitalOverProgressBlock") {}

    // ============================================================================
    // event
    // ============================================================================
    public event EmptyHandler VisibilityHandler;

    // ============================================================================
    // public methods
    // ============================================================================
    public override void BoostClick ()
    {
        base.BoostClick ();
        // The speed-up panel receives VisibilityHandler so it can raise it itself; it is raised
        // here too, once the panel has opened.
        PanelManager.ShowHospitalSpeedup (Data.CityId, Data.QueueKey, VisibilityHandler);

        if (VisibilityHandler != null)
            VisibilityHandler ();
    }

    public override void CancelClick ()
    {
        // Confirming sends the cancel request, closes the alert, and listens for the server's
        // waiting notice to play the cancel sound. Declining only closes the alert.
        base.CancelClick ();
        var buttonText = Language.Common.Yes;
        PanelManager.OpenAlertDialog (
            Message.Attention,
            Message.IfInterruptProcessOfRecoveryOfWarriorsSpentResourcesWontBeRefundedYouSureYouWantToDoThis,
            delegate {
                CoreBase.Server.Recovery.CancelRecover (
                    Data.CityId,
                    Data.QueueKey
                    );
                PanelManager.Back ();

                Server.BasePlugin.Waiting += WaitCancelCommandHandler;
                if (VisibilityHandler != null)
                    VisibilityHandler ();
            },
            buttonText,
            delegate {
                SoundManager.Instance.PlaySoundByName ("window_close");
                PanelManager.Back ();
                if (VisibilityHandler != null)
                    VisibilityHandler ();
            },
            Language.Common.Noo
            );
        if (VisibilityHandler != null)
            VisibilityHandler ();

        // While the alert is open, a removal of this city's recovery queue elsewhere closes it;
        // AlertCleanedHandler drops that listener again.
        PanelManager.Instance.GetPanel<AlertDialog> ().Cleaned += AlertCleanedHandler;
        Game.UnitsManager.RecoveryQueueChanged += RecoveryQueueChangedHandler;
    }

    // ============================================================================
    // private methods
    // ============================================================================
    void WaitCancelCommandHandler (string message, CommandWaitingType command, int error)
    {
        // Unsubscribes on the first notice of any kind, so the sound plays only if that first
        // notice is End.
        Server.BasePlugin.Waiting -= WaitCancelCommandHandler;
        if (command != CommandWaitingType.End)
            return;

        SoundManager.Instance.PlaySoundByName ("action_canceled", string.Empty);
    }

    void RecoveryQueueChangedHandler (UpdateTypes type, int cityId, System.Collections.Generic.List<string> list) {
        // Reacts only to removals in this block's city, and only while an alert dialog exists.
        if (type != UpdateTypes.Remove || cityId != Data.CityId)
            return;

        var dialog = PanelManager.Instance.GetPanel<AlertDialog> ();
        if (dialog == null)
            return;

        if (VisibilityHandler != null)
            VisibilityHandler ();

        PanelManager.Back ();
        dialog.Clean ();
    }

    void AlertCleanedHandler ()
    {
        Game.UnitsManager.RecoveryQueueChanged -= RecoveryQueueChangedHandler;
    }

    protected override void UpdateProgressTime ()
    {
        base.UpdateProgressTime ();
        if (Data == null)
            return;

        var recoveryData = DataHelper.GetRecoveryQueueData (Game.User.CurrentCityId);

        if (recoveryData == null)
            return;

        // RecoveringWarriors is used as a format string whose placeholder receives the
        // comma-separated unit count. The time fields come from the current city's data, while the
        // count uses Data.CityId.
        Title = string.Format ("[E4BB5A]" + Lazaret_Dialog.RecoveringWarriors + "[-]",
            "[FFE49C]" + Helper.FormatNumberWithSeparator (DataHelper.GetRecoveryQueueUnitsNumber (Data.CityId), 0, ",") + "[-]"
            );
        TimeLeft = Helper.SecondsToString (recoveryData.RemainingTime, " ");
        // Elapsed time divided by total time.
        ScrollValue = (recoveryData.TotalTime - recoveryData.RemainingTime) / recoveryData.TotalTime;
    }
}

/// <summary>
/// Same update as the over variant, but subclasses supply the two color tags.
/// </summary>
public abstract class HospitalUnderProgressBlock : ProgressBlock
{
    public HospitalUnderProgressBlock () : base ("BuildingsPanel/Hospital/HospitalUnderProgressBlock") {}

    protected abstract string GetRecoveringWarriorsColor();
    protected abstract string GetRecoveryQueueColor();

    protected override void UpdateProgressTime ()
    {
        base.UpdateProgressTime ();

        if (Data == null)
            return;

        var recoveryData = DataHelper.GetRecoveryQueueData (Game.User.CurrentCityId);

        if (recoveryData == null)
            return;

        Title = string.Format (GetRecoveringWarriorsColor() + Lazaret_Dialog.RecoveringWarriors + "[-]",
            GetRecoveryQueueColor() + Helper.FormatNumberWithSeparator (DataHelper.GetRecoveryQueueUnitsNumber (Data.CityId), 0, ",") + "[-]"
            );
        TimeLeft = Helper.SecondsToString (recoveryData.RemainingTime, " ");
        ScrollValue = (recoveryData.TotalTime - recoveryData.RemainingTime) / recoveryData.TotalTime;
    }
}

public class HospitalMessageBlock : MessageBlock
{
    public HospitalMessageBlock (string text) : base (text, "BuildingsPanel/Hospital/HospitalMessageBlock") {}

    protected override void CreateControls ()
    {
        base.CreateControls ();
        // Refreshes the unit display once the base controls exist.
        UnitsUpdated ();
    }
}
