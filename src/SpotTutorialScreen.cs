using UnityEngine;

/// <summary>
/// A spot of light on one object of the shaded game, with the arrow pointing at it: only a tap in
/// the spot gets through, and it goes to the target object. The position is the spot's centre and
/// size in viewport units (see TutorialHelper.GetViewportPosFromWidget).
/// </summary>
public abstract class SpotTutorialScreen : ITutorialScreen
{
    private Vector4 _position;
    private GameObject _targetObject;

    public void UpdatePosition(Vector4 position)
    {
        _position = position;
    }

    public void UpdateTargetGameObject(GameObject targetObject)
    {
        _targetObject = targetObject;
    }

    public void Show()
    {
        InputBlockerPanel blocker = TutorialScreenManager.ResetBlocker(true);
        blocker.BlockerVisible = true;
        blocker.SpotVisible = true;
        blocker.ArrowVisible = true;
        blocker.TargetObject = _targetObject;
        blocker.SetPosition(_position);
        if (blocker.Spot != null)
        {
            blocker.UpdateSpotPosition();
        }
        if (blocker.Arrow != null && blocker.ArrowSpriteGameObject != null)
        {
            UpdateArrow(blocker);
        }
        if (blocker.AnimationEffect != null)
        {
            blocker.UpdateAnimationEffectPosition();
        }
        ShowBorder(blocker);
    }

    protected virtual void UpdateArrow(InputBlockerPanel blocker)
    {
        blocker.UpdateArrowPosition();
    }

    /// <summary>
    /// Shows the spot's border and sets what a tap in the spot does besides reaching the target.
    /// </summary>
    protected abstract void ShowBorder(InputBlockerPanel blocker);
}
