/*
 * Replaces NGUI's UITweener, TweenScale, TweenAlpha and TweenPosition, written from their callers:
 * an enabled tween moves its factor from 0 to 1 over duration seconds, frame by frame, eased by
 * its method and curve, and applies from..to at that factor. Once stops at the end, disables
 * itself and fires onFinished; PingPong runs back and forth until disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private float mDirection = 1f;

    // Where the tween stands, 0 at the start and 1 at the end; setting it applies it at once.
    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); Sample(mFactor); }
    }

    // Back to the start: the factor goes to the given value and is applied at once.
    public void Reset(float factor = 0f)
    {
        mFactor = Mathf.Clamp01(factor);
        mDirection = 1f;
        Sample(mFactor);
    }

    protected void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += step * mDirection;
        bool finished = false;
        switch (style)
        {
            case Style.Loop:
                if (mFactor > 1f)
                    mFactor -= Mathf.Floor(mFactor);
                break;
            case Style.PingPong:
                if (mFactor > 1f)
                {
                    mFactor = 2f - mFactor;
                    mDirection = -1f;
                }
                else if (mFactor < 0f)
                {
                    mFactor = -mFactor;
                    mDirection = 1f;
                }
                mFactor = Mathf.Clamp01(mFactor);
                break;
            default:
                if (mFactor >= 1f)
                {
                    mFactor = 1f;
                    finished = true;
                }
                break;
        }
        Sample(mFactor);
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    private void Sample(float factor)
    {
        float v = factor;
        switch (method)
        {
            case Method.EaseIn:
                v = v * v;
                break;
            case Method.EaseOut:
                v = 1f - (1f - v) * (1f - v);
                break;
            case Method.EaseInOut:
                v = v < 0.5f ? 2f * v * v : 1f - 2f * (1f - v) * (1f - v);
                break;
        }
        if (animationCurve != null)
            v = animationCurve.Evaluate(v);
        OnUpdate(v);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor)
    {
        scale = from * (1f - factor) + to * factor;
    }
}

// Tweens the alpha of the UIRect (widget or panel) on its object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float alpha
    {
        get
        {
            var rect = GetComponent<UIRect>();
            return rect != null ? rect.alpha : 1f;
        }
        set
        {
            var rect = GetComponent<UIRect>();
            if (rect != null)
                rect.alpha = value;
        }
    }

    protected override void OnUpdate(float factor)
    {
        alpha = Mathf.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor)
    {
        position = from * (1f - factor) + to * factor;
    }
}
