/// <summary>
/// Reports overall, object and component visibility, and can invalidate its parent.
/// </summary>
public interface IVisibilityBinding
{
    bool Visible { get; }

    bool ObjectVisible { get; }

    bool ComponentVisible { get; }
  
    void InvalidateParent();
}
