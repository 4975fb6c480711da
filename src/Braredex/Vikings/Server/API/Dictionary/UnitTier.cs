/*
 * Unit tiers: None or Unknow is 0, and Tier0 is 1.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum UnitTier
    {
        None = 0,
        Unknow = None,
        Tier0 = 1
    }
}
