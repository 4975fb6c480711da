/*
 * An empty enum; any value must be cast in, and the default is 0.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum DignityState
    {
    }
}
