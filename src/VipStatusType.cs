/// <summary>
/// VIP status Undefind, InActive or Active, numbered from zero.
/// </summary>
public enum VipStatusType
{
    Undefind,
    InActive,
    Active
}
