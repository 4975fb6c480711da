using UnityEngine;

/// <summary>
/// An advisor's hint: only the arrow, turned as the advisor says, points at an object, and the game
/// takes all input as usual.
/// </summary>
public class AdvisorUnborderedScreen : ITutorialScreen
{
    private Vector4 _position;
    private Vector3 _arrowRotation;

    public void UpdatePosition(Vector4 position)
    {
        _position = position;
    }

    public void ForceArrowRotation(Vector3 rotation)
    {
        _arrowRotation = rotation;
    }

    public void Show()
    {
        InputBlockerPanel blocker = TutorialScreenManager.ResetBlocker(true);
        blocker.ArrowVisible = true;
        blocker.SetPosition(_position);
        if (blocker.Arrow != null && blocker.ArrowSpriteGameObject != null)
        {
            blocker.UpdateArrowPosition(_arrowRotation);
        }
    }
}
