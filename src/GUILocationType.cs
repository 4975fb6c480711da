/// <summary>
/// GUI locations, with Undefined at 0, City to Kingdoms at 1 to 3 and LoadScreen at 100.
/// </summary>
public enum GUILocationType
{
    Undefined,
    LoadScreen = 100,
    City = 1,
    World = 2,
    Kingdoms = 3
}
