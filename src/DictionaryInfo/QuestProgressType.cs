/*
 * Quest progress kinds Get, Open and Start, after Undefined at 0.
 */
namespace DictionaryInfo
{
    public enum QuestProgressType
    {
        Undefined,
        Get,
        Open,
        Start
    }
}
