/*
 * Resizes the attached widget to the bounds of the widgets under its own transform, measured in
 * its parent's space with each edge offset by its pad value; runs at Start and from the Execute
 * context menu.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Envelop Content")]
[RequireComponent(typeof(UIWidget))]
public class EnvelopContent : MonoBehaviour
{
	public int padLeft;

	public int padRight;

	public int padBottom;

	public int padTop;

	private void Start()
	{
		Execute();
	}

	[ContextMenu("Execute")]
	public void Execute()
	{
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(base.transform.parent, base.transform, false);
		float left = bounds.min.x + (float)padLeft;
		float bottom = bounds.min.y + (float)padBottom;
		float right = bounds.max.x + (float)padRight;
		float top = bounds.max.y + (float)padTop;
		UIWidget widget = GetComponent<UIWidget>();
		widget.SetRect(left, bottom, right - left, top - bottom);
	}
}
