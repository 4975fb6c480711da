/*
 * Base row for statistics lists. It loads a prefab from the Castle StatisticItems folder and
 * exposes caption, detail, background sprite and text alpha as bindable properties that the prefab
 * can read.
 */
using EZData;

public class DetailTownStatisticItem : DynamicControl
{
	private readonly Property<string> _privateCaptionProperty = new Property<string>();
	private readonly Property<string> _privateDetailProperty = new Property<string>();
	private readonly Property<string> _privateBackSpriteProperty = new Property<string>();
	private readonly Property<float> _privateTextAlphaProperty = new Property<float>();

	public DetailTownStatisticItem(int index, string caption, string detail, string prfabName)
		: base(string.Format("BuildingsPanel/Castle/StatisticItems/{0}", prfabName))
	{
		Caption = caption;
		Detail = detail;
		// Even indexes get the dark line and odd ones the other sprite, so consecutive rows
		// alternate: index 0 is dark, index 1 is not, index 2 is dark again.
		BackSprite = (index % 2 == 0) ? "back_dark_line" : "back_build_transporation";
		// Text starts fully opaque.
		TextAlpha = 1f;
	}

	public Property<string> CaptionProperty { get { return _privateCaptionProperty; } }
	public string Caption
	{
		get { return CaptionProperty.GetValue(); }
		set { CaptionProperty.SetValue(value); }
	}

	public Property<string> DetailProperty { get { return _privateDetailProperty; } }
	public string Detail
	{
		get { return DetailProperty.GetValue(); }
		set { DetailProperty.SetValue(value); }
	}

	public Property<string> BackSpriteProperty { get { return _privateBackSpriteProperty; } }
	public string BackSprite
	{
		get { return BackSpriteProperty.GetValue(); }
		set { BackSpriteProperty.SetValue(value); }
	}

	public Property<float> TextAlphaProperty { get { return _privateTextAlphaProperty; } }
	public float TextAlpha
	{
		get { return TextAlphaProperty.GetValue(); }
		set { TextAlphaProperty.SetValue(value); }
	}
}
