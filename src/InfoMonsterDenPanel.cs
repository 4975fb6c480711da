/*
 * Builds a compact dialog for the monster den info: an attention caption, then a modal background
 * holding the info block between vertical spacers of 17 above and 6 below.
 */
using Data;
using UnityEngine;

internal class InfoMonsterDenPanel : CompactDialog
{
    public InfoMonsterDenPanel() : base("EmptyDialogWithShading") { }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddCompactControl(AddChild(new DialogCaptionControl(Language.Message.Attention)));

        var baseControl = AddChild(new ModalBackground());
        AddCompactControl(baseControl.AddChild(new VBorderSpacingControl(17)));
      
            AddCompactControl(baseControl.AddChild(new InfoMonsterDenBlock()));
        

        AddCompactControl(baseControl.AddChild(new VBorderSpacingControl(6)));
    }
}
