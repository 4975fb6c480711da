/*
 * Keeps the user's bank offer list up to date from server events and holds it in display order.
 * Added merges new proposals into the list, and Changed replaces the whole list. Both skip ids
 * already present, register every non-Common proposal with the shared timer queue, re-sort the
 * list and then raise Changed. When a queued proposal's timer fires, TimeDoneHandler marks it
 * invalid and drops it. ProductListHandler replaces the product list.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using System;
using SimpleJson;

public class BankManager : BaseManager
{
	public event EmptyHandler Changed;
	public event ParameterHandler<ProposalData> ShowProposal;

	public DateTime NextOffersRefresh = DateTime.MinValue;

	public static int TimeToRefreshAvailable = 300;

	public BankManager()
	{
		CoreBase.Server.Bank.Added += AddedHandler;
		CoreBase.Server.Bank.Changed += ChangedHandler;
		CoreBase.Server.Bank.ShowProposal += ShowProposalHandler;
		CoreBase.Server.Bank.ProductList += ProductListHandler;
		// TimerDone is the static delegate shared by all managers, so this handler receives every
		// fired timer and filters for proposals itself.
		TimerDone += TimeDoneHandler;
	}

	/// <summary>
	/// Builds one JSON object per sorted offer, holding its id and a "v" flag. The flag is 1 when
	/// the id appears in visibleOffers and 0 otherwise. Sorted ids [7, 9] with visible [9] give
	/// [{id:7,v:0},{id:9,v:1}]. A null sortedOffers gives an empty array.
	/// </summary>
	public JSONArray InitOffersArray(List<int> visibleOffers, List<ProposalData> sortedOffers)
	{
		JSONArray list = new JSONArray();
		if (sortedOffers != null)
		{
			for(int i = 0 ; i < sortedOffers.Count ; ++i)
			{
				int offerId = sortedOffers[i].ProposalId;

				int visible = 0;

				for (int j = 0; j < visibleOffers.Count; ++j)
				{
					if (visibleOffers[j] == sortedOffers[i].ProposalId)
					{
						visible = 1;
						break;
					}
				}

				JSONClass item = new JSONClass();
				item["id"] = offerId;
				item["v"] = visible;

				list.Add(item);
			}
		}
		return list;
	}

	bool CheckIfOfferExists(int offerId)
	{
		for (int i = 0; i < User.Proposals.Count; ++i)
		{
			if (User.Proposals[i].ProposalId == offerId)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Groups proposals by type in a fixed order: Save, Special and Alliance are shuffled, then
	/// Incredible and Common are sorted by Proposal in descending order. Any other type comes last
	/// in its original order. The existing list is cleared and refilled, so other holders of
	/// User.Proposals see the new order.
	/// </summary>
	void SortProposals()
	{
		List<ProposalData> currentProposals = User.Proposals;

		List<ProposalData> propSave = new List<ProposalData>();
		List<ProposalData> propSpecial = new List<ProposalData>();
		List<ProposalData> propAlliance = new List<ProposalData>();
		List<ProposalData> propIncredible = new List<ProposalData>();
		List<ProposalData> propCommon = new List<ProposalData>();
		List<ProposalData> propOther = new List<ProposalData>();

		for (int i = 0; i < currentProposals.Count; ++i)
		{
			if (currentProposals[i].Type == ProposalType.Save)
			{
				propSave.Add(currentProposals[i]);
			}

			if (currentProposals[i].Type == ProposalType.Special)
			{
				propSpecial.Add(currentProposals[i]);
			}

			if (currentProposals[i].Type == ProposalType.Alliance)
			{
				propAlliance.Add(currentProposals[i]);
			}

			if (currentProposals[i].Type == ProposalType.Incredible)
			{
				propIncredible.Add(currentProposals[i]);
			}

			if (currentProposals[i].Type == ProposalType.Common)
			{
				propCommon.Add(currentProposals[i]);
			}

			if (currentProposals[i].Type != ProposalType.Save && currentProposals[i].Type != ProposalType.Special &&
				currentProposals[i].Type != ProposalType.Alliance && currentProposals[i].Type != ProposalType.Incredible &&
				currentProposals[i].Type != ProposalType.Common)
			{
				propOther.Add(currentProposals[i]);
			}
		}

		ShuffleList(propSave);
		ShuffleList(propSpecial);
		ShuffleList(propAlliance);

		propIncredible.Sort((x, y) => y.Proposal.CompareTo(x.Proposal));
		propCommon.Sort((x, y) => y.Proposal.CompareTo(x.Proposal));

		User.Proposals.Clear();

		User.Proposals.AddRange(propSave);
		User.Proposals.AddRange(propSpecial);
		User.Proposals.AddRange(propAlliance);
		User.Proposals.AddRange(propIncredible);
		User.Proposals.AddRange(propCommon);
		User.Proposals.AddRange(propOther);
	}

	private static readonly System.Random ShuffleRng = new System.Random();

	/// <summary>
	/// Fisher–Yates shuffle. It walks from the last index down to 1 and swaps each element with a
	/// random index in [0, i]. Next excludes its upper bound, so passing i + 1 lets an element stay
	/// where it is. For three items, i=2 picks from 0..2 and i=1 picks from 0..1.
	/// </summary>
	private void ShuffleList(IList<ProposalData> list)
	{
		System.Random rng = ShuffleRng;

		for (int i = list.Count - 1; i > 0; i--)
		{
			ProposalData element = list[i];
			int randomIndex = rng.Next(0, i + 1);

			ProposalData randomElement = list[randomIndex];
			list[i] = randomElement;
			list[randomIndex] = element;
		}
	}

	private void AddedHandler(BankEventData data)
	{
		for (int i = 0; i < data.Proposals.Count; i++)
		{
			ProposalData proposal = data.Proposals[i];
			if (CheckIfOfferExists(proposal.ProposalId))
			{
				CoreBase.LogWarning("Offer " + proposal.ProposalId + " already exists!");
				continue;
			}

			User.Proposals.Add(proposal);

			// Common offers get no timer, so TimeDoneHandler never expires them.
			if (proposal.Type != ProposalType.Common)
				AddTimer(proposal);
		}

		SortProposals();

		if (Changed != null)
			Changed();
	}

	private void ChangedHandler(BankEventData data)
	{
		CoreBase.LogVerbose("BankManager.ChangedHandler: {0} -> {1}", User.Proposals.Count, data.Proposals.Count);

		// Old proposals are marked invalid and their timers removed before the list is cleared.
		// Without this, their timers could still fire for offers that are no longer listed.
		for (int i = 0; i < User.Proposals.Count; ++i)
		{
			var proposal = User.Proposals[i];
			proposal.IsValid = false;
			RemoveTimer(proposal);
		}
		User.Proposals.Clear();

		for (int i = 0; i < data.Proposals.Count; i++)
		{
			ProposalData proposal = data.Proposals[i];

			if (CoreBase.Params.IsDebugVerbose)
			{
				CoreBase.LogVerbose("BankManager.ChangedHandler.NewProposal: pid={3}, productId={4}, type={0}, money={1}, additionalMoney={2}, remainingTime={5}",
					proposal.Type, proposal.Money, proposal.AdditionalMoney, proposal.ProposalId, proposal.ProductId, proposal.RemainingTime);
			}

			// If the incoming batch repeats an id, the first copy is kept and later ones are
			// skipped.
			if (CheckIfOfferExists(proposal.ProposalId))
			{
				CoreBase.LogWarning("Offer " + proposal.ProposalId + " already exists!");
				continue;
			}

			User.Proposals.Add(proposal);

			if (proposal.Type != ProposalType.Common)
				AddTimer(proposal);
		}

		SortProposals();

		if (Changed != null)
			Changed();
	}

	/// <summary>
	/// Raises ShowProposal for the first proposal with a matching id; nothing is raised if no
	/// proposal matches.
	/// </summary>
	private void ShowProposalHandler(int proposalId)
	{
		for (int i = 0; i < User.Proposals.Count; i++)
		{
			if (User.Proposals[i].ProposalId != proposalId) continue;

			if (ShowProposal != null)
				ShowProposal(User.Proposals[i]);

			break;
		}
	}

	private void ProductListHandler(BankProductEventData data)
	{
		User.BankProduct.Clear();
		for (int i = 0; i < data.Products.Count; i++)
		{
			User.BankProduct.Add(data.Products[i]);
		}
	}

	public void RefreshOffers()
	{
		CoreBase.Server.Bank.RefreshOffers();
	}

	private void TimeDoneHandler(TimerData data)
	{
		// The shared TimerDone fires for every kind of timer, so anything that is not a proposal
		// is ignored here.
		var proposal = data as ProposalData;
		if (proposal == null)
			return;

		CoreBase.LogVerbose("BankManager.TimeDoneHandler: pid={3}, productId={4}, type={0}, money={1}, additionalMoney={2}, remainingTime={5}",
			proposal.Type, proposal.Money, proposal.AdditionalMoney, proposal.ProposalId, proposal.ProductId, proposal.RemainingTime);

		proposal.IsValid = false;

		// The proposal is removed without re-sorting, so the remaining offers keep their order.
		User.Proposals.Remove(proposal);
		RemoveTimer(proposal);

		if (Changed != null)
			Changed();
	}

}
