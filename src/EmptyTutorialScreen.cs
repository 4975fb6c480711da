/// <summary>
/// No tutorial: the input blocker is hidden and lets all input through.
/// </summary>
public class EmptyTutorialScreen : ITutorialScreen
{
    public void Show()
    {
        TutorialScreenManager.ResetBlocker(false);
    }
}
