namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum CityType
    {
        Capital = 0,
        Main = 1,
        City = 2
    }
}
