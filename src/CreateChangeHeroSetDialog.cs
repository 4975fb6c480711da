
/// <summary>
/// A dialog shell for naming a hero set. It reads the "edit" flag from its panel data to choose
/// between the rename and new-set captions. It then stacks a caption and the name-entry content
/// inside a shaded modal background, with 20-unit spacers above and below.
/// </summary>
public class CreateChangeHeroSetDialog : CompactDialog
{
    public CreateChangeHeroSetDialog() : base("EmptyDialogWithShading") { }

    protected override void CreateControls()
    {
        base.CreateControls();
        bool edit = Data.Get<bool>("edit");
        AddCompactControl(AddChild(new DialogCaptionControl(edit ? Language.SetHero.ChangeNameOfSetCaption : Language.SetHero.NewSetHeroCaption, null, 570)));
        var modal = AddChild(new ModalBackground());
        AddCompactControl(modal.AddChild(new VBorderSpacingControl(20)));
        AddCompactControl(modal.AddChild(new CreateChangeHeroSetDialogContent()));
        AddCompactControl(modal.AddChild(new VBorderSpacingControl(20)));
    }
}
