/*
 * Fills a building description block from panel data that holds either a "building" entry, for a
 * building not yet placed, or a "buildingData" entry, for a placed one. The "building" entry is
 * checked first. A boolean binding swaps an icon texture's shader.
 */
using Data;
using DictionaryInfo;
using EZData;
using UnityEngine;

public class BuildingDescriptionBlock : DescriptionBlock
{
    public BuildingDescriptionBlock()
        : base(null, false)
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Refreshing right after base setup fills the text and image without waiting for the first
        // building update.
        BuildingsUpdated();
    }

    protected override void BuildingsUpdated()
    {
        base.BuildingsUpdated();

        if (Data == null)
            return;

        // The lock is reset first so that a placed building never keeps a lock left over from an
        // earlier fill.
        IsLock = false;

        Building building = Data.Get<Building>("building");
        if (building != null)
        {
            Description = Language.Buildings.Description_full[building.Id];

            AdditionalInfo = string.Empty;

            SetImage(BuildingImageProperty, DataHelper.GetBuildingStoreIcon(building));

            var problems = DataHelper.GetUpgradeProblems(Data.CityId, 1, building);
            // Only unmet level 1 requirements in this city lock the block; price shortfalls alone
            // do not.
            IsLock = problems != null && problems.Requirements.Count > 0;
            return;
        }

        BuildingData buildingData = Data.Get<BuildingData>("buildingData");
        if (buildingData == null)
            return;

        Description = Language.Buildings.Description_full[buildingData.Building.Id];

        // Level 0 hides the level line. Otherwise the format gets the current level and the
        // building's MaxLevel.
        if (buildingData.Level != 0)
        {
            AdditionalInfo = string.Format(Language.BuildingInfo.LevelOfBuilding, buildingData.Level, buildingData.Building.MaxLevel);
            AdditionalInfoVisibility = true;
        }
        else
        {
            AdditionalInfo = string.Empty;
            AdditionalInfoVisibility = false;
        }

        SetImage(BuildingImageProperty, DataHelper.GetBuildingLevelIcon(buildingData));
    }
}

class BuildingDescriptionIconBinding : NguiBooleanBinding
{
    public UITexture Icon;

    protected override void ApplyNewValue(bool value)
    {
        if (Icon == null)
            return;

        // True selects the shader named "Unlit/BW" and false selects "Unlit/Transparent Colored".
        Shader shader = value ? Shader.Find("Unlit/BW") : Shader.Find("Unlit/Transparent Colored");
        Icon.shader = shader;
    }
}
