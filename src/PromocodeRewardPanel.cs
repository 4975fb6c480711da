/// <summary>
/// A captioned panel with the localized gifts caption that hosts one PromocodeRewardContent.
/// </summary>
public class PromocodeRewardPanel : CaptionPanel
{
	PromocodeRewardContent _content;

    public PromocodeRewardPanel()
    {}

	protected override void CreateControls()
	{
		base.CreateControls();

		Caption = Language.PromoCode.YouGotGiftsCaption;

		_content = new PromocodeRewardContent();
		AddChild(_content);
	}
}
