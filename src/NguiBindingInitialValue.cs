/// <summary>
/// Whether a binding starts from the model value or the view value.
/// </summary>
public enum NguiBindingInitialValue
{
    TakeFromModel,
    TakeFromView
}
