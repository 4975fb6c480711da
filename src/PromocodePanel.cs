/// <summary>
/// A captioned panel with the localized promo-code caption, whose content sits inside a background
/// control.
/// </summary>
public class PromocodePanel : CaptionPanel
{
	BackgroundControl _bg;
	PromocodeContent _content;

    public PromocodePanel() : base()
	{ }

	protected override void CreateControls()
	{
		base.CreateControls();

		Caption = Language.PromoCode.ActivationPromoCodeCaption;

		_bg = new BackgroundControl();
		AddChild(_bg);

		_content = new PromocodeContent();
		_bg.AddChild(_content);
	}
}
