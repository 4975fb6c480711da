using Data;
using UnityEngine;

internal class MonsterDetailsPanel : CompactDialog
{
    public MonsterDetailsPanel() : base("EmptyDialogWithShading") { }

    protected override void CreateControls()
    {
        base.CreateControls();
        AddCompactControl(AddChild(new DialogCaptionControl(Language.Common.MoreInfo)));

        var baseControl = AddChild(new ModalBackground());
        AddCompactControl(baseControl.AddChild(new VBorderSpacingControl(17)));
      
        AddCompactControl(baseControl.AddChild(new MonsterDetailsBlock()));
        

        // Builds a compact details dialog for a monster: a more-info caption, then a modal
        // background holding the details block between spacers of 17 above and 2 below.
        AddCompactControl(baseControl.AddChild(new VBorderSpacingControl(2)));
    }
}
