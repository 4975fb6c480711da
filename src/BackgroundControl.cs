/*
 * Flexible background control whose "content" child is kept narrower than itself by a fixed
 * padding on each side, recalculated whenever its rect changes.
 */
using UnityEngine;

public class BackgroundControl : DynamicControl
{
	private readonly int _paddings;

	public override Transform ContentTransform
	{
		get
		{
			// Null before the prefab instance exists.
			return (!Instance) ? null : Instance.transform.Find("content");
		}
	}

	public BackgroundControl()
		: this(0)
	{
	}

	public BackgroundControl(int padding, string prefabName = null)
		: base(string.IsNullOrEmpty(prefabName) ? "BackgroundControl" : prefabName)
	{
		_paddings = padding;
		IsFlexibleWidth = (IsFlexibleHeight = true);
		RequireContextBinding = false;
	}

	protected override void RectChanged()
	{
		base.RectChanged();
		UIWidget contentWidget = ContentTransform.GetComponent<UIWidget>();
		// Padding applies only horizontally; width 300 with padding 10 gives content width 280.
		contentWidget.width = UIWidget.width - 2 * _paddings;
	}
}
