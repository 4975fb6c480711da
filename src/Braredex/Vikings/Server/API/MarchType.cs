namespace Braredex.Vikings.Server.API
{
    public enum MarchType
    {
        Attack = 0,
        Battle = Attack,
        Craze = Attack,
        Spy = 1,
        Espionage = Spy,
        Spying = Spy,
        Reinforcement = 2,
        Reinforce = Reinforcement,
        WarOfVikingsCapture = 3,
        WarOfVikingsJoin = 4,
        AssaultJoin = WarOfVikingsJoin, // the party slot opens the join as WarOfVikingsJoin; WorldSendAssaultPanel joins on AssaultJoin
        MarchTypeClanShield = 5,
        SaveResources = 6,
        Combat = 7,
        Assault = 8,
        MINING = 9,
        COMPETITION_MONSTER = 10,
        WorldEvent = 11,
        GetReturn = 12,
        HeroMonsterMarch = 13,
        CityAssault = 14,
        LocationAssault = 15,
        Support = 16,
        Sally = 17,
        Raid = Attack, // MarchInfoBase words the capture (Attack) march as Raid: its attack description and red bar
        Relocation = 19,
        InvaderAttack = 20,
        Hero = 22,
        EliminateCamp = 23,
        Abandonment = 25,
        Arrest = 26,
        Gather = 27,
        Invade = 28,
        SendResource = 29,
        strongholdScout = 30,
        WORLD_MONSTER = 31,
        Occupation = 33,
        Scout = 34,
        Onslaught = 35,
        OnslaughtTower = 36,
        ArtifactMine = 37,
        Hunting = 38
    }
}
