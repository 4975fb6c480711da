namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CompetitionsType
    {
        UNDEFINED = 0,
        Undefined = UNDEFINED,
        ALLIANCEKINGDOM = 1,
        PERSONAL = 2,
        Personal = PERSONAL,
        ALLIANCE = 3,
        Alliance = ALLIANCE,
        PersonalBossFight = 4,
        GuildsRace = 5,
        GuildBossFight = 6,
        Kingdom = 7,
        Solo = 8,
        Kingdoms = 9,
        Unknown = 10,
        PersonalArena = 11,
        ClansArena = 12,
        EventTournament = 13,
        Clan = 14,
        Global = 15,
        PrivatePvpDonate = 16,
        AllianceCumulative = 17,
        PvpIron = 18,
        PvpDonate = 19,
        DungeonSpecial = 20,
        AchievementChallenge = 21,
        Event = 22,
        Events = 23,
        Treasures = 24,
        BusinessTripEvent = 25,
        TimeAlmanac = 26,
        Dragon = 27
    }
}
