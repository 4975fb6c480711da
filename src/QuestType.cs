
/// <summary>
/// Quest kinds numbered from Undefined at 0, covering training, building, hero, alliance, battle,
/// research, resource, craft and location goals as well as ClientQuest.
/// </summary>
public enum QuestType
{
    Undefined,
    Train,
    BuildingBuild,
    BuildingUpgrade,
    BuildingMultiUpgrade,
    TaskComplete,
    HeroLevel,
    AllianceJoin,
    CityRename,
    HeroRename,
    RouletteUse,
    BattleWinCity,
    BattleSpyCity,
    BattleUnitsKill,
    ResearchLevel,
    ResourceProduction,
    CraftArmor,
    CraftMaterial,
    AttackLocation,
    CompleteQuest,
    CollectResources,
    CollectResourcesFromUser,
    AttackAnyLocation,
    ClientQuest
}
