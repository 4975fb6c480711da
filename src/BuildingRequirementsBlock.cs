/*
 * Lists what the city lacks for a building's next level. The list is rebuilt from scratch on each
 * building update and is hidden while the building is queued or demolished, or when nothing is
 * missing.
 */
using UnityEngine;

public class BuildingRequirementsBlock : RequirementBlock
{
    public BuildingRequirementsBlock()
    {
    }

    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("Table"); }
    }

    protected override void BuildingsUpdated()
    {
        base.BuildingsUpdated();
        if (Data == null || ParentPanel == null || ParentPanel.IsCleaning)
            return;

        CleanChilds();

        var building = Data.Get<Data.BuildingData>("buildingData");

        if(building != null)
        {
	        var queueData = DataHelper.GetQueueBuilding(building.Key, Data.CityId);
	        var destroyData = DataHelper.GetDestroyBuilding(building.Key, Data.CityId);
	        if (queueData != null || destroyData != null)
	        {
	            Visible = false;
	            return;
	        }
        }

        // Without placed building data, the "building" definition is used at level 0, so the
        // requirements are for level 1; a level-3 building shows level-4 requirements.
        var buildingInfo = building != null ? building.Building : Data.Get<DictionaryInfo.Building>("building");
        var level = building != null ? building.Level : 0;

        var condition = DataHelper.GetUpgradeProblems(Data.CityId, level + 1, buildingInfo);
        if (condition == null || condition.Requirements.Count == 0)
        {
            Visible = false;
            return;
        }
        
        RequirementsText = string.Format(Language.BuildingInfo.RequirementImprove, level + 1);
        FillRequirements(condition);
        AddChild(new VBorderSpacingControl(5));
        Visible = true;
    }
}
