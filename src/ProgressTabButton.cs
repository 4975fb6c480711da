/*
 * Tab button that shows one of two child effect objects, "FireEffectOn" or "FireEffectOff", while
 * its content reports progress. The constructor subscribes to the content's start and finish
 * events and reads the starting state. Clean removes both handlers. While progress is enabled, the
 * selection state picks which object is shown; when progress finishes, both are hidden.
 */
using UnityEngine;

public class ProgressTabButton : TabButton
{
    public ProgressTabButton(ITabProgressContent content, string prefabName = null, string caption = null, string spriteIcon = "")
        : base(prefabName, caption, spriteIcon)
    {
        _content = content;
        _content.ProgressStarted += ContentOnProgressStarted;
        _content.ProgressFinished += ContentOnProgressFinished;
        _progressEnabled = _content.IsProgressActive;
    }

    public override bool Selected
    {
        get
        {
            return SelectedProperty.GetValue();
        }
        set
        {
            SelectedProperty.SetValue(value);
            ClickEffectEnable = Selected;

            // The null check covers Selected being set before CreateControls has found the effect
            // objects.
            if (_progressEnabled && _active != null)
            {
                _active.SetActive(Selected);
                _inactive.SetActive(!Selected);
            }
        }
    }

    public override void Clean()
    {
        base.Clean();
        _content.ProgressStarted -= ContentOnProgressStarted;
        _content.ProgressFinished -= ContentOnProgressFinished;
    }

    private void ContentOnProgressFinished()
    {
        _progressEnabled = false;
        _active.SetActive(false);
        _inactive.SetActive(false);
    }

    private void ContentOnProgressStarted()
    {
        _progressEnabled = true;
        _active.SetActive(Selected);
        _inactive.SetActive(!Selected);
    } 

    protected override void RectChanged()
    {
        base.RectChanged();
        // The effect width follows the widget width. For example, a width of 200 gives 2 - 0.3 =
        // 1.7, and 90% of that is 1.53.
        var width = UIWidget.width / 100f - 0.3f;
        width = width/100f*90f;
        _inactive.transform.localScale = new Vector3(width, _inactive.transform.localScale.y, 2.2f);
        _active.transform.localScale = new Vector3(width, _inactive.transform.localScale.y, 2.5f);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Unity's Find returns null for a missing child, so the prefab must contain both named
        // objects, or reading gameObject throws.
        _active = Instance.transform.Find("FireEffectOn").gameObject;
        _inactive = Instance.transform.Find("FireEffectOff").gameObject;
    }

    private GameObject _active;
    private GameObject _inactive;
    private bool _progressEnabled;
    private readonly ITabProgressContent _content;
}
