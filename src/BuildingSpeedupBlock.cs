/*
 * Speed-up block for a building queue entry, covering both construction/upgrade and removal.
 * BuildingsUpdated finds the entry, stores it in _queueData and builds Description. FreeBoostClick
 * then uses that _queueData to decide whether to ask the server to finish the entry at once. Both
 * methods read the "isDestroy" flag from Data to choose between the removal path and the
 * construction path, so they must agree on that key.
 */
using Braredex.Vikings.Server.API;

public class BuildingSpeedupBlock : SpeedupBlock
{
    public BuildingSpeedupBlock()
    {
    }

    public override void FreeBoostClick()
    {
        base.FreeBoostClick();
        
        if (_queueData == null || _queueData.FreeAccelerateDisabled())
            return;
        
        // Removal and construction are finished by separate server calls. Each uses the city and
        // queue key passed in Data.
        var isDestroy = Data.Get<bool>("isDestroy");
        if (isDestroy)
            CoreBase.Server.Building.DestroyComplete(Data.CityId, Data.QueueKey);
        else
            CoreBase.Server.Building.Complete(Data.CityId, Data.QueueKey);
    }

    protected override void BuildingsUpdated()
    {
        base.BuildingsUpdated();
        _checkFreeSpeedup = true;

        if (Data == null)
            return;

        var isDestroy = Data.Get<bool>("isDestroy");
        // The removal flag also picks which queue is searched. A key that is missing from the
        // chosen queue leaves _queueData and Description unchanged.
        var buildingData = isDestroy ? DataHelper.GetBuildingDestroyData(Data.QueueKey, Data.CityId) : DataHelper.GetBuildingQueueData(Data.QueueKey, Data.CityId);
        if (buildingData == null)
            return;

        _queueData = buildingData;
        var building = DataHelper.GetBuildingData(buildingData.Key, Data.CityId);
        if (building == null)
            return;

        if (isDestroy)
            Description = Language.BuildingInfo.BuildingsRemovalInProgress + " " + (string)Language.Buildings.Name[(int)building.Building.Id];
        else if (building.Level != 0)
            Description = string.Format(Language.SpeedUpProcess_Dialog.BuildingIsImprovedUpToLevel, Language.Buildings.Name[(int) building.Building.Id].Value, (int) (building.Level + 1));
        else
            Description = string.Format(Language.SpeedUpProcess_Dialog.ConstructionOfBuildingInProgress, Language.Buildings.Name[(int) building.Building.Id].Value);
    }
}
