/*
 * Builds a compact dialog for meeting another player: a localised caption, then a modal background
 * holding the meet-player block between spacers of 15 above and 11 below.
 */
using Data;
using UnityEngine;

internal class MeetPlayerPanel : CompactDialog
{
    public MeetPlayerPanel() : base("EmptyDialogWithShading") { }

    protected override void CreateControls()
    {
        base.CreateControls();

        AddCompactControl(AddChild(new DialogCaptionControl(Language.AcquaintanceWithPlayer_Dialog.Win_Name)));
        var baseControl = AddChild(new ModalBackground());

        AddCompactControl(baseControl.AddChild(new VBorderSpacingControl(15)));

        AddCompactControl(baseControl.AddChild(new MeetPlayerBlock()));

        AddCompactControl(baseControl.AddChild(new VBorderSpacingControl(11)));
    }
}
