/*
 * Cycles a UI2DSprite through Frames at FPS frames per second, wrapping to the first frame after
 * the last. An FPS of zero or an empty list stops it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (UI2DSprite))]
public class Unity2DSpriteAnimation : MonoBehaviour
{
    UI2DSprite _sprite;
    float time = 0;
    int currentSprite = 0;
    public List<Sprite> Frames = new List<Sprite>();

    public int FPS = 16;

    UI2DSprite sprite
    {
        get
        {
            if (_sprite == null)
                _sprite = GetComponent<UI2DSprite>();
            return _sprite;
        }
    }

    void Update()
    {
        if (FPS == 0 || Frames.Count == 0 || sprite == null)
            return;

        float delay = 1.0f/FPS;

        time += Time.deltaTime;

        if (time < delay)
            return;

        // The time resets to zero rather than having the delay subtracted, so any leftover time is
        // dropped at each step.
        time = 0;

        currentSprite++;

        if (currentSprite == Frames.Count)
            currentSprite = 0;


        sprite.nextSprite = Frames[currentSprite];
    }
}
