namespace Braredex.Vikings.Server.API
{
    public enum UserWarning
    {
        ProtectionsSelfCity = 1000,
        Warning1007 = 1007,
        AllianceNotExists = 1037,
        UnitDead = 1073,
        Warning1074 = 1074,
        Warning1075 = 1075,
        Warning1102 = 1102,
        Warning1103 = 1103
    }
}
