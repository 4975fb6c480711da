/*
 * Button control with bindable text, side-corner and enabled flags, raising Clicked from Click and
 * caching its preferable size the first time it is measured while visible.
 */
using EZData;
using UnityEngine;

public class CommonButton : DynamicControl
{
	private Point originalSize;

	private readonly Property<string> _privateTextProperty = new Property<string>();

	private readonly Property<bool> _privateSideCornersVisibleProperty = new Property<bool>();

	private readonly Property<bool> _privateEnabledProperty = new Property<bool>();

	public Property<string> TextProperty
	{
		get
		{
			return _privateTextProperty;
		}
	}

	public string Text
	{
		get
		{
			return TextProperty.GetValue();
		}
		set
		{
			TextProperty.SetValue(value);
		}
	}

	public Property<bool> SideCornersVisibleProperty
	{
		get
		{
			return _privateSideCornersVisibleProperty;
		}
	}

	public bool SideCornersVisible
	{
		get
		{
			return SideCornersVisibleProperty.GetValue();
		}
		set
		{
			SideCornersVisibleProperty.SetValue(value);
		}
	}

	public Property<bool> EnabledProperty
	{
		get
		{
			return _privateEnabledProperty;
		}
	}

	public bool Enabled
	{
		get
		{
			return EnabledProperty.GetValue();
		}
		set
		{
			EnabledProperty.SetValue(value);
		}
	}

	public event EmptyHandler Clicked;

	public CommonButton(string prefab, string text = null, bool sideCornersVisible = true)
		: base(prefab)
	{
		// A null or empty text leaves the bound text untouched.
		if (!string.IsNullOrEmpty(text))
		{
			Text = text;
		}
		SideCornersVisible = sideCornersVisible;
		Enabled = true;
	}

	public void Click()
	{
		// With no subscriber a click does nothing.
		if (this.Clicked != null)
		{
			this.Clicked();
		}
	}

	public override Point PreferableSize
	{
		get
		{
			// Once cached the size is never recomputed, even if the button later changes or is
			// hidden.
			if (originalSize != null)
			{
				return originalSize;
			}
			// A hidden button reports an empty Point and caches nothing, so measuring is retried
			// once it is visible.
			if (!Visible || !WeakVisible)
			{
				return new Point();
			}
			originalSize = base.PreferableSize;
			return originalSize;
		}
	}
}
