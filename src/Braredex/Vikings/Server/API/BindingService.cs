/*
 * Services an account can bind to; Facebook and PlayGame are aliases of FaceBook and PlayGames.
 */
namespace Braredex.Vikings.Server.API
{
    public enum BindingService
    {
        FaceBook = 0,
        Facebook = FaceBook,
        GameCenter = 1,
        PlayGames = 2,
        PlayGame = PlayGames
    }
}
