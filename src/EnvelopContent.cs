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
		float num = bounds.min.x + (float)padLeft;
		float num2 = bounds.min.y + (float)padBottom;
		float num3 = bounds.max.x + (float)padRight;
		float num4 = bounds.max.y + (float)padTop;
		UIWidget uIWidget = GetComponent<UIWidget>();
		uIWidget.SetRect(num, num2, num3 - num, num4 - num2);
	}
}
