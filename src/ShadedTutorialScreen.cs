/// <summary>
/// The game shaded and all its input blocked, between two steps of the tutorial.
/// </summary>
public class ShadedTutorialScreen : ITutorialScreen
{
    public void Show()
    {
        InputBlockerPanel blocker = TutorialScreenManager.ResetBlocker(true);
        blocker.BlockerVisible = true;
        blocker.DialogShadingVisible = true;
    }
}
