/*
 * Error codes for the user; the one named code is 102, NotPermittedAccessGame.
 */
namespace Braredex.Vikings.Server.API
{
    public enum UserError
    {
        NotPermittedAccessGame = 102
    }
}
