/// <summary>
/// Tells which binding directions send view changes to the model (tracking) and which send model
/// changes to the view (updates); TwoWay does both.
/// </summary>
public static class NguiBindingDirectionExtensions
{
    public static bool NeedsViewTracking(this NguiBindingDirection val)
    {
        return val == NguiBindingDirection.TwoWay || val == NguiBindingDirection.ViewToModelOnly;
    }

    public static bool NeedsViewUpdate(this NguiBindingDirection val)
    {
        return val == NguiBindingDirection.TwoWay || val == NguiBindingDirection.ModelToViewOnly;
    }
}
