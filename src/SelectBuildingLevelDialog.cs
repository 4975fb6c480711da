/*
 * Builds a building-level picker whose caption is the title of the ActiveLevels group and whose
 * SelectBuildingLevelBlock receives the same Data.
 */
using Braredex.Vikings.Server.API;

public class SelectBuildingLevelDialog : DynamicDialog
{
    public SelectBuildingLevelDialog() : base("EmptyDialogWithShading", new Point(569, 710))
    {
    }

    #region Overrides of DynamicControl

    protected override void CreateControls()
    {
        base.CreateControls();

        // Data must hold ActiveLevels; a missing entry fails when the caption reads it below.
        LocationLevelsModel activeLevels = Data.Get<LocationLevelsModel>("ActiveLevels");

        DialogCaptionControl caption = new DialogCaptionControl(activeLevels.LevelsGroup.Title);
        AddChild(caption);

        SelectBuildingLevelBlock content = IoCSetup.Resolve<SelectBuildingLevelBlock>(Data);
        AddChild(content);
    }

    #endregion
}
