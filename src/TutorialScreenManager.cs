/// <summary>
/// The screens of the tutorial, drawn by the input blocker panel over the game: one is shown at a
/// time, and a step fills its screen (text, spot, target, actions) before showing it.
/// </summary>
public static class TutorialScreenManager
{
    public static readonly EmptyTutorialScreen EmptyTutorialScreen = new EmptyTutorialScreen();
    public static readonly ShadedTutorialScreen ShadedTutorialScreen = new ShadedTutorialScreen();
    public static readonly DialogTutorialScreen DialogTutorialScreen = new DialogTutorialScreen();
    public static readonly SpotRectBorderScreen SpotRectBorderScreen = new SpotRectBorderScreen();
    public static readonly SpotRectBorderForceArrowDirectionScreen SpotRectBorderForceArrowDirectionScreen = new SpotRectBorderForceArrowDirectionScreen();
    public static readonly SpotRoundBorderScreen SpotRoundBorderScreen = new SpotRoundBorderScreen();
    public static readonly SpotUnborderedScreen SpotUnborderedScreen = new SpotUnborderedScreen();
    public static readonly AdvisorUnborderedScreen AdvisorUnborderedScreen = new AdvisorUnborderedScreen();

    public static void Show(ITutorialScreen screen)
    {
        screen.Show();
    }

    /// <summary>
    /// The input blocker with nothing on it, shown and blocking the game's input (active) or not.
    /// </summary>
    internal static InputBlockerPanel ResetBlocker(bool active)
    {
        InputBlockerPanel blocker = Ngui.gui.InputBlockerPanel;
        blocker.IsActive = active;
        blocker.HideElements();
        blocker.ClearActions();
        blocker.FakeAction = null;
        blocker.AdditionalAction = null;
        blocker.TargetObject = null;
        return blocker;
    }
}
