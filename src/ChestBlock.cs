/*
 * Runs the daily reward chest: it waits out the bonus timer, asks the server for the bonus once
 * the timer runs out, then builds a row of prize tiles and reveals them one by one.
 * DailyBonusUpdated keeps the timer data current, and DailyBonusAdded delivers the won presents
 * that start AnimateItems. CheckState and UpdateTime switch PrizeState between waiting and prizes
 * and keep the ChestUpdate tick subscribed only while waiting. Clean undoes every subscription,
 * stops a running reveal and releases the shared hint.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data;
using NGUI;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ChestBlock : DynamicControl
{
	/// <summary>
	/// PrizeState stores these as int, and its default 0 is Undefined, so the first CheckState
	/// always takes one of its two branches.
	/// </summary>
	private enum State
	{
	    Undefined,
	    PrizeState,
	    WaitState
	}

	private Data.DailyBonusData _dailyBonusData;

	private readonly EZData.Property<Texture2D> _privatePrizeIconProperty = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> PrizeIconProperty { get { return _privatePrizeIconProperty; } }
	public Texture2D PrizeIcon {
		get { return PrizeIconProperty.GetValue(); }
		set { PrizeIconProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privatePrizeCountProperty = new EZData.Property<string>();
	public EZData.Property<string> PrizeCountProperty { get { return _privatePrizeCountProperty; } }
	public string PrizeCount {
		get { return PrizeCountProperty.GetValue(); }
		set { PrizeCountProperty.SetValue(value); }
	}

	private readonly EZData.Property<int> _privatePrizeStateProperty = new EZData.Property<int>();
	public EZData.Property<int> PrizeStateProperty { get { return _privatePrizeStateProperty; } }
	public int PrizeState {
		get { return PrizeStateProperty.GetValue(); }
		set { PrizeStateProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privateTimeProperty = new EZData.Property<string>();
	public EZData.Property<string> TimeProperty { get { return _privateTimeProperty; } }
	public string Time {
		get { return TimeProperty.GetValue(); }
		set { TimeProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privatePrizeEnabledProperty = new EZData.Property<bool>();
	public EZData.Property<bool> PrizeEnabledProperty { get { return _privatePrizeEnabledProperty; } }
	public bool PrizeEnabled {
		get { return PrizeEnabledProperty.GetValue(); }
		set { PrizeEnabledProperty.SetValue(value); }
	}

	/// <summary>
	/// True while UpdateTime is subscribed to Common.ChestUpdate; it keeps the handler from being
	/// added twice.
	/// </summary>
	private bool _updating;

	public ChestBlock():
		base("ChestPanel/ChestPanel")
	{}

	public override void Clean()
	{
		base.Clean();
		// Removing a handler that was never added does nothing for C# events, so these
		// unsubscriptions work whatever state the chest reached.
		Ngui.gui.Common.ChestUpdate -= UpdateTime;
		CoreBase.Game.DailyBonusManager.DailyBonusUpdated -= DailyBonusAddHandler;
		CoreBase.Game.DailyBonusManager.DailyBonusAdded -= DailyBonusAddedHandler;
		if (_animateItemsCoroutine != null)
		{
			CoreBase.Game.StopCoroutine(_animateItemsCoroutine);
		}
		if (_hint != null)
		{
			_hint.Clean();
			_hint = null;
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		SetupParticlesSpeed();
		_dailyBonusData = CoreBase.Game.DailyBonusManager.DailyBonus;
		CoreBase.Game.DailyBonusManager.DailyBonusUpdated += DailyBonusAddHandler;
		CoreBase.Game.DailyBonusManager.DailyBonusAdded += DailyBonusAddedHandler;
		CheckState();
	}

	private void DailyBonusAddHandler(DailyBonusData data)
	{
		_dailyBonusData = data;
	}

	private DailyBonusPresentData _dailyBonusPresentData;

	/// <summary>
	/// Only the first delivered present set is animated; later DailyBonusAdded events are ignored
	/// once the field is set.
	/// </summary>
	private void DailyBonusAddedHandler(DailyBonusPresentData data)
	{
		if (_dailyBonusPresentData != null)
		{
			return;
		}
		_dailyBonusPresentData = data;
		CoreBase.Game.StartCoroutine(_animateItemsCoroutine = AnimateItems());
	}

	private Transform _contentTransform;

	public override Transform ContentTransform
	{
		get
		{
			return _contentTransform ?? (_contentTransform = Instance.transform.Find("PrizeState/content"));
		}
	}

	private IEnumerator _animateItemsCoroutine;

	private HintControl _hint;

	protected virtual void AddItemsSpacing(DynamicControl layout, int index, int count)
	{ }

	/// <summary>
	/// Builds one ChestPresentItem per sorted present in a centered horizontal layout, all sharing
	/// one hint. Each item's effect is enabled 0.45 seconds after the previous one, so with three
	/// prizes the last starts about 0.9 seconds after the first. The field is cleared at the end,
	/// so Clean only stops a reveal that is still running.
	/// </summary>
	protected virtual IEnumerator AnimateItems()
	{
		var layout = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
		AddChild(layout);
		_hint = IoCSetup.Resolve<HintControl>(layout.Instance);
		var presentDatas = GetSortedPresents();
		var items = new List<ChestPresentItem>(presentDatas.Count);
		for (var i = 0; i < presentDatas.Count; i++)
		{
			var item = IoCSetup.Resolve<ChestPresentItem>(presentDatas[i], _hint);
			layout.AddChild(item);
			items.Add(item);
			AddItemsSpacing(layout, i, presentDatas.Count);
		}
		ParentPanel.Update();
		yield return null; // to wait updated control location.
		for (var i = 0; i < items.Count; ++i)
		{
			items[i].EnableEffect();
			yield return new WaitForSeconds(0.45f);
		}
		_animateItemsCoroutine = null;
	}

	/// <summary>
	/// Copies the presents and moves unit rewards to prominent slots: two units go first and last,
	/// and a single unit goes to the middle, rounding left. Example: with five presents and the
	/// unit at index 4, it swaps with index (5+1)/2-1 = 2; with four presents the target is index
	/// 1. No units, or three or more, keep the server order.
	/// </summary>
	protected virtual List<PresentData> GetSortedPresents()
	{
		var presents = new List<PresentData>(_dailyBonusPresentData.Presents.List);
		var units = new List<int>(presents.Count);
		for (var i = 0; i < presents.Count; i++)
		{
			if (presents[i].Type == PresentType.Unit)
			{
				units.Add(i);
			}
		}
		switch (units.Count)
		{
			case 2:
				SwipeDatas(presents, 0, units[0]);
				SwipeDatas(presents, presents.Count - 1, units[1]);
			break;
			case 1:
				SwipeDatas(presents, (presents.Count + 1) / 2 - 1, units[0]);
			break;
		}
		return presents;
	}


	private static void SwipeDatas(List<PresentData> presentDatas, int first, int second)
	{
		var data = presentDatas[first];
		presentDatas[first] = presentDatas[second];
		presentDatas[second] = data;
	}

	public void GetPrizeClick()
	{
		SoundManager.Instance.PlaySoundByName("pick_up_award", string.Empty);
		PanelManager.Back();
	}

	public void CancelClick()
	{
		PanelManager.Back();
	}

	/// <summary>
	/// Called from CheckState and then on each ChestUpdate while waiting. It refreshes the
	/// countdown and lets CheckState react to a finished timer. It subscribes on entering WaitState
	/// and unsubscribes once PrizeState is reached.
	/// </summary>
	private void UpdateTime()
	{
		Time = Helper.SecondsToString(_dailyBonusData.RemainingTime, " ");
		CheckState();
		if(PrizeState == (int)State.WaitState && !_updating)
		{
			Ngui.gui.Common.ChestUpdate += UpdateTime;
			_updating = true;
		}
		else if(PrizeState == (int)State.PrizeState && _updating)
		{
			Ngui.gui.Common.ChestUpdate -= UpdateTime;
			_updating = false;
		}
	}

	private void SetupParticlesSpeed()
	{
		var particles = Instance.GetComponentsInChildren<ParticleSystem>(true);
		foreach (var particle in particles)
		{
			particle.playbackSpeed = 2f;
		}
	}

	/// <summary>
	/// Acts only when the state must change. At zero or less remaining time it requests the bonus
	/// for the city type and shows the prizes. Above zero it sets WaitState before calling
	/// UpdateTime, so the nested CheckState sees no change and does not recurse.
	/// </summary>
	private void CheckState()
	{
		if (_dailyBonusData.RemainingTime <= 0 && PrizeState != (int)State.PrizeState)
		{
			CoreBase.Server.Game.RequestDailyBonus(_dailyBonusData.CityType);
			PrizeState = (int)State.PrizeState;
		}
		else if (_dailyBonusData.RemainingTime > 0 && PrizeState != (int)State.WaitState)
		{
			PrizeState = (int)State.WaitState;
			UpdateTime();
			PrizeEnabled = false;
		}
	}
}
