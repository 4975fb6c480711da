/* The buildings page of the older town statistics: each bonus that the city's buildings give at
 * their level, written as each version formats it. */
public abstract class DetailBonusBuildingsStatistics : DetailStatistics
{
    protected abstract string GetPercentString(DictionaryInfo.BuildingType buildingType, DictionaryInfo.BuildingBonusType bonusType);

    protected override void FillStatistics()
    {
        base.FillStatistics();
        CreateSeparatorTile(StatisticGroupType.Common, Language.Stronghold_Dialog.Buildings);
        foreach (var item in CoreBase.Game.User.CurrentCity.Buildings)
        {
            var building = item.Value.Building;
            var level = item.Value.CurrentLevelBuilding;
            if (building == null || level == null || level.Bonuses == null)
                continue;

            foreach (var bonus in level.Bonuses)
            {
                CreateItemTile(StatisticGroupType.Common, (string)Language.Buildings.Name[building.Id],
                    string.Format(GetPercentString(building.Type, bonus.Key), Helper.FormatNumberWithSeparator(bonus.Value)), false);
            }
        }

        CheckVisibility();
    }
}
