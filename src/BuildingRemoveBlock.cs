/*
 * Shows whether a building can be demolished and starts the demolition. UpdateData runs on every
 * building and unit update and sets visibility, description and button state through the Property
 * objects. RemoveBuilding reads the same "buildingData" and chooses between the barracks training
 * dialog and the delete dialog.
 */
using Data;
using DictionaryInfo;
using EZData;

public class BuildingRemoveBlock : BaseBlock
{
    /// <summary>
    /// Backing values exposed through the Property accessors below, with plain get/set wrappers
    /// over each.
    /// </summary>
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<string> _privateButtonTextProperty = new Property<string>();
    private readonly Property<bool> _privateButtonEnabledProperty = new Property<bool>();

    public BuildingRemoveBlock()
        : base("BuildingsPanel/RemoveBlock")
    {
    }

    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    public Property<string> ButtonTextProperty
    {
        get { return _privateButtonTextProperty; }
    }

    public string ButtonText
    {
        get { return ButtonTextProperty.GetValue(); }
        set { ButtonTextProperty.SetValue(value); }
    }

    public Property<bool> ButtonEnabledProperty
    {
        get { return _privateButtonEnabledProperty; }
    }

    public bool ButtonEnabled
    {
        get { return ButtonEnabledProperty.GetValue(); }
        set { ButtonEnabledProperty.SetValue(value); }
    }

    public void RemoveBuilding()
    {
        // Ignored while a server command is pending or a panel is opening.
        if (Server.BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening)
            return;

        if (!ButtonEnabled)
            return;

        var building = Data.Get<BuildingData>("buildingData");
        // For a hospital, demolition stops here when CheckRecoveryUnits returns false.
        if (building.Building.Type == BuildingType.Hospital && !CoreBase.Game.UnitsManager.CheckRecoveryUnits())
            return;

        if (building.Building.Type == BuildingType.Barracks)
        {
            // When units are training in this city, the first matching queue entry opens the
            // training dialog instead of the delete dialog.
            foreach (var queue in Data.City.UnitsQueue)
            {
                if (queue.Value.CityId != Data.CityId)
                    continue;

                PanelManager.OpenBarrackIsTrainingDialog(
                    Data.CityId,
                    queue.Key,
                    queue.Value.Id,
                    queue.Value.Count,
                    true);
                return;
            }
        }
        PanelManager.OpenDeleteBuildingDialog(Data.Get<BuildingData>("buildingData"));
    }

    protected override void UnitsUpdated()
    {
        base.UnitsUpdated();
        UpdateData();
    }

    protected override void BuildingsUpdated()
    {
        base.BuildingsUpdated();
        UpdateData();
    }

    private void UpdateData()
    {
        if (Data == null)
            return;

        var building = Data.Get<BuildingData>("buildingData");
        if (building == null || !building.Building.Removable)
        {
            Visible = false;
            return;
        }

        // Hidden while the building is queued or being demolished.
        var queueData = DataHelper.GetQueueBuilding(building.Key, Data.CityId);
        var destroyData = DataHelper.GetDestroyBuilding(building.Key, Data.CityId);
        if (queueData != null || destroyData != null)
        {
            Visible = false;
            return;
        }

        Visible = true;

        ButtonText = Language.Common.RemoveBuilding;
        // While units train, the button stays enabled so RemoveBuilding can show the training
        // dialog. The last barracks, or the last hospital while recovery runs, disables it.
        if (IsUnitTrain())
        {
            Description = Language.Barracks_Dialog.YouCantDemolishBarracksIfItIsLastOneInCityOrIfWarriorTrainingProcessIsRunning;
            ButtonEnabled = true;
        }
        else
        {
            if (IsLastBuildingByType())
            {
                Description = Language.Barracks_Dialog.YouCantDemolishBarracksIfItIsLastOneInCityOrIfWarriorTrainingProcessIsRunning;
                ButtonEnabled = false;
                return;
            }

            if (IsUnitsRecover() && IsLastBuildingByType(BuildingType.Hospital))
            {
                Description = Language.Message.ImpossibleToDemolishInfirmaryDuringRecoveringWarriorsSpeedUpRecoveringProcess;
                ButtonEnabled = false;
                return;
            }

            Description = Language.BuildingInfo.YouCanRemoveBuilding;
            ButtonEnabled = true;
        }
    }

    private bool IsUnitsRecover()
    {
        var building = Data.Get<BuildingData>("buildingData");
        return building.Building.Type == BuildingType.Hospital && DataHelper.GetRecoveryQueueData(Data.CityId) != null;
    }

    private bool IsUnitTrain()
    {
        var building = Data.Get<BuildingData>("buildingData");
        var city = DataHelper.GetCity(Data.CityId);
        return building.Building.Type == BuildingType.Barracks && city.UnitsQueue.Count > 0;
    }

    /// <summary>
    /// Returns true when the city has no other building of the type at a level above 0 that is not
    /// being demolished. Example: with one other barracks at level 3 the result is false; if that
    /// one is at level 0 or being demolished, the result is true. It also returns false when this
    /// building is not of the type.
    /// </summary>
    private bool IsLastBuildingByType(BuildingType type = BuildingType.Barracks)
    {
        var building = Data.Get<BuildingData>("buildingData");
        if (building.Building.Type != type)
            return false;

        var isExitBuilding = false;
        var buildings = DataHelper.GetBuildingsByType(type, Data.CityId);
        foreach (var buildingData in buildings)
        {
            if (buildingData.Key == building.Key)
                continue;

            if (buildingData.Level == 0)
                continue;

            var removeData = DataHelper.GetDestroyBuilding(buildingData.Key, Data.CityId);
            if (removeData != null)
                continue;

            isExitBuilding = true;
            break;
        }
        return !isExitBuilding;
    }
}
