/*
 * Map cell types; only Wonder, at 3, is named, so the default 0 has no name.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CellType
    {
        Wonder = 3
    }
}
