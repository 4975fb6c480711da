/*
 * Competition leagues 1 to 6, plus Unknown or None at 0 and Ordinary at 8; 7 has no name.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CompetitionLeagueType
    {
        Unknown = 0,
        League1 = 1,
        League2 = 2,
        League3 = 3,
        League4 = 4,
        League5 = 5,
        League6 = 6,
        None = Unknown,
        Ordinary = 8
    }
}
