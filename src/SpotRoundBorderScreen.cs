/// <summary>
/// A spot with a round border, for round buttons.
/// </summary>
public class SpotRoundBorderScreen : SpotTutorialScreen
{
    protected override void ShowBorder(InputBlockerPanel blocker)
    {
        blocker.RoundEffectVisible = true;
    }
}
