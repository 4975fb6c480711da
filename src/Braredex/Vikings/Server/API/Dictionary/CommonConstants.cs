/*
 * Names for the game's common constants, numbered 0 to 19 without gaps or aliases, so each number
 * maps to exactly one name. They cover competition buff points, assaults, hero spell power,
 * inventory slots, Facebook rewards, transfers, march speed and world monsters.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CommonConstants
    {
        DESIRED_COUNT_POINTS_GET_HIGH_BUFF = 0,
        DESIRED_COUNT_POINTS_GET_SUPER_BUFF = 1,
        AssaultPartiesMax = 2,
        AsaultStartInstantlyMinPercent = 3,
        WorkingSchemeUserCircleLevel = 4,
        CLAN_COST = 5,
        HeroSPPerMinute = 6,
        FB_CONNECT_MONEY_REWARD = 7,
        MaxHeroSpellPower = 8,
        HeroMaxSpellPowerDivisionForBuyClient = 9,
        NumberOfInventorySlots = 10,
        BasisSpellPower = 11,
        FacebookLoginGold = 12,
        MaxTransferCount = 13,
        FriendBonusCrystalAmount = 14,
        SupportMarchSpeed = 15,
        KingDomCompetitonProtectaionCityLevel = 16,
        CastleLevelForTransitionToEmptyCellByAlly = 17,
        WORLD_MONSTER_ATTACK_TIME_OF_MOVEMENT = 18,
        WORLD_MONSTER_ATTACK_ATTACK_DELAY_TIME = 19
    }
}
