/*
 * A shaded dialog that hosts the clan emblem editor. It grows to DialogHeight when the dialog data
 * asks for the save-with-item layout. It closes itself when an alliance change arrives while the
 * user belongs to an alliance, and it removes that subscription in Clean.
 */
using UnityEngine;

public class AllianceCrestEditDialog : DynamicDialog
{
    /// <summary>
    /// Replaces the dialog height when "saveGerb" is set, leaving room for the item block.
    /// </summary>
    protected int DialogHeight = 959;

    public AllianceCrestEditDialog() : base("EmptyDialogWithShading", new Point(570, 795))
    {
    }

    public AllianceCrestEditDialog(int width, int height) : base("EmptyDialogWithShading", new Point(width, height))
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // For a former member who no longer has an alliance, or whose alliance id is 0, the dialog
        // backs out before building anything.
        if (Data.Get<bool>("wasClanMember"))
        {
            if (CoreBase.Game.User.Alliance == null || CoreBase.Game.User.Alliance.Id == 0)
            {
                PanelManager.Back();
                return;
            }
        }

        DialogCaptionControl caption = new DialogCaptionControl(width: 570);
        caption.Text = Data.Get<string>("caption");
        caption.CloseButtonVisible = true;
        AddChild(caption);

        bool saveGerb = Data.Get<bool>("saveGerb");
        // The size is changed before the content is added, so the content is laid out in the
        // taller dialog.
        if (saveGerb)
            _size.Y = DialogHeight;

        AddChild(IoCSetup.Resolve<AllianceCrestEditDialogContent>(saveGerb));

        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChanged;
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChanged;
    }

    private void AllianceChanged(UpdateTypes type)
    {
        // The apply paths of the content do not close the dialog themselves; it closes here once
        // an alliance change arrives.
        if (CoreBase.Game.User.Alliance != null)
        {
            PanelManager.Back();
        }
    }
}
