/// <summary>
/// Состояние покупки
/// </summary>
public enum PurchaseState
{
    Undefined,
    Success,
    Fail,
    Cancel
}
