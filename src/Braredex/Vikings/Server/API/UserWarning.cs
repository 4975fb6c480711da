namespace Braredex.Vikings.Server.API
{
    public enum UserWarning
    {
        ProtectionsSelfCity = 1000
    }
}
