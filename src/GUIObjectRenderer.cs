/*
 * Shows one category of GUI objects at a time through static calls that act on the single instance
 * Awake registers. ShowObject stores the type, activates matching entries and deactivates the
 * rest, skipping unset or destroyed objects. The child camera is turned on only if some live entry
 * matched. Hide clears the display, or, given a type, clears only while that type is active.
 */
using UnityEngine;

public class GUIObjectRenderer : MonoBehaviour
{
    [System.Serializable]
    public struct GUIObject
    {
        public GUIObjectType Type;
        public GameObject Object;
    }

    private static GUIObjectRenderer _instance;
    private static Camera _camera;
    private static GUIObjectType _activeType;
    
    [SerializeField]
    private GUIObject[] _objects;

    public static GUIObjectType ActiveType
    {
        get { return _activeType; }
    }

    public static void ShowObject(GUIObjectType type)
    {
        if (!_instance || _instance._objects == null) return;

        _activeType = type;

        var isEnabled = false;
        for (var i = 0; i < _instance._objects.Length; ++i)
        {
            var entry = _instance._objects[i];
            if (!entry.Object) continue;

            isEnabled |= entry.Type == _activeType;
            entry.Object.SetActive(entry.Type == _activeType);
        }

        if (!_camera) return;

        _camera.gameObject.SetActive(isEnabled);
    }

    public static void Hide(GUIObjectType type = GUIObjectType.None)
    {
        if (type != GUIObjectType.None && type != _activeType) return;

        // This ends in ShowObject(None), so any entry whose type is None is activated rather than
        // hidden and keeps the camera on.
        ShowObject(GUIObjectType.None);
    }

    private void Awake()
    {
        _instance = this;

        _camera = GetComponentInChildren<Camera>();

        Hide();
    }
}
