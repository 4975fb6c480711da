/*
 * Unit ids; only None, also named Unknow and Unknown, is named, at 0.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum UnitId
    {
        None = 0,
        Unknow = None,
        Unknown = None
    }
}
