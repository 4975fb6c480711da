/*
 * Warning kinds; the only member, NobodyYourAlliances, has the value 0.
 */
namespace Braredex.Vikings.Server.API
{
    public enum WarningType
    {
        NobodyYourAlliances = 0
    }
}
