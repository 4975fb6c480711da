using System;
using UnityEngine;

/// <summary>
/// A spot with a rectangular border and the arrow always pointing up at it. With a fake action, a
/// tap in the spot runs that action instead of reaching the target.
/// </summary>
public class SpotRectBorderForceArrowDirectionScreen : SpotTutorialScreen
{
    private Action _fakeAction;

    public void UpdateFakeAction(Action fakeAction)
    {
        _fakeAction = fakeAction;
    }

    protected override void UpdateArrow(InputBlockerPanel blocker)
    {
        blocker.UpdateArrowPosition(Vector3.zero);
    }

    protected override void ShowBorder(InputBlockerPanel blocker)
    {
        blocker.RectEffectVisible = true;
        blocker.FakeAction = _fakeAction;
    }
}
