/*
 * One research tree prefab that turns clicks into research types and keeps its own widget depths.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ResearchTreeItem : DynamicControl
{
    public ResearchTreeItem(string prefabName) : base(prefabName)
    {

    }

    public event ParameterHandler<ResearchType> Clicked;

    /// <summary>
    /// The argument must hold a boxed int. Without a listener nothing happens, not even the sound.
    /// </summary>
    public void Click(object researchType)
    {
        if (Clicked == null) return;

        SoundManager.Instance.PlaySoundByName("click_base", false);

        Clicked((ResearchType)(int)researchType);
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;
    }

    /// <summary>
    /// Widgets under ResearchesPanel keep their depth. The rest get this control's widget depth
    /// plus their stored depth plus _depth, for example 10 + 2 + 5 = 17.
    /// </summary>
    protected override void UpdateControlsDepth()
    {
        var rtTransform = Instance.transform.Find("ResearchesPanel");
        int localDepth = 0;
        if (UIWidget != null) localDepth = UIWidget.depth;

        for (int i = 0; i < _nativeWidgets.Count; i++)
        {
            var widget = _nativeWidgets[i];
            if (widget.Widget == UIWidget) continue;

            if (widget.Widget.transform.IsChildOf(rtTransform)) continue;

            widget.Widget.depth = localDepth + widget.Depth + _depth;
        }
    }
}
