/*
 * A text block whose preferred height follows its rendered "text" child: the child's widget bounds
 * plus _textPadding, rounded and made even. _textPadding is 0 unless a subclass sets it. The
 * prefab falls back to the plain description layout when none is given.
 */
using EZData;
using UnityEngine;

public class MaintenanceDescription : DynamicControl
{
	protected int _textPadding;

	private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

	public EZData.Property<string> TextProperty
	{
		get
		{
			return this._privateTextProperty;
		}
	}

	public string Text
	{
		get
		{
			return this.TextProperty.GetValue();
		}
		set
		{
			this.TextProperty.SetValue(value);
		}
	}

	public override Point PreferableSize
	{
		get
		{
			Transform transform = this.Instance.transform.Find("text");
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
			int height = Mathf.RoundToInt(bounds.size.y + (float)this._textPadding);
			// An odd height is bumped by one. For example, 120.4 + 47 rounds to 167, which becomes
			// 168.
			if (height % 2 == 1)
			{
				height++;
			}
			return new Point(0, height, 0);
		}
	}

	public MaintenanceDescription(string text, string prefab = null) : base((!string.IsNullOrEmpty(prefab)) ? prefab : "Maintenance/Description")
	{
		this.Text = text;
	}
}
