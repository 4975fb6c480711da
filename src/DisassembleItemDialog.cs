/*
 * Shows an "Attention" confirmation for disassembling an item. It places a DisassembleitemControl,
 * built from the armorData, mainText and isEquiped data entries, on a background resolved from the
 * IoC container.
 */
using Data;

public class DisassembleItemDialog : DynamicDialog
{
    private DynamicControl _back;
    private ArmorData _armorData;
    private string _text;
    public DisassembleItemDialog() : base("EmptyDialogWithShading", new Point(590, 522)) { }


    protected override void CreateControls()
    {
        base.CreateControls();

        AddChild(new DialogCaptionControl(Language.Message.Attention));

        _back = AddChild(IoCSetup.Resolve<JewelryGetStonesBackground>());

        _back.AddChild(new DisassembleitemControl(Data.Get<ArmorData>("armorData"), Data.Get<string>("mainText"), Data.Get<bool>("isEquiped")));
    }
}
