/// <summary>
/// GUI object kinds where AllianceFlag2 equals Flag and AllianceFlag equals FlagSimple.
/// </summary>
public enum GUIObjectType{
    None = 0,
    Flag = 1,
    FlagSimple =2,
    AllianceFlag2 = Flag,
    AllianceFlag = FlagSimple
}
