namespace Braredex.Vikings.Server.API.Dictionary
{
    // One event type is named differently by the list, the parse and the drawing; the names that the
    // callers use for one kind (personal, alliance, kingdom) share its value.
    public enum CompetitionsType
    {
        UNDEFINED = 0,
        Undefined = UNDEFINED,
        Unknown = UNDEFINED,
        ALLIANCEKINGDOM = 1,
        Kingdom = ALLIANCEKINGDOM,
        Kingdoms = ALLIANCEKINGDOM,
        Global = ALLIANCEKINGDOM,
        GuildBossFight = ALLIANCEKINGDOM,
        EventTournament = ALLIANCEKINGDOM,
        AllianceCumulative = ALLIANCEKINGDOM,
        PERSONAL = 2,
        Personal = PERSONAL,
        Solo = PERSONAL,
        PersonalBossFight = PERSONAL,
        PersonalArena = PERSONAL,
        PrivatePvpDonate = PERSONAL,
        ALLIANCE = 3,
        Alliance = ALLIANCE,
        Clan = ALLIANCE,
        GuildsRace = ALLIANCE,
        ClansArena = ALLIANCE,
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
