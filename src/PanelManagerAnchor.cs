/*
 * Pins its object to a side or corner of the scaled screen area of PanelManager, rerunning only
 * when the scale, screen height or chosen anchors change.
 */
using UnityEngine;

/// <summary>
/// Компонент привязки обьекта к углу/стороне PanelManager
/// </summary>
[ExecuteInEditMode]
public class PanelManagerAnchor : MonoBehaviour {
    /// <summary>
    /// Values from the last placement, used to skip work when nothing has changed.
    /// </summary>
    private float _scale;
    private int _lastHeight;

    private HorizontalAnchor _lastHorizontal;
    private VerticalAnchor _lastVertical;

    /// <summary>
    /// Горизонтальное выравнивание
    /// </summary>
    public HorizontalAnchor Horizontal;

    /// <summary>
    /// Вертикальное выравнивание
    /// </summary>
    public VerticalAnchor Vertical;

    private void Update() {
        if(!PanelManager.Instance) {
            return;
        }

        // Exits early when the scale, both anchors and the screen height all match the last
        // placement.
        if(Mathf.Approximately(_scale, PanelManager.Instance.Scale)
            && _lastHorizontal == Horizontal
            && _lastVertical == Vertical
            && _lastHeight == Screen.height) {
            return;
        }

        if(transform == null) {
            return;
        }

        _lastHeight = Screen.height;
        _scale = PanelManager.Instance.Scale;
        _lastHorizontal = Horizontal;
        _lastVertical = Vertical;

        var pos = transform.localPosition;
        switch(Horizontal) {
            case HorizontalAnchor.Left:
                // Integer division gives 384, so Left and Right sit 384 units from the centre.
                pos.x = -1920 / 5;
                break;
            case HorizontalAnchor.Center:
                pos.x = 0;
                break;
            case HorizontalAnchor.Right:
                pos.x = 1920 / 5;
                break;
        }

        // Screen height in panel units; with a height of 1080 and scale 1.5 this is 720, so Top
        // gives y 360 and Bottom -360.
        float height = Screen.height / _scale;
        switch(Vertical) {
            case VerticalAnchor.Top:
                pos.y = height / 2;
                break;

            case VerticalAnchor.GameTop:
                pos.y = height / 2 - PanelManager.Instance.UpPanelHeight;
                break;

            case VerticalAnchor.Center:
                pos.y = 0;
                break;

            case VerticalAnchor.GameBottom:
                pos.y = -height / 2 + PanelManager.Instance.BottomPanelHeight;
                break;

            case VerticalAnchor.Bottom:
                pos.y = -height / 2;
                break;
        }
        // pixel perfect adjustments
        pos.x = Mathf.Round(pos.x);
        // Rounding to whole units keeps the anchored object on exact pixel positions.
        pos.y = Mathf.Round(pos.y);
        transform.localPosition = pos;
    }
}
