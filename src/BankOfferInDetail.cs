/// <summary>
/// Bank offer sized by the caller rather than by its content. Initialize also loads images.
/// Presents go into a scroll that holds the extra-gold block when AdditionalMoney is positive,
/// followed by one BankBonusItem per present. With no presents, only the warning message is shown.
/// </summary>
public class BankOfferInDetail : BankOffer
{
	public BankOfferInDetail(ProposalData proposalData, Point preferableSize, string prefabName, HintControl hint = null)
		: base(proposalData, prefabName, hint)
	{
		_preferableSize = preferableSize;
	}

	Point _preferableSize { get; set; }

	public override Point PreferableSize { get { return _preferableSize; } }

	public override void Initialize()
	{
		base.Initialize();
		LoadImages();
	}

	protected override void InitOfferPresents()
	{
		if (_proposalData.Presents.Count <= 0)
		{
			InitWarningMessage();
			return;
		}

		var scroll = AddChild<Scroll>();
		scroll.ScrollBarXOffset = 16;
		if (_proposalData.AdditionalMoney > 0)
			scroll.AddChild(new BankAdditionalGoldBlock(_proposalData.AdditionalMoney));
		var presents = _proposalData.Presents.List;
		for (var i = 0; i < presents.Count; i++)
			scroll.AddChild(IoCSetup.Resolve<BankBonusItem>(presents[i], true));
	}
}
