/*
 * Shows the full details of one bank proposal. CreateControls reads the proposal from Data, raises
 * an alert if the proposal is invalid, picks an offer prefab by proposal type, and builds the
 * offer through IoC. It then adds the offer, initialises it and subscribes to bank changes. Any
 * later bank change raises the same alert, at most once, and dismissing it goes back two panels.
 * Subclasses can change the border, background and how the offer is added through the virtual
 * hooks.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class BankFullPresentsListDialog : CaptionPanel
{
	protected ProposalData ProposalData;
	/// <summary>
	/// Guards ShowAlert so the alert opens at most once per dialog, even if the proposal is invalid
	/// and the bank also changes.
	/// </summary>
	private bool _alertIsShown;
	protected BankOfferInDetailExtended Offer;

	public BankFullPresentsListDialog()
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		AddTopBorder();
		AddBackground();
		ProposalData = Data.Get<ProposalData>("proposal");
		if (!ProposalData.IsValid)
		{
			ShowAlert();
		}
		Caption = Language.Bank_Dialog.Connected_Win_Name_LucrativeOffer;
		string prefabByType = GetPrefabByType();
		// Proposal types with no prefab give an empty string. No offer is then built and no
		// handler is added, so Offer stays null, and Back checks for that.
		if (prefabByType.Length != 0)
		{
			Offer = IoCSetup.Resolve<BankOfferInDetailExtended>(ProposalData, PreferableSize, prefabByType);
			AddOffer();
			// The offer is added as a child before Initialize is called.
			Offer.Initialize();
			CoreBase.Game.BankManager.Changed += BankChangedHandler;
		}
	}

	protected virtual string GetPrefabByType()
	{
		string result = string.Empty;
		if (ProposalData.Type == ProposalType.EventTrigger)
		{
			result = "BankPanel/EventTriggerOffer/BankEventTriggerOfferItemInDetailExtended";
		}
		else if (ProposalData.Type == ProposalType.Trigger)
		{
			result = "BankPanel/TriggerOffer/BankTriggerOfferItemInDetailExtended";
		}
		else if (ProposalData.Type == ProposalType.Special)
		{
			result = "BankPanel/SpecialOffer/BankSpecialOfferItemInDetailExtended";
		}
		else if (ProposalData.Type == ProposalType.Package)
		{
			result = "BankPanel/PackageOffer/BankPackageOfferItemInDetailExtended";
		}
		return result;
	}

	protected virtual void AddTopBorder()
	{
	}

	protected virtual void AddBackground()
	{
	}

	protected virtual void AddOffer()
	{
		AddChild(Offer);
	}

	public override bool Back()
	{
		// When Data.IsClose is set, Back returns false without passing Back to the offer or the
		// base panel.
		if (Data.IsClose)
		{
			return false;
		}
		if (Offer != null)
		{
			Offer.Back();
		}
		return base.Back();
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.BankManager.Changed -= BankChangedHandler;
	}

	private void ShowAlert()
	{
		if (!_alertIsShown)
		{
			_alertIsShown = true;
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ProposalBankHasBeenUpdatedNecessaryToReturnToMenuOfBank, delegate
			{
				// Two Back calls leave this dialog and the panel beneath it.
				PanelManager.Back();
				PanelManager.Back();
			}, Language.Common.Close);
		}
	}

	private void BankChangedHandler()
	{
		// The handler unsubscribes itself before alerting, so later bank changes do nothing.
		// Clean's removal then has no handler to remove, which is harmless for a C# event.
		CoreBase.Game.BankManager.Changed -= BankChangedHandler;
		ShowAlert();
	}
}
