/// <summary>
/// Back handling that reports its outcome as a bool.
/// </summary>
public interface IRequireBack
{
    bool Back();
}
