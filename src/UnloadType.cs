/// <summary>
/// Unload modes are normal, normal skipping the unload, or immediate.
/// </summary>
public enum UnloadType
{
    Normal,
    NormalSkipUnload,
    Immediately
}
