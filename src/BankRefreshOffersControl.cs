/*
 * Shows the countdown until bank offers can be refreshed again and handles the refresh button. All
 * live instances share a static ClickedEvent, subscribed in the constructor and removed in Clean.
 * A click on any one instance therefore makes every instance recompute its text.
 */
using System;
using EZData;

public class BankRefreshOffersControl : DynamicControl
{
	#region Caption property

	public EZData.Property<string> CaptionProperty { get { return _privateCaptionProperty; } }
	private readonly EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();

	public string Caption { get { return CaptionProperty.GetValue(); } set { CaptionProperty.SetValue(value); } }
	#endregion
	#region TimerText property

	public EZData.Property<string> TimerTextProperty { get { return _privateTimerTextProperty; } }
	private readonly EZData.Property<string> _privateTimerTextProperty = new EZData.Property<string>();

	public string TimerText { get { return TimerTextProperty.GetValue(); } set { TimerTextProperty.SetValue(value); } }
	#endregion
	#region CanRefresh property

	public EZData.Property<bool> CanRefreshProperty { get { return _privateCanRefreshProperty; } }
	private readonly EZData.Property<bool> _privateCanRefreshProperty = new EZData.Property<bool>();

	public bool CanRefresh { get { return CanRefreshProperty.GetValue(); } set { CanRefreshProperty.SetValue(value); } }
	#endregion

	static event EmptyHandler ClickedEvent;


	int _refreshClicksCount;

	public BankRefreshOffersControl()
		: base("BankPanel/BankRefreshOffersControl")
	{
		ClickedEvent += UpdateBindings;
		UpdateBindings();
	}

	protected override void FrameUpdate()
	{
		base.FrameUpdate();
		// Once refresh is allowed, per-frame updates stop until a click restarts the countdown.
		if (CanRefresh)
			return;

		UpdateBindings();
	}

	void UpdateBindings()
	{
		// Remaining seconds are truncated to an int, so 90.7 gives 90. A value of 0 or less
		// enables refresh.
		var leftTime = (int)(CoreBase.Game.BankManager.NextOffersRefresh - DateTime.Now).TotalSeconds;
		CanRefresh = leftTime <= 0;

		Caption = CanRefresh ? Language.Bank_Dialog.RefreshListForNewOffers : Language.Bank_Dialog.OfferListCanRefreshOver;
		TimerText = Helper.SecondsToStringWithout0MinSec(leftTime);
	}

	public override void Clean()
	{
		ClickedEvent -= UpdateBindings;
		base.Clean();
	}

	public void OnRefreshClicked()
	{
		// The click counter is kept in Data, where BankPanelContent reads it for its close
		// statistics.
		_refreshClicksCount = Data.Get<int>("refreshClicksCount");
		_refreshClicksCount++;
		Data.Set("refreshClicksCount", _refreshClicksCount);
		SoundManager.Instance.PlaySoundByName("update_propositions");
		// The cooldown is TimeToRefreshAvailable plus one extra second.
		CoreBase.Game.BankManager.NextOffersRefresh = DateTime.Now.AddSeconds(BankManager.TimeToRefreshAvailable + 1);
		CoreBase.Game.BankManager.RefreshOffers();

		FireClicked();
	}

	static void FireClicked()
	{
		if (ClickedEvent != null)
			ClickedEvent();
	}
}
