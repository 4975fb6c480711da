/*
 * Ways of obtaining something, with many aliases: the Resource names share 0, the Donate names,
 * Gold and Gems among them, share 1, then Tutorial is 2 and UnitResurrect 3.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ObtainType
    {
        Resource = 0,
        City = Resource,
        VirtualObtain = Resource,
        OtRecover = Resource,
        Resources = Resource,
        Donate = 1,
        Gold = Donate,
        Council = Donate,
        CC = Donate,
        RealObtain = Donate,
        OtDonateRecover = Donate,
        Gems = Donate,
        Tutorial = 2,
        UnitResurrect = 3
    }
}
