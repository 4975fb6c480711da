/*
 * Fills a scroll with the user's offers grouped by type and rebuilds it whenever the bank changes.
 * Offers are added in this order: event trigger, seasonal, special, package, then the refresh
 * control, then simple offers unless "withoutRegular" is set. The accumulated order is published
 * to the Data store as "sortedOffers". As each offer scrolls into view, it is reported to the
 * server once and recorded in "visibleOffers". Handlers subscribed in CreateControls are removed
 * in Clean, which may also send a close event to billing statistics.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public class BankPanelContent : DynamicControl
{
	public BankPanelContent(string prefab = "BankEmptyControl") : base(prefab)
	{
		// This static flag is shared across instances, and every new content resets it to false.
		IsAnyOfferSelected = false;
	}

	public override void Clean()
	{
		var refreshClicksCount = Data.Get<int>("refreshClicksCount");
		var sortedOffers = Data.Get<List<ProposalData>>("sortedOffers") ?? new List<ProposalData>();
		var fullListBtnClick = Data.Get<bool>("fullListBtnClick");

		base.Clean();
		CoreBase.Game.BankManager.Changed -= ChangedHandler;
		CoreBase.Server.Bank.PurchaseCompleted -= PurchaseCompletedHandler;
		CoreBase.Game.UserManager.UserChanged -= UserChangedHandler;

		// No close event is sent when an offer was selected or the full-list button was clicked.
		if (!IsAnyOfferSelected && !fullListBtnClick)
			BillingStatistics.BankWindowCloseEvent(refreshClicksCount, CoreBase.Game.BankManager.InitOffersArray(_visibleOffers, sortedOffers));

		_visibleOffers = null;
		_hint.ShowEvent -= ShowHandler;
		_hint.Clean();
		_hint = null;
	}

	void PurchaseCompletedHandler(Server.SocketEventData v)
	{
		var requiredMoney = Data.Get<int>("requiredMoney");
		// A completed purchase closes the panel only when requiredMoney is negative.
		if (requiredMoney < 0)
			PanelManager.Back();
	}

	void UserChangedHandler()
	{
		var requiredMoney = Data.Get<int>("requiredMoney");
		// Closes once the user's money reaches a positive requiredMoney. Example: with 500
		// required, 520 owned goes back and 480 owned stays. A requiredMoney of zero never
		// triggers this.
		if (requiredMoney > 0 && CoreBase.Game.User.Money >= requiredMoney)
			PanelManager.Back();
	}

	protected Scroll _scroll;

	int _lastScrollPosition;
	List<ProposalData> _sortedOffers;
	List<int> _visibleOffers;
	HintControl _hint;

	public static bool IsAnyOfferSelected;

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		AddTopBorder();
		var fullListBtnClick = Data.Get<bool>("fullListBtnClick");
		// The flag is consumed here: read once, then cleared so the next opening starts without
		// it.
		if (fullListBtnClick)
			Data.Set("fullListBtnClick", false);

		_visibleOffers = Data.Get<List<int>>("visibleOffers") ?? new List<int>();
		_scroll = AddChild<Scroll>();
		// The scroll disables hidden items, and its ItemVisibleChanged event drives the offer
		// reporting in ItemVisibleChangedHandler.
		_scroll.DisableInvisibleItems = true;
		_scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
		_hint = new HintControl(_scroll.Instance, 50);

		AddProposals();

		CoreBase.Game.BankManager.Changed += ChangedHandler;
		CoreBase.Server.Bank.PurchaseCompleted += PurchaseCompletedHandler;
		CoreBase.Game.UserManager.UserChanged += UserChangedHandler;
		_hint.ShowEvent += ShowHandler;
	}

	protected virtual void AddControlsBeforeSimpleOffers()
	{
		_scroll.AddChild(new VBorderSpacingControl(10));
		_scroll.AddChild(new BankRefreshOffersControl());
	}

	protected virtual void AddTopBorder()
	{
	}

	protected virtual void AddOffers()
	{
		AddOffers(ProposalType.EventTrigger, "BankPanel/TriggerOffer/BankTriggerOfferItem", true, true);
		AddOffers(ProposalType.Seasonal, "BankPanel/EventTriggerOffer/BankEventTriggerOfferItem", true, true);
		AddOffers(ProposalType.Special, "BankPanel/SpecialOffer/BankSpecialOfferItem", true, true);
		AddOffers(ProposalType.Package, "BankPanel/PackageOffer/BankPackageOfferItem", true, false);
	}

	protected virtual void AddSimpleOffers()
	{
		AddOffers(ProposalType.Simple, "BankPanel/SimpleOffer/BankSimpleOfferItem", true, false);
	}

	protected void AddOffers(ProposalType type, string prefab, bool delimiterBetween, bool delimiterAfter)
	{
		var localSortedOffers = new List<ProposalData>();

		var proposals = CoreBase.Game.User.Proposals;
		for (var i = 0; i < proposals.Count; i++)
		{
			var proposalData = proposals[i];
			if (proposalData.Type != type)
				continue;
			localSortedOffers.Add(proposalData);
		}
		// _sortedOffers is recreated on each AddProposals call, so each type appends in display
		// order and Data always holds the running list.
		_sortedOffers.AddRange(localSortedOffers);
		Data.Set("sortedOffers", _sortedOffers);
		var maxOffersForScreen = localSortedOffers.Count;

		// A type with no offers adds no controls, not even a trailing divider.
		if (maxOffersForScreen == 0)
			return;

		var requireAdditionalSpace = GetRequireAdditionalSpace(type);
		var currentProposal = 0;

		for (var i = 0; i < localSortedOffers.Count; ++i)
		{
			var proposalData = localSortedOffers[i];
			_scroll.AddChild(IoCSetup.Resolve<BankOffer>(proposalData, currentProposal, prefab, _hint));

			// Dividers go only between offers of the same type. Example: three Package offers give
			// offer, spacer 24, divider, offer, spacer 24, divider, offer, with no trailing
			// divider because delimiterAfter is false.
			if (++currentProposal < maxOffersForScreen)
			{
				if (delimiterBetween)
				{
					if (requireAdditionalSpace)
						_scroll.AddChild(new VBorderSpacingControl(24));
					_scroll.AddChild(new DynamicControl("BankPanel/Divider"));
				}
			}
		}

		if (delimiterAfter)
		{
			if (requireAdditionalSpace)
				_scroll.AddChild(new VBorderSpacingControl(24));
			_scroll.AddChild(new DynamicControl("BankPanel/Divider"));
		}
	}

	protected virtual void AddSpacingBeforeItem(ProposalData proposal, Scroll scroll)
	{
	}

	protected virtual bool GetRequireAdditionalSpace(ProposalType type)
	{
		return type == ProposalType.Package || type == ProposalType.Simple;
	}

	void ShowHandler()
	{
		_lastScrollPosition = _scroll.AbsoluteYOffset;
	}

	void AddProposals()
	{
		var withoutRegular = Data.Get<bool>("withoutRegular");

		if (CoreBase.Game.User == null || CoreBase.Game.User.Proposals == null)
			return;

		_sortedOffers = new List<ProposalData>();

		AddOffers();
		AddControlsBeforeSimpleOffers();

		if (!withoutRegular)
			AddSimpleOffers();
	}

	void ChangedHandler()
	{
		// Updates are locked while the children are cleared and rebuilt, and the scroll returns to
		// its start.
		LockUpdate(true);
		_scroll.CleanChilds();
		_scroll.ResetPosition();
		AddProposals();
		LockUpdate(false);
	}

	void ItemVisibleChangedHandler(DynamicControl control, bool visible)
	{
		var offer = control as BankOffer;
		if (offer == null)
			return;

		// Each ProposalId is sent to the server only the first time it becomes visible, but
		// content visibility is toggled on every change.
		if (visible && !_visibleOffers.Contains(offer.ProposalId))
		{
			CoreBase.Server.Game.SendVisibleOffer(offer.ProposalId);
			_visibleOffers.Add(offer.ProposalId);
			Data.Set("visibleOffers", _visibleOffers);
		}

		offer.SetContentVisible(visible);
	}
}
