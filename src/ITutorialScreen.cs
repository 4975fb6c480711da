/// <summary>
/// Tutorial screen contract with a single Show call.
/// </summary>
public interface ITutorialScreen
{
    void Show();
}
