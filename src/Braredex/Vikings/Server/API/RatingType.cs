/*
 * Rating category: none, alliance, power, attack, defence or resource.
 */
namespace Braredex.Vikings.Server.API
{
    public enum RatingType
    {
        None = 0,
        Alliance = 1,
        Power = 2,
        Attack = 3,
        Defence = 4,
        Resource = 5
    }
}
