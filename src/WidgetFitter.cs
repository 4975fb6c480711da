/*
 * Resizes or rescales a target widget after each anchor update, so that content with the
 * proportions of OriginalSize fits this widget's width, height, or the smaller or larger of the
 * two ratios. The aspect ratio is always kept. Both components of OriginalSize are divisors, so
 * they need to be non-zero.
 */
using UnityEngine;

public class WidgetFitter : UIWidget
{
    public enum FitOptions
    {
        FitHeight,
        FitWidth,
        FitMinimal,
        FitMaximal
    }
    public UIWidget WidgetToFit;
    /// <summary>
    /// When true, the target keeps OriginalSize and gets a uniform scale. When false, its scale is
    /// one and its size changes.
    /// </summary>
    public bool FitViaScale = false;
    public FitOptions FitType = FitOptions.FitMinimal;
    public Vector2 OriginalSize = Vector2.zero;

    protected override void OnAnchor()
    {
        base.OnAnchor();
        if (WidgetToFit == null)
            return;

        // Runs after the base anchoring, so this widget's width and height are already current.
        switch (FitType)
        {
            case FitOptions.FitHeight:
                FitHeight();
                break;
            case FitOptions.FitWidth:
                FitWidth();
                break;
            case FitOptions.FitMaximal:
                FitMax();
                break;
            case FitOptions.FitMinimal:
                FitMin();
                break;
        }
    }

    /// <summary>
    /// Picks the axis with the smaller ratio, so all of the content fits. Example: this widget
    /// 200x100 with OriginalSize 100x100 gives yScale 1 and xScale 2, so FitHeight makes the target
    /// 100x100.
    /// </summary>
    private void FitMin()
    {
        float yScale = (float)this.height / OriginalSize.y;
        float xScale = (float)this.width / OriginalSize.x;

        if (yScale > xScale)
            FitWidth();
        else
            FitHeight();
    }

    /// <summary>
    /// Picks the axis with the larger ratio, so the content covers the widget and may overflow on
    /// the other axis.
    /// </summary>
    private void FitMax()
    {
        float yScale = (float)this.height / OriginalSize.y;
        float xScale = (float)this.width / OriginalSize.x;

        if (yScale > xScale)
            FitHeight();
        else
            FitWidth();
    }

    /// <summary>
    /// Matches this widget's width. Example without scaling: width 300 and OriginalSize 200x100
    /// give the target 300x150.
    /// </summary>
    private void FitWidth()
    {
        Vector3 scale = Vector3.one;
        Vector2 newSize = OriginalSize;

        if (FitViaScale)
        {
            scale.x = (float)this.width / OriginalSize.x;
            scale.y = scale.x;
        }
        else
        {
            newSize.x = (float)this.width;
            newSize.y = (this.width * OriginalSize.y) / OriginalSize.x;
        }

        // Values are written only when they differ, and the scale is reset to one in the size
        // mode.
        if (WidgetToFit.cachedTransform.localScale != scale)
            WidgetToFit.cachedTransform.localScale = scale;

        int py = Mathf.RoundToInt(newSize.y);
        if (WidgetToFit.height != py)
            WidgetToFit.height = py;

        int px = Mathf.RoundToInt(newSize.x);
        if (px != WidgetToFit.width)
            WidgetToFit.width = Mathf.RoundToInt(newSize.x);
    }

    /// <summary>
    /// Matches this widget's height and derives the width from OriginalSize's ratio.
    /// </summary>
    private void FitHeight()
    {
        Vector3 scale = Vector3.one;
        Vector2 newSize = OriginalSize;

        if (FitViaScale)
        {
            scale.y = (float)this.height / OriginalSize.y;
            scale.x = scale.y;
        }
        else
        {
            newSize.y = (float)this.height;
            newSize.x = (this.height * OriginalSize.x) / OriginalSize.y;
        }

        if (WidgetToFit.cachedTransform.localScale != scale)
            WidgetToFit.cachedTransform.localScale = scale;

        int py = Mathf.RoundToInt(newSize.y);
        if (WidgetToFit.height != py)
            WidgetToFit.height = py;

        int px = Mathf.RoundToInt(newSize.x);
        if (px != WidgetToFit.width)
            WidgetToFit.width = Mathf.RoundToInt(newSize.x);
    }
}
