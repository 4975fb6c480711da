/*
 * Resizes a texture widget to follow a progress bar's value, scaling pixel width and UV width
 * together so the image is cropped, not stretched. Outside the editor, unchanged values are
 * skipped.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EnergyFillTextureFromSource : MonoBehaviour 
{
    public UITexture Target;
    public AnimatedProgressBar Progress;

    public int BaseWidth;
    public float BaseU;
    private float _lastValue = -1;

    private void Update()
    {
        if (Target == null || Progress == null) return;
        // In the editor every frame recomputes; elsewhere work happens only when the value moves.
        // _lastValue starts at -1 so the first check differs.
        if (!Application.isEditor && Mathf.Approximately(_lastValue, Progress.value)) return;

        _lastValue = Progress.value;
        Target.width = Mathf.RoundToInt(_lastValue*BaseWidth);
        Rect uv = Target.uvRect;
        // UV width follows the rounded pixel width: value 0.5, BaseWidth 200 gives width 100 and
        // uv.width = 100 * BaseU / 200 = BaseU / 2.
        uv.width = Target.width * BaseU / BaseWidth;
        Target.uvRect = uv;
    }
}
