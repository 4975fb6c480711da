using System;

/// <summary>
/// A spot with a rectangular border; a tap in it reaches the target and then runs the additional
/// action, if any.
/// </summary>
public class SpotRectBorderScreen : SpotTutorialScreen
{
    private Action _additionalAction;

    public void UpdateAdditionalAction(Action additionalAction)
    {
        _additionalAction = additionalAction;
    }

    protected override void ShowBorder(InputBlockerPanel blocker)
    {
        blocker.RectEffectVisible = true;
        blocker.AdditionalAction = _additionalAction;
    }
}
