/*
 * Drives the bank offer button and the automatic offer popups. The preferred proposal is the first
 * entry of the user's proposal list. Its type maps to ProposalState (0 none, 1 package, 2 special,
 * 3 event trigger or seasonal), which switches the matching global offer widgets and gates button
 * visibility. Init hooks game start and stop and starts a coroutine that refreshes RemainingTime
 * every second. After the city loads, bank changes and ShowProposal requests may auto-open the
 * full presents dialog; event-trigger and seasonal offers wait for all panels to close before
 * opening.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class BankPanelHelper : Control
{
	ProposalData _prefered;
	bool _isAutoOpen;

	#region IsAnyProposal property

	public EZData.Property<bool> IsAnyProposalProperty { get { return _privateIsAnyProposalProperty; } }
	private readonly EZData.Property<bool> _privateIsAnyProposalProperty = new EZData.Property<bool>();

	public bool IsAnyProposal { get { return IsAnyProposalProperty.GetValue(); } set { IsAnyProposalProperty.SetValue(value); } }
	#endregion
	#region ProposalState property

	public EZData.Property<int> ProposalStateProperty { get { return _privateProposalStateProperty; } }
	private readonly EZData.Property<int> _privateProposalStateProperty = new EZData.Property<int>();

	public int ProposalState { get { return ProposalStateProperty.GetValue(); } set { ProposalStateProperty.SetValue(value); } }
	#endregion
	#region RemainingTime property

	public EZData.Property<string> RemainingTimeProperty { get { return _privateRemainingTimeProperty; } }
	private readonly EZData.Property<string> _privateRemainingTimeProperty = new EZData.Property<string>();

	public string RemainingTime { get { return RemainingTimeProperty.GetValue(); } set { RemainingTimeProperty.SetValue(value); } }
	#endregion
	#region ButtonVisible property

	public EZData.Property<bool> ButtonVisibleProperty { get { return _privateButtonVisibleProperty; } }
	private readonly EZData.Property<bool> _privateButtonVisibleProperty = new EZData.Property<bool>();

	public bool ButtonVisible { get { return ButtonVisibleProperty.GetValue(); } set { ButtonVisibleProperty.SetValue(value); } }
	#endregion
	#region ClickEffectEnabled property

	public EZData.Property<bool> ClickEffectEnabledProperty { get { return _privateClickEffectEnabledProperty; } }
	private readonly EZData.Property<bool> _privateClickEffectEnabledProperty = new EZData.Property<bool>();

	public bool ClickEffectEnabled { get { return ClickEffectEnabledProperty.GetValue(); } set { ClickEffectEnabledProperty.SetValue(value); } }
	#endregion

	public void ShowPreferedProduct()
	{
		// Automatic openings wait for prices: the method reschedules itself every 3 frames until
		// PriceLoaded is true. Manual openings go straight through.
		if (!InAppBilling.instance.PriceLoaded && _isAutoOpen)
		{
			Helper.WaitFrame(3, ShowPreferedProduct);
			return;
		}

		// The trigger is logged as automatic or manual, then the flag is cleared so later calls
		// count as manual.
		BillingStatistics.DepositTriggerEvent(_isAutoOpen ? DepositTriggerType.ProposalAuto : DepositTriggerType.ProposalManual);
		_isAutoOpen = false;

		var data = new PanelData();
		data.Set("caption", Language.Bank_Dialog.Connected_Win_Name_Items);
		data.Set("proposal", _prefered);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<BankFullPresentsListDialog>(), data);
		SoundManager.Instance.PlaySoundByName("share");
	}

	public void ShowPreferedProductClick()
	{
		BillingStatistics.DepositTriggerEvent(_isAutoOpen ? DepositTriggerType.ProposalAuto : DepositTriggerType.ProposalManual);
		_isAutoOpen = false;

		// Unlike ShowPreferedProduct, the click path recomputes the preferred proposal before
		// opening the dialog.
		DetectPreferedProduct();
		var data = new PanelData();
		data.Set("caption", Language.Bank_Dialog.Connected_Win_Name_Items);
		data.Set("proposal", _prefered);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<BankFullPresentsListDialog>(), data);
		SoundManager.Instance.PlaySoundByName("share");
	}

	public void ShowBankWindowWithoutRegular()
	{
		PanelManager.OpenBank(0, true);
	}

	public void ShowBankWindowWithoutRegularSpecial()
	{
		PanelManager.OpenBankWithoutTrigger(0, true);
	}

	public void PressStart()
	{
		ClickEffectEnabled = true;
	}

	public void PressEnd()
	{
		ClickEffectEnabled = false;
	}

	public override void Init()
	{
		base.Init();
		CoreBase.Game.GameStarted += GameIsStartedHandler;
		CoreBase.Game.GameStopped += GameStoppedHandler;
		PanelManager.Instance.StartCoroutine(UpdateCoroutine());
	}

	public void UpdateVisibleState()
	{
		// The button shows only outside building mode, in the city view, with the game started and
		// with ProposalState above 0.
		var visible = !CoreBase.Game.BuildingManager.IsBuildingMode
			&& ViewSwitcher.Instance.CurrentViewType == GUILocationType.City
			&& CoreBase.Game.IsStarted;

		ButtonVisible = visible && ProposalState > 0;
		Ngui.gui.Common.UpdateRightTopButtons();
	}

	string _prevTriggerOfferId = string.Empty;

	void DetectPreferedProduct()
	{
		// An empty proposal list leaves _prefered null, which gives state 0.
		_prefered = CoreBase.Game.User.Proposals.Count > 0 ? CoreBase.Game.User.Proposals[0] : null;
		if (_prefered != null)
		{
			CoreBase.LogVerbose("BankPanelHelper.Prefered: pid={3}, productId={4}, type={0}, money={1}, additionalMoney={2}, remainingTime={5}", _prefered.Type,
			                    _prefered.Money, _prefered.AdditionalMoney, _prefered.ProposalId, _prefered.ProductId, _prefered.RemainingTime);
		}
		else
		{
			CoreBase.LogVerbose("BankPanelHelper.Prefered: No prefered");
		}

		if (_prefered == null)
		{
			ProposalState = 0;
		}
		else if (_prefered.Type == ProposalType.EventTrigger)
		{
			ProposalState = 3;
		}
		else if (_prefered.Type == ProposalType.Seasonal)
		{
			ProposalState = 3;
		}
		else if (_prefered.Type == ProposalType.Special)
		{
			ProposalState = 2;
		}
		else if (_prefered.Type == ProposalType.Package)
		{
			ProposalState = 1;
		}
		else
		{
			ProposalState = 0;
		}

		Ngui.gui.Common.PackageOffer.SetActive(ProposalState == 1);
		Ngui.gui.Common.SpecialOffer.SetActive(ProposalState == 2);
		Ngui.gui.Common.EventTriggerOffer.SetActive(ProposalState == 3);
		// EventTriggerOffer and TriggerOffer are both tied to state 3.
		Ngui.gui.Common.TriggerOffer.SetActive(ProposalState == 3);

		if (ProposalState == 0)
			RemainingTime = string.Empty;

		IsAnyProposal = false;
		UpdateVisibleState();
	}

	void InitializeProposalShowing()
	{
		// Any pending wait for all panels to close is dropped first, so the handler is never
		// subscribed twice.
		PanelManager.Instance.PanelAllClosed -= PanelAllClosedHandler;

		if (_prefered != null)
		{
			if (_prefered.Type == ProposalType.Seasonal || _prefered.Type == ProposalType.EventTrigger)
			{
				// A ProductId equal to the last one recorded is not auto-opened again. Example:
				// after offer A auto-opens, a later bank change that still prefers A does nothing.
				if (!_prevTriggerOfferId.Equals(_prefered.ProductId))
				{
					if (PanelManager.Instance.PanelCount == 0)
					{
						_prevTriggerOfferId = _prefered.ProductId;
						_isAutoOpen = true;
						ShowPreferedProduct();
					}
					else
					{
						// Panels are still open, so the opening is deferred to
						// PanelAllClosedHandler.
						PanelManager.Instance.PanelAllClosed += PanelAllClosedHandler;
					}
				}
			}
		}
	}

	void GameIsStartedHandler()
	{
		DetectPreferedProduct();
		CityView_v2.Instance.CityLoaded += CityLoadedHandler;
	}

	void GameStoppedHandler()
	{
		CityView_v2.Instance.CityLoaded -= CityLoadedHandler;
		CoreBase.Game.BankManager.Changed -= BankChangedHandler;
		CoreBase.Game.BankManager.ShowProposal -= ShowProposalHandler;
		PanelManager.Instance.PanelAllClosed -= PanelAllClosedHandler;
	}

	void CityLoadedHandler()
	{
		// This handler runs once per game start; GameIsStartedHandler subscribes it again.
		CityView_v2.Instance.CityLoaded -= CityLoadedHandler;
		DetectPreferedProduct();
		if (_prefered != null)
		{
			if (_prefered.Type == ProposalType.EventTrigger)
			{
				// Recording the event-trigger id here stops InitializeProposalShowing from
				// auto-opening the same offer after a bank change.
				_prevTriggerOfferId = _prefered.ProductId;
			}

			// Auto-opening on city load requires the forced tutorial to be finished and no panels
			// open, and it applies to any preferred type.
			if (TutorialManager.Instance.ForceTutorialFinished && PanelManager.Instance.PanelCount == 0)
			{
				_isAutoOpen = true;
				ShowPreferedProduct();
			}
		}

		// Bank events are hooked only after the city has loaded, and GameStoppedHandler removes
		// them.
		CoreBase.Game.BankManager.Changed += BankChangedHandler;
		CoreBase.Game.BankManager.ShowProposal += ShowProposalHandler;
	}

	void PanelAllClosedHandler()
	{
		if (_prefered != null)
		{
			if (_prefered.Type == ProposalType.Seasonal || _prefered.Type == ProposalType.EventTrigger)
			{
				// Opens only when the ProductId differs from the recorded one and no panel is
				// open, then unsubscribes itself.
				if (!_prevTriggerOfferId.Equals(_prefered.ProductId) && PanelManager.Instance.PanelCount == 0)
				{
					_prevTriggerOfferId = _prefered.ProductId;
					PanelManager.Instance.PanelAllClosed -= PanelAllClosedHandler;
					_isAutoOpen = true;

					ShowPreferedProduct();
				}
			}
		}
	}

	void BankChangedHandler()
	{
		DetectPreferedProduct();

		// A seasonal preferred offer is not auto-opened from a bank change.
		if (_prefered != null && _prefered.Type != ProposalType.Seasonal)
			InitializeProposalShowing();
	}

	void ShowProposalHandler(ProposalData proposalData)
	{
		// The given proposal replaces _prefered without recomputing ProposalState.
		_prefered = proposalData;
		InitializeProposalShowing();
	}

	System.Collections.IEnumerator UpdateCoroutine()
	{
		while (true)
		{
			yield return new UnityEngine.WaitForSeconds(1);
			// Skipped while no offer is shown. Because the tick is one second, the text can lag by
			// up to a second.
			if (_prefered == null || ProposalState == 0)
				continue;
			RemainingTime = Helper.SecondsToString(_prefered.RemainingTime);
		}
	}
}
