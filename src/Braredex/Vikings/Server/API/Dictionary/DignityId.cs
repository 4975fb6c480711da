/*
 * Dignity ids; only None is named, at 0, with the aliases NotDefined and NONE.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum DignityId
    {
        None = 0,
        NotDefined = None,
        NONE = None
    }
}
