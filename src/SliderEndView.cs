/*
 * Places an end-cap widget at the moving edge of a progress bar's filler, and clips the cap while
 * the filled part is narrower than the cap. Start sets a first draw region and then forces a full
 * Update. After that, Update does the work again only when the slider value changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SliderEndView : MonoBehaviour
{
    public UISlider ProgressBar;
    public UIWidget ProgressBarFiller;
    UIWidget widget;
    float _lastValue;

    float _xoffset = 2.0f;

    void Start()
    {
        if (!ProgressBar || !ProgressBarFiller)
            return;

        widget = GetComponent<UIWidget>();
        if (!widget)
            return;

        _lastValue = ProgressBar.value;

        // calculate initial texture draw region
        var x = ProgressBarFiller.width * _lastValue;

        if (x < widget.width)
            widget.drawRegion = new Vector4(1 - (x / widget.width), 0f, 1f, 1f);
        else
            widget.drawRegion = new Vector4(0f, 0f, 1f, 1f);

        // NaN never counts as approximately equal to any value, so the Update call below always
        // runs the full layout.
        _lastValue = float.NaN;
        Update();
    }

    void Update()
    {
        if (!ProgressBar || !ProgressBarFiller || !widget)
            return;

        if (Mathf.Approximately(_lastValue, ProgressBar.value))
            return;


        if (widget == null)
            widget = GetComponent<UIWidget>();
        if (widget == null)
            return;

        // A right-to-left bar mirrors the cap with a negative x scale and measures the filled
        // width from the other end.
        var k = ProgressBar.fillDirection == UIProgressBar.FillDirection.RightToLeft ? -1 : 1;

        _lastValue = ProgressBar.value;

        if (k == -1)
        {
            var x = ProgressBarFiller.width * (1 - _lastValue);
            widget.transform.localScale = new Vector3(-1, 1, 1);
            // Change the draw region
            if ((ProgressBarFiller.width - x) < widget.width)
            {
                widget.drawRegion = new Vector4(1f - ((ProgressBarFiller.width - x) / widget.width), 0f, 1f, 1f);
            }
            else
                widget.drawRegion = new Vector4(0f, 0f, 1f, 1f);

            // The cap's x is the filler's x, plus the unfilled width, plus the 2-unit offset times
            // k (so minus 2 here), cut to a whole number.
            base.transform.localPosition = new Vector3((int)(ProgressBarFiller.transform.localPosition.x + x + _xoffset * k),
                                                       ProgressBarFiller.transform.localPosition.y,
                                                       0f);
        }
        else
        {
            var x = ProgressBarFiller.width *_lastValue;
            // For example, with a filler 200 wide, a value of 0.1 and a cap 40 wide, x is 20, so
            // the region starts at 1 - 20/40 = 0.5 and half of the cap shows.
            if (x < widget.width)
            {
                widget.drawRegion = new Vector4(1f-(x/ widget.width), 0f, 1f, 1f);
            }
            else
                widget.drawRegion = new Vector4(0f, 0f, 1f, 1f);

            // The cap's x is the filler's x, plus the filled width, plus the 2-unit offset, cut to
            // a whole number.
            base.transform.localPosition = new Vector3((int)(ProgressBarFiller.transform.localPosition.x + x + _xoffset * k),
                                                       ProgressBarFiller.transform.localPosition.y,
                                                       0f);
        }
    }
}
