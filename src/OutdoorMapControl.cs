/*
 * A widget of the map screens (the upper panel, the march and help buttons) that slides between
 * its shown and hidden places in a short tween. Its object is bound from the scene to GameObject;
 * CleanTween stops a slide under way.
 */
using EZData;
using UnityEngine;

public class OutdoorMapControl : WidgetControl
{
    private const float SlideSeconds = 0.3f;

    private TweenPosition _tween;

    protected override GameObject GetGameObject()
    {
        return GameObject;
    }

    protected override void MoveTo(Vector3 position)
    {
        var obj = GetGameObject();
        if (!obj)
            return;
        CleanTween();
        _tween = obj.AddComponent<TweenPosition>();
        _tween.from = obj.transform.localPosition;
        _tween.to = position;
        _tween.duration = SlideSeconds;
        _tween.onFinished.Add(new EventDelegate(CleanTween));
    }

    protected void CleanTween()
    {
        if (_tween)
            Object.Destroy(_tween);
        _tween = null;
    }

    #region Bindable fields

    private readonly Property<GameObject> _privateGameObjectProperty = new Property<GameObject>();

    public Property<GameObject> GameObjectProperty
    {
        get { return _privateGameObjectProperty; }
    }

    public GameObject GameObject
    {
        get { return GameObjectProperty.GetValue(); }
        set { GameObjectProperty.SetValue(value); }
    }

    #endregion
}
