namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum ReceiverTypesSend
    {
        LOGIN = 0
    }
}
