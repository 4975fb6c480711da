using UnityEngine;

/// <summary>
/// Turns the touches on the map into the map views' events: one finger that lifts without moving is
/// a click (screen position); one finger that moves is a drag, reported as scrolls (world delta and
/// pixel delta) between DragStartEvent and DragEndEvent; two fingers are a pinch, reported as zoom
/// multipliers (below 1 when the fingers part, so the camera's size shrinks).
/// </summary>
public class InputController_v2 : MonoBehaviour
{
    /// <summary>How far (pixels) a finger may move before a tap becomes a drag.</summary>
    public float DragThreshold = 10f;

    public event Parameter2Handler<Vector3, Vector3> ScrollEvent;
    public event ParameterHandler<float> ZoomEvent;
    public event ParameterHandler<Vector3> ClickEvent;
    public event EmptyHandler DragStartEvent;
    public event EmptyHandler DragEndEvent;

    private int _lastTouchCount;
    private Vector3 _startPosition;
    private Vector3 _lastPosition;
    private float _lastPinch;
    private bool _dragging;
    private bool _pinched;

    private void Update()
    {
        int count = Input.touchCount;
        if (count == 1)
            OneTouch(Input.GetTouch(0).position);
        else if (count >= 2)
            Pinch(Input.GetTouch(0).position, Input.GetTouch(1).position);
        else if (_lastTouchCount > 0)
            Release();
        _lastTouchCount = count;
    }

    private void OneTouch(Vector3 position)
    {
        if (_lastTouchCount == 0)
        {
            _startPosition = _lastPosition = position;
            _dragging = _pinched = false;
            return;
        }
        if (_lastTouchCount > 1)
        {
            _lastPosition = position;
            return;
        }

        if (!_dragging && (position - _startPosition).magnitude > DragThreshold)
        {
            _dragging = true;
            if (DragStartEvent != null) DragStartEvent();
        }
        if (_dragging && ScrollEvent != null)
        {
            Camera camera = Camera.main;
            Vector3 delta = camera != null
                ? camera.ScreenToWorldPoint(position) - camera.ScreenToWorldPoint(_lastPosition)
                : position - _lastPosition;
            ScrollEvent(delta, position - _lastPosition);
        }
        _lastPosition = position;
    }

    private void Pinch(Vector3 first, Vector3 second)
    {
        float distance = (first - second).magnitude;
        if (_lastTouchCount < 2)
        {
            _pinched = true;
            _lastPinch = distance;
            return;
        }
        if (distance > 0f && _lastPinch > 0f && ZoomEvent != null)
            ZoomEvent(_lastPinch / distance);
        _lastPinch = distance;
    }

    private void Release()
    {
        if (_dragging)
        {
            _dragging = false;
            if (DragEndEvent != null) DragEndEvent();
        }
        else if (!_pinched && ClickEvent != null)
        {
            ClickEvent(_lastPosition);
        }
    }
}
