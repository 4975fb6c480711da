using System;
using UnityEngine;
using System.Collections;

public class UIAdvancedSpriteAnimation : MonoBehaviour
{
    /// <summary>
    /// UI sprite reference.
    /// </summary>
    public UISprite sprite;

    /// <summary>
    /// Prefix of all frames, include underscore to avoid ambiguity with sprite name, e.g.  icons_
    /// </summary>
    public string frameNameFormat = "Prefix_{0}";

    /// <summary>
    /// Number of frames that this animation has.
    /// </summary>
    public int numFrames = 30;

    /// <summary>
    /// First frame index. Usually 1, but can be 0 in some cases
    /// </summary>
    public int firstFrame = 1;

    /// <summary>
    /// Default frame that sprite should be, when animation is stoped or playing is not sprite.
    /// </summary>
    public int defaultFrame;

    /// <summary>
    /// Speed that has this animation, count in frame per second.
    /// </summary>
    public int fps;

    /// <summary>
    /// How many seconds wait before playing animation
    /// </summary>
    public float delayBeforePlay;

    /// <summary>
    /// How many seconds wait between play animation and changing frame to default
    /// </summary>
    public float delayAfterPlay;

    /// <summary>
    /// Play loop animation.
    /// </summary>
    public bool loop;

    /// <summary>
    /// Play animation after enable. 
    /// </summary>
    public bool playAtEnable;

    /// <summary>
    /// Runtime animation frame.
    /// </summary>
    private int currentFrame = 1;

    private float framedelay;
    private Coroutine coroutine;

    void OnEnable()
    {
        if (sprite == null)
        {
            sprite = GetComponentInChildren<UISprite>();
        }
        if (playAtEnable)
        {
            Play();
        }
    }

    void OnDisable()
    {
        Stop();
    }

    /// <summary>
    /// Start playing animation
    /// </summary>
    public void Play()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        if (sprite == null)
        {
            return;
        }

        if (fps != 0)
        {
            framedelay = 1f / fps;
        }

        coroutine = StartCoroutine(playCoroutine());
    }

    private IEnumerator playCoroutine()
    {
        yield return new WaitForSeconds(delayBeforePlay);

        for (var frame = firstFrame; frame <= numFrames; frame++)
        {
            SetFrame(frame);

            // Wait for next frame
            if (fps != 0)
            {
                yield return new WaitForSeconds(framedelay);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForSeconds(delayAfterPlay);

        if (loop)
        {
            Play();
        }
        else
        {
            Stop();
        }
    }

    /// <summary>
    /// Stop animation play. 
    /// </summary>
    public void Stop()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        if (sprite == null)
        {
            return;
        }

        //Set to default frame
        SetFrame(defaultFrame);
    }

    private void SetFrame(int frame)
    {
        if (currentFrame == frame)
        {
            return;
        }

        if (sprite == null)
        {
            return;
        }

        if (!sprite.enabled)
        {
            sprite.spriteName = String.Format(frameNameFormat, defaultFrame);
            currentFrame = defaultFrame;
            return;
        }

        sprite.spriteName = String.Format(frameNameFormat, frame);
        currentFrame = frame;
    }
}
