/*
 * The map views' hold on the main camera: the point of the map it looks at (position), how far it
 * stands from it along its view, its tilt, and its projection (orthographic size or field of view).
 */
using UnityEngine;

public class CameraHelper
{
    private static CameraHelper _instance;

    private Vector3 _position;
    private float _distance;
    private float _angle;

    public static CameraHelper Instance
    {
        get { return _instance ?? (_instance = new CameraHelper()); }
    }

    public Camera Camera
    {
        get { return Camera.main; }
    }

    public Vector3 position
    {
        get { return _position; }
    }

    public float CameraDistance
    {
        get { return _distance; }
        set
        {
            _distance = value;
            Apply();
        }
    }

    public float OrthographicSize
    {
        get { return Camera ? Camera.orthographicSize : 0f; }
        set
        {
            if (Camera)
                Camera.orthographicSize = value;
        }
    }

    public void SetPosition(Vector3 target)
    {
        _position = target;
        Apply();
    }

    /// <summary>Tilts the camera by angle degrees around the map's horizontal axis.</summary>
    public void SetAngle(float angle)
    {
        _angle = angle;
        Apply();
    }

    public void SetFieldOfView(float fieldOfView)
    {
        if (Camera)
            Camera.fieldOfView = fieldOfView;
    }

    public void SetOrthographic(bool orthographic)
    {
        if (Camera)
            Camera.orthographic = orthographic;
    }

    private void Apply()
    {
        var camera = Camera;
        if (!camera)
            return;
        var rotation = Quaternion.Euler(_angle, 0f, 0f);
        camera.transform.rotation = rotation;
        camera.transform.position = _position - rotation * Vector3.forward * _distance;
    }
}
