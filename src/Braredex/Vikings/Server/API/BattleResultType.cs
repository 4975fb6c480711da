/*
 * A battle's outcome: all the victory names are 0, Lost and FAIL are 1, and Veto is 2.
 */
namespace Braredex.Vikings.Server.API
{
    public enum BattleResultType
    {
        Victory = 0,
        SUCCESS = Victory,
        Won = Victory,
        AttackerWon = Victory,
        AttackerWin = Victory,
        Win = Victory,
        Attacker = Victory,
        Lost = 1,
        FAIL = Lost,
        Veto = 2
    }
}
