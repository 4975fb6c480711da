/// <summary>
/// Holds the three bulk item modes and the string keys under which values such as the mode and item
/// id are passed in a control's Data.
/// </summary>
public class MassiveActionConst
{
    public enum Mode
    {
        Buy,
        Use,
        BuyAndUse
    }

    public const string DataMode = "mode";
    public const string DataItemId = "itemId";
    public const string DataAction = "action";
    public const string DataShowMassiveAction = "show_massive_action";
    public const string DataMassiveApplyAction = "massive_apply_action";
    public const string DataTarget = "target";
}
