/// <summary>
/// Four material slot positions, numbered 0 to 3.
/// </summary>
public enum MaterialSlot
{
    One,
    Two,
    There,
    Four
}
