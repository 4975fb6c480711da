/*
 * Bonus kinds numbered 0 to 28, with one name each and no aliases. They cover training price and
 * time, construction and research speed, competition bonuses, damage to named monsters, march time
 * and capacity. The numbers have no gaps, so any value above 28 that is cast in has no name, and
 * ToString gives its digits.
 */
namespace Braredex.Vikings.Server.API
{
    public enum BonusType
    {
        TrainingUnitsGoldPriceDiscont = 0,
        TrainingUnitsTimeDiscount = 1,
        General_Light_Base_BuildLighting = 2,
        CostPowerCompetitionBonus = 3,
        HospitalLive_Or_Die = 4,
        GoldProduction = 5,
        ConquestDuration = 6,
        AttackDuration = 7,
        BuildingSpeedupPotions = 8,
        ResearchUpgradeTime = 9,
        ResetTimeForSendingResources = 10,
        DamageToOrkKoySurtur = 11,
        DamageToOrkBalgur = 12,
        DamageToOrkMagdur = 13,
        DamageToOrkMamontor = 14,
        DamageToNatlanRazmozg = 15,
        DamageToNatlanDarmosh = 16,
        ConstructionSpeedCompetitionBonus = 17,
        ResearchSpeedCompetitionBonus = 18,
        CompetitionTroopTrainingBonus = 19,
        CompetitionMarchBonus = 20,
        CompetitionTransportationBonus = 21,
        CompetitionMiningResBonus = 22,
        CompetitionResurgenceBonus = 23,
        CompetitionTroopGoldTrainingBonus = 24,
        MarchTimeLocationMining = 25,
        MONSTERS_POWER_BONUS = 26,
        MarchTime = 27,
        Capacity = 28
    }
}
