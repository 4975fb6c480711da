/*
 * Unit accessory kinds, with Undefined at 0 and User at 1.
 */
namespace DictionaryInfo
{
    public enum UnitAccessory
    {
        Undefined,
        User
    }
}
