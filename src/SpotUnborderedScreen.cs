/// <summary>
/// A spot with no border.
/// </summary>
public class SpotUnborderedScreen : SpotTutorialScreen
{
    protected override void ShowBorder(InputBlockerPanel blocker)
    {
    }
}
