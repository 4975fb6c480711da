namespace Braredex.Vikings.Server.API
{
    public enum MarchValueType
    {
        Hero = 0,
        Troop = 1,
        TroopExactValue = 2,
        TroopClassValue = 3,
        Count = 4
    }
}
