/*
 * Replaces NGUI's UISprite, UITexture and UI2DSprite, written from their callers: widgets that
 * hold what they would show (sprite name, fill, texture, material, shader, uv rectangle) and draw
 * nothing.
 */
using UnityEngine;

public class UISprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled
    }

    public enum FillDirection
    {
        Horizontal,
        Vertical
    }

    private string mSpriteName;
    private float mFillAmount = 1f;

    public Type type = Type.Simple;
    public FillDirection fillDirection = FillDirection.Horizontal;
    public bool invert;

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName == value)
                return;
            mSpriteName = value;
            MarkAsChanged();
        }
    }

    // The filled part, from 0 to 1.
    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mFillAmount == v)
                return;
            mFillAmount = v;
            MarkAsChanged();
        }
    }
}

public class UITexture : UIWidget
{
    private Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Rect uvRect
    {
        get { return mRect; }
        set
        {
            if (mRect == value)
                return;
            mRect = value;
            MarkAsChanged();
        }
    }
}

public class UI2DSprite : UIWidget
{
    private Sprite mSprite;
    private Sprite mNextSprite;
    private bool mHasNext;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set
        {
            if (mSprite == value)
                return;
            mSprite = value;
            MarkAsChanged();
        }
    }

    // Shown from the next update on.
    public Sprite nextSprite
    {
        get { return mNextSprite; }
        set
        {
            mNextSprite = value;
            mHasNext = true;
        }
    }

    /// <summary>
    /// Here a nextSprite set to null is applied too, clearing sprite2D, and nextSprite keeps its
    /// value. NGUI's UI2DSprite applies only a non-null nextSprite and then clears it.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (mHasNext)
        {
            mHasNext = false;
            sprite2D = mNextSprite;
        }
    }
}
