/// <summary>
/// Direction in which a binding copies values, both ways or one way only.
/// </summary>
public enum NguiBindingDirection
{
    TwoWay,
    ModelToViewOnly,
    ViewToModelOnly
}
