/*
 * Extended bank offer whose presents area is a scroll holding one BankOfferDetailInfoControl for
 * the proposal. On Clean it reports a bank-window close to billing statistics unless buy was
 * pressed or Back was called. The report uses the refresh count and the visible and sorted offer
 * lists from the Data store. When both lists are empty, this proposal alone fills them.
 */
using System.Collections.Generic;

public class BankOfferInDetailExtended : BankOffer
{
	public BankOfferInDetailExtended(ProposalData proposalData, Point preferableSize, string prefabName, HintControl hint = null)
		: base(proposalData, prefabName, hint)
	{
		_preferableSize = preferableSize;
	}

	Point _preferableSize { get; set; }

	public override Point PreferableSize { get { return _preferableSize; } }

	bool _isBackPressed;

	public void Back()
	{
		_isBackPressed = true;
	}

	public override void Clean()
	{
		if (!_buyIsPressed && !_isBackPressed)
		{
			var refreshClicksCount = Data.Get<int>("refreshClicksCount");
			var sortedOffers = Data.Get<List<ProposalData>>("sortedOffers") ?? new List<ProposalData>();
			var visibleOffers = Data.Get<List<int>>("visibleOffers") ?? new List<int>();

			if (visibleOffers.Count == 0 && sortedOffers.Count == 0)
			{
				sortedOffers.Add(_proposalData);
				visibleOffers.Add(_proposalData.ProposalId);
			}

			BillingStatistics.BankWindowCloseEvent(refreshClicksCount, CoreBase.Game.BankManager.InitOffersArray(visibleOffers, sortedOffers));
		}

		base.Clean();
	}

	protected override void InitOfferPresents()
	{
		var scroll = AddChild<Scroll>();
		scroll.AddChild(IoCSetup.Resolve<BankOfferDetailInfoControl>(_proposalData));
	}
}
