/*
 * City kinds numbered 0 to 3; TypeCastle is another name for Main.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CityType
    {
        Capital = 0,
        Main = 1,
        TypeCastle = Main,
        City = 2,
        Medium = 3
    }
}
