/// <summary>
/// A 569x710 dialog, with a default or given prefab, that adds a building-type caption and a
/// SelectBuildingTypeBlock resolved with this dialog's Data.
/// </summary>
public class SelectBuildingTypeDialog : DynamicDialog
{
    public SelectBuildingTypeDialog() : base("EmptyDialogWithShading", new Point(569, 710))
    {
    }

    public SelectBuildingTypeDialog(string prefabName) : base(prefabName, new Point(569, 710))
    {
    }

    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();

        DialogCaptionControl caption = new DialogCaptionControl(Language.WatchTower_Dialog.BuildingType);
        AddChild(caption);

        AddChild(IoCSetup.Resolve<SelectBuildingTypeBlock>(Data));
    }

    #endregion
}
