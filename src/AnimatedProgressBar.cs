/*
 * Keeps a second foreground widget, mFG2, at the same value as the base slider every time
 * ForceUpdate runs. A Filled sprite gets its fill direction, invert flag and fill amount. Any
 * other widget is clipped through its draw region. For example, a horizontal bar at value 0.3 gets
 * the region (0, 0, 0.3, 1), or (0.7, 0, 1, 1) when inverted.
 */
using UnityEngine;

public class AnimatedProgressBar : UISlider
{
    [SerializeField, HideInInspector]
    protected UIWidget mFG2 = null;

    override public void ForceUpdate()
    {
        base.ForceUpdate();
        if (mFG2 != null)
        {
            var filled = mFG2 as UISprite;
            if (isHorizontal)
            {
                // Only a sprite whose type is Filled uses fillAmount, so any other widget type
                // falls through to clipping by draw region.
                if (filled != null && filled.type == UISprite.Type.Filled)
                {
                    filled.fillDirection = UISprite.FillDirection.Horizontal;
                    filled.invert = isInverted;
                    filled.fillAmount = value;
                }
                else
                {
                    // Change the draw region
                    mFG2.drawRegion = isInverted ? new Vector4(1f - value, 0f, 1f, 1f) : new Vector4(0f, 0f, value, 1f);
                }
            }
            else
            {
                if (filled != null && filled.type == UISprite.Type.Filled)
                {
                    filled.fillDirection = UISprite.FillDirection.Vertical;
                    filled.invert = isInverted;
                    filled.fillAmount = value;
                }
                else
                {
                    // Change the draw region
                    mFG2.drawRegion = isInverted ? new Vector4(0f, 1f - value, 1f, 1f) : new Vector4(0f, 0f, 1f, value);
                }
            }
        }
    }
}
