/// <summary>
/// Lets the player train one unit type, with a slider choosing how many warriors. The block shows
/// the resource cost, the training time and the gold price, each reduced by research, hero,
/// building, boost and competition bonuses. The train button buys with resources, or opens a
/// resource purchase panel when stock is short; the donate button buys with gold after a balance
/// check. The slider's limit comes from the summed training capacity of the barracks, and every
/// slider move runs UpdatePrices. Competition changes refresh the discount badges and their click
/// hints, and keyboard visibility lets the enclosing ListBox scroll freely while the input is
/// edited.
/// </summary>
public class BarrackTrainBlock : ImproveBlock
{
	public BarrackTrainBlock() : base("BuildingsPanel/Barrack/Unit/BarrackUnitTrainBlock")
	{
	}

	private System.Collections.IEnumerator _keyboardVisibleCoroutine;

	/// <summary>
	/// Cached keyboardOffset child of the input field, looked up on the first keyboard event that
	/// gets past the focus checks.
	/// </summary>
	private UnityEngine.Transform keyboardOffset;

	private readonly EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();

	public EZData.Property<string> CaptionProperty
	{
		get
		{
			return this._privateCaptionProperty;
		}
	}

	public string Caption
	{
		get
		{
			return this.CaptionProperty.GetValue();
		}
		set
		{
			this.CaptionProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Set true for the length of CreateControls. UpdateControls, UnitsUpdated and BuildingsUpdated
	/// return early while it is set, so nothing refreshes before the slider and price holder exist
	/// and the saved selection is restored.
	/// </summary>
	private bool _ignoreUpdates;

	private readonly EZData.Property<string> _privateUnitsValueProperty = new EZData.Property<string>();

	public EZData.Property<string> UnitsValueProperty
	{
		get
		{
			return this._privateUnitsValueProperty;
		}
	}

	public string UnitsValue
	{
		get
		{
			return this.UnitsValueProperty.GetValue();
		}
		set
		{
			this.UnitsValueProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<bool> _privateCompetitionTrainProperty = new EZData.Property<bool>();

	public EZData.Property<bool> CompetitionTrainProperty
	{
		get
		{
			return this._privateCompetitionTrainProperty;
		}
	}

	public bool CompetitionTrain
	{
		get
		{
			return this.CompetitionTrainProperty.GetValue();
		}
		set
		{
			this.CompetitionTrainProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<string> _privateCompetitionTrainValueProperty = new EZData.Property<string>();

	public EZData.Property<string> CompetitionTrainValueProperty
	{
		get
		{
			return this._privateCompetitionTrainValueProperty;
		}
	}

	public string CompetitionTrainValue
	{
		get
		{
			return this.CompetitionTrainValueProperty.GetValue();
		}
		set
		{
			this.CompetitionTrainValueProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<bool> _privateCompetitionTrainGoldPriceProperty = new EZData.Property<bool>();

	public EZData.Property<bool> CompetitionTrainGoldPriceProperty
	{
		get
		{
			return this._privateCompetitionTrainGoldPriceProperty;
		}
	}

	public bool CompetitionTrainGoldPrice
	{
		get
		{
			return this.CompetitionTrainGoldPriceProperty.GetValue();
		}
		set
		{
			this.CompetitionTrainGoldPriceProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<string> _privateCompetitionTrainGoldPriceValueProperty = new EZData.Property<string>();

	public EZData.Property<string> CompetitionTrainGoldPriceValueProperty
	{
		get
		{
			return this._privateCompetitionTrainGoldPriceValueProperty;
		}
	}

	public string CompetitionTrainGoldPriceValue
	{
		get
		{
			return this.CompetitionTrainGoldPriceValueProperty.GetValue();
		}
		set
		{
			this.CompetitionTrainGoldPriceValueProperty.SetValue(value);
		}
	}

	public readonly EZData.VariableContext<SliderContext> SliderEzVariableContext = new EZData.VariableContext<SliderContext>(null);

	public SliderContext Slider
	{
		get
		{
			return this.SliderEzVariableContext.Value;
		}
		set
		{
			this.SliderEzVariableContext.Value = value;
		}
	}

	/// <summary>
	/// Resource-paid training. Each check can stop the purchase, in this order: no data, nothing
	/// selected, a training already queued for this city, a None unit, then missing resources.
	/// </summary>
	public override void ImproveClick()
	{
		if (this.Data == null)
		{
			return;
		}
		if (this.Slider.SelectedCount == 0)
		{
			PanelManager.OpenAlertDialog(Language.Barracks_Dialog.Tab_Training, Language.Message.YouHaveToChooseAtLeast1Warrior, new System.Action(PanelManager.Back), Language.Common.Close, null, null, false);
			return;
		}
		CityData city = CoreBase.Game.User.GetCity(this.Data.CityId);
		// When the city has queue entries, the first one whose CityId matches this block's city
		// opens the is-training dialog with its key, unit and count, and the purchase stops. If
		// none match, the purchase continues.
		if (city.UnitsQueue.Count >= 1)
		{
			foreach (System.Collections.Generic.KeyValuePair<string, Data.UnitData> queueEntry in this.Data.City.UnitsQueue)
			{
				Data.UnitData value = queueEntry.Value;
				if (value.CityId != this.Data.CityId)
				{
					continue;
				}
				PanelManager.OpenBarrackIsTrainingDialog(this.Data.CityId, queueEntry.Key, value.Id, value.Count, false);
				return;
			}
		}
		Braredex.Vikings.Server.API.Dictionary.UnitId unitId = this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");
		if (unitId == Braredex.Vikings.Server.API.Dictionary.UnitId.None)
		{
			return;
		}
		DictionaryInfo.Unit unit = CoreBase.Game.Dictionary.Units[unitId];
		// The same cost bonus scales the displayed prices in UpdatePrices, so the affordability
		// check matches what the player sees.
		float trainCostBonus = DataHelper.GetTrainCostBonus(unit);
		DictionaryInfo.Condition upgradeProblems = DataHelper.GetUpgradeProblems(this.Data.CityId, unit, this.Slider.SelectedCount, trainCostBonus);
		// A null condition, or one listing missing prices, sends the player to the resource
		// purchase panel. Saving selectedUnits lets CreateControls restore the same slider
		// position when this block is built again.
		if (upgradeProblems == null || upgradeProblems.Prices.Count != 0)
		{
			this.Data.Set("selectedUnits", this.Slider.SelectedCount);
			PanelManager.OpenResourceBuyPanel(this.Data.CityId, unit.Obtains, this.Slider.SelectedCount, trainCostBonus);
			return;
		}
		// Resources suffice, so the buy is sent. The static CommandWaitingHandler is then attached
		// to the server's waiting notifications to react when the command finishes.
		CoreBase.Server.Unit.Buy(CoreBase.Game.User.CurrentCityId, unit.Id, this.Slider.SelectedCount, Braredex.Vikings.Server.API.Dictionary.ObtainType.Resource);
		Server.BasePlugin.Waiting += new Parameter3Handler<string, CommandWaitingType, int>(CommandWaitingHandler);
	}

	/// <summary>
	/// Raised by the price holder's OpenResource event. It recomputes the shortfall for the current
	/// selection and opens the resource purchase panel, unless the condition exists and lists no
	/// missing prices.
	/// </summary>
	private void OpenResourceHandler()
	{
		if (this.Data == null)
		{
			return;
		}
		Braredex.Vikings.Server.API.Dictionary.UnitId unitId = this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");
		if (unitId == Braredex.Vikings.Server.API.Dictionary.UnitId.None)
		{
			return;
		}
		DictionaryInfo.Unit unit = CoreBase.Game.Dictionary.Units[unitId];
		float trainCostBonus = DataHelper.GetTrainCostBonus(unit);
		DictionaryInfo.Condition upgradeProblems = DataHelper.GetUpgradeProblems(this.Data.CityId, unit, this.Slider.SelectedCount, trainCostBonus);
		if (upgradeProblems != null && upgradeProblems.Prices.Count == 0)
		{
			return;
		}
		this.Data.Set("selectedUnits", this.Slider.SelectedCount);
		PanelManager.OpenResourceBuyPanel(this.Data.CityId, unit.Obtains, this.Slider.SelectedCount, trainCostBonus);
	}

	/// <summary>
	/// On every call, marks the previous panel's data with unitsTrainingSuccess. It detaches itself
	/// on the first notification of any type, and only an End notification backs out and switches
	/// the BuildingPanel to tab 2.
	/// </summary>
	private static void CommandWaitingHandler(string cmd, CommandWaitingType type, int error)
	{
		if (PanelManager.Instance.PreviousData != null)
		{
			PanelManager.Instance.PreviousData.Set("unitsTrainingSuccess", true);
		}
		// Because the method is static, a new delegate built from it equals the one added in
		// ImproveClick, so this removal detaches that subscription.
		Server.BasePlugin.Waiting -= new Parameter3Handler<string, CommandWaitingType, int>(BarrackTrainBlock.CommandWaitingHandler);
		if (type != CommandWaitingType.End)
		{
			return;
		}
		PanelManager.Back();
		BuildingPanel panel = PanelManager.Instance.GetPanel<BuildingPanel>();
		if (panel != null)
		{
			panel.SetTab(2);
		}
	}

	/// <summary>
	/// Gold-paid training. After the empty-selection check, it needs a non-negative per-unit gold
	/// price and enough money for the discounted total.
	/// </summary>
	public override void DonateImproveClick()
	{
		if (this.Data == null)
		{
			return;
		}
		if (this.Slider.SelectedCount == 0)
		{
			PanelManager.OpenAlertDialog(Language.Barracks_Dialog.Tab_Training, Language.Message.YouHaveToChooseAtLeast1Warrior, new System.Action(PanelManager.Back), Language.Common.Close, null, null, false);
			return;
		}
		Braredex.Vikings.Server.API.Dictionary.UnitId unitId = this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");
		if (unitId == Braredex.Vikings.Server.API.Dictionary.UnitId.None)
		{
			return;
		}
		DictionaryInfo.Unit unit = CoreBase.Game.Dictionary.Units[unitId];
		long upgradeMoney = DataHelper.GetUpgradeMoney(unit.Obtains);
		if (upgradeMoney < 0L)
		{
			PanelManager.OpenAlertDialog(Language.Units_Dialog.ImpossibleAction, Language.Units_Dialog.CantTrainByDonateNotEnoughMoney, new System.Action(PanelManager.Back), Language.Common.Close, null, null, false);
			return;
		}
		// The total is the per-unit price times the count, reduced by the competition gold
		// discount percent and rounded up. For example, 25 gold × 3 units = 75, and with a 10%
		// discount 75 × 0.9 = 67.5, charged as 68. The DonatePrice label in UpdatePrices uses the
		// same rounding.
		double discountedPrice = System.Math.Ceiling((double)(upgradeMoney * this.Slider.SelectedCount) * (1.0 - (double)CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.TrainingUnitsGoldPriceDiscont) * 0.01));
		if (CoreBase.Game.User.Money < discountedPrice)
		{
			// Records the unit id as the deposit trigger before the not-enough-money dialog opens.
			BillingStatistics.SetTriggerType(DepositTriggerType.BuyUnits, new string[]
			{
				((int)unit.Id).ToString()
			});
			PanelManager.OpenNotEnoughtMoneyDialog(null, null, 0);
			return;
		}
		CoreBase.Server.Unit.Buy(CoreBase.Game.User.CurrentCityId, unit.Id, this.Slider.SelectedCount, Braredex.Vikings.Server.API.Dictionary.ObtainType.Gold);
		SoundManager.Instance.PlaySoundByName("training_end", string.Empty);
		// After the gold buy is sent, the selection is cleared and the slider re-inited at zero,
		// so the block returns to an empty selection.
		this.Slider.ClearSelected();
		this.UpdateSlider(0);
	}

	public override UnityEngine.Transform ContentTransform
	{
		get
		{
			return base.Instance.transform.Find("Table");
		}
	}

	/// <summary>
	/// Reverses CreateControls: the hint, the keyboard coroutine (stopped on PanelManager.Instance,
	/// where it was started), the slider and both event subscriptions. Leftover subscriptions would
	/// keep calling into a cleaned block.
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		this._hint.Clean();
		if (this._keyboardVisibleCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(this._keyboardVisibleCoroutine);
		}
		this._keyboardVisibleCoroutine = null;
		this.Slider.Dispose();
		CoreBase.Game.CompetitionsManager.Changed -= new EmptyHandler(this.CompetitionsChangedHandler);
		KeyboardWrapper.Instance.VisibleChanged -= new ParameterHandler<bool>(this.KeyboardVisibleChangedHandler);
	}

	private UnitTrainBlockPriceHolder _priceHolder;

	private HintControl _hint;

	/// <summary>
	/// Total training seconds for the selection after research, hero, building, armor and boost
	/// bonuses, but before the competition discount. The time hint shows this value.
	/// </summary>
	private float _upgradeTime;

	/// <summary>
	/// The time above with the competition time discount applied; ImproveTime displays this value.
	/// </summary>
	private float _competitionUpgradeTime;

	/// <summary>
	/// Undiscounted gold price for the selection. The gold hint shows it next to the discount
	/// percent, while DonatePrice shows the discounted total.
	/// </summary>
	private long _donatePrice;

	/// <summary>
	/// Builds the time hint text: the pre-discount time in the first colour, then the competition
	/// time discount percent in the second.
	/// </summary>
	public void TimeClickHandler()
	{
		int currentAndEqualBonusesValue = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.TrainingUnitsTimeDiscount);
		PanelData panelData = new PanelData();
		panelData.Set("text", string.Concat(new string[]
		{
			this.GetHintFirstColor(),
			Helper.SecondsToString(this._upgradeTime, " "),
			"[-]",
			this.GetHintSecondColor(),
			" - ",
			Helper.FormatPercent(currentAndEqualBonusesValue.ToString()),
			"[-]"
		}));
		this._hint.SetData(panelData);
	}

	public void GoldClickHandler()
	{
		int currentAndEqualBonusesValue = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.TrainingUnitsGoldPriceDiscont);
		PanelData panelData = new PanelData();
		panelData.Set("text", string.Concat(new string[]
		{
			this.GetHintFirstColor(),
			Helper.FormatNumberWithSeparator((double)this._donatePrice, 0, ",", false),
			"[-]",
			this.GetHintSecondColor(),
			" - ",
			Helper.FormatPercent(currentAndEqualBonusesValue.ToString()),
			"[-]"
		}));
		this._hint.SetData(panelData);
	}

	/// <summary>
	/// NGUI colour tags, each coloured run in the hints being closed with [-]. Because these
	/// methods are virtual, a subclass can recolour the hints.
	/// </summary>
	protected virtual string GetHintFirstColor()
	{
		return "[FFE49C]";
	}

	protected virtual string GetHintSecondColor()
	{
		return "[FEDF03]";
	}

	/// <summary>
	/// Order matters. Updates are suppressed, the base builds the prefab, and the hint and price
	/// holder are created before UpdateSlider, whose callback is UpdatePrices. Prices and
	/// competition badges are computed and events attached only after the flag clears; Clean
	/// detaches the same two events.
	/// </summary>
	protected override void CreateControls()
	{
		this._ignoreUpdates = true;
		base.CreateControls();
		this._hint = new HintControl(Parent.Instance.gameObject, 50);
		this._priceHolder = new UnitTrainBlockPriceHolder();
		this._priceHolder.OpenResource += new EmptyHandler(this.OpenResourceHandler);
		base.AddChild(this._priceHolder, -1);
		this.Caption = Language.Units_Dialog.TrainCost;
		base.ImproveText = Language.Units_Dialog.TrainCost;
		this.LeftText = Language.Units_Dialog.TrainForResources;
		this.RightText = Language.Units_Dialog.SaveOnResourcesAndTime;
		this.ImproveButtonText = Language.Common.Train;
		this.DonateImproveButtonText = Language.Common.Train;
		// Restores a count that the resource-purchase path saved in Data under selectedUnits;
		// otherwise the slider starts at zero.
		this.UpdateSlider(this.Data.Contain("selectedUnits") ? this.Data.Get<int>("selectedUnits") : 0);
		this._ignoreUpdates = false;
		this.UpdatePrices();
		this.UpdateCompetitionBonus();
		CoreBase.Game.CompetitionsManager.Changed += new EmptyHandler(this.CompetitionsChangedHandler);
		KeyboardWrapper.Instance.VisibleChanged += new ParameterHandler<bool>(this.KeyboardVisibleChangedHandler);
	}

	/// <summary>
	/// Limit example: a barracks capacity of 200 with a 10% UnitTrainingCapacity research and a 5%
	/// Commander hero bonus gives ceil(200 × 1.15) = 230. BuildingsUpdated calls this too, which
	/// recomputes the limit and resets the selection to zero.
	/// </summary>
	private void UpdateSlider(int selectedUnits = 0)
	{
		this.Slider = ((this.Slider != null) ? this.Slider : new SliderContext());
		float userResearchValue = DataHelper.GetUserResearchValue(Braredex.Vikings.Server.API.Dictionary.ResearchType.UnitTrainingCapacity);
		float heroBonusValue = DataHelper.GetHeroBonusValue(Braredex.Vikings.Server.API.Dictionary.HeroSkillsType.Commander, null);
		int maxUnits = UnityEngine.Mathf.CeilToInt(BarrackTrainBlock.CalculateMaxTrainingUnitsNumber() * (1f + (userResearchValue + heroBonusValue) / 100f));
		this.Slider.Init(selectedUnits, maxUnits, 1, this, new System.Action(this.UpdatePrices), "{0}");
	}

	/// <summary>
	/// Every subscribed block receives the keyboard event, so this one acts only while it is active
	/// and its own input field holds the NGUI selection.
	/// </summary>
	private void KeyboardVisibleChangedHandler(bool visible)
	{
		if (!Instance || !Instance.activeInHierarchy)
		{
			return;
		}
		UIInputEx input = Instance.GetComponentInChildren<UIInputEx>();
		if (!input)
		{
			CoreBase.LogWarning("Failed to fint UIInputEx");
			return;
		}
		if (UIInputBase.selection != input)
		{
			return;
		}
		// If the input has a keyboardOffset child, that child is the coroutine target; otherwise
		// the input's own transform is.
		this.keyboardOffset = (this.keyboardOffset ?? input.transform.FindChild("keyboardOffset"));
		UnityEngine.Transform keyboardTarget = this.keyboardOffset ?? input.transform;
		ListBox listBox = this.FindParent<ListBox>();
		if (listBox == null)
		{
			CoreBase.LogWarning("Failed to find parent ListBox");
			return;
		}
		listBox.AllowAnyScrollPosition = visible;
		// Only one coroutine runs at a time. The previous one is stopped on every change, and a
		// new one starts only when the keyboard is shown.
		if (this._keyboardVisibleCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(this._keyboardVisibleCoroutine);
		}
		this._keyboardVisibleCoroutine = null;
		if (!visible)
		{
			return;
		}
		PanelManager.Instance.StartCoroutine(this._keyboardVisibleCoroutine = Helper.KeyboardShowCoroutine(listBox, keyboardTarget.transform, this.GetKeyboardOffset()));
	}

	/// <summary>
	/// Extra offset passed to KeyboardShowCoroutine; it is zero here, and subclasses can override
	/// it.
	/// </summary>
	protected virtual int GetKeyboardOffset()
	{
		return 0;
	}

	protected override void UpdateControls()
	{
		base.UpdateControls();
		if (this._ignoreUpdates)
		{
			return;
		}
		if (this.Data == null)
		{
			return;
		}
		this.UnitsUpdated();
	}

	/// <summary>
	/// Each competition badge shows only after the forced tutorial is finished and when its bonus
	/// is positive, but its "-N%" label is set either way. A shown badge registers a click hint on
	/// its parent button area, and a hidden one unregisters it by the same id.
	/// </summary>
	private void UpdateCompetitionBonus()
	{
		int timeDiscount = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.TrainingUnitsTimeDiscount);
		this.CompetitionTrain = (TutorialManager.Instance.ForceTutorialFinished && timeDiscount > 0);
		this.CompetitionTrainValue = string.Format("-{0}", Helper.FormatPercent(timeDiscount.ToString()));
		int goldDiscount = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.TrainingUnitsGoldPriceDiscont);
		this.CompetitionTrainGoldPrice = (TutorialManager.Instance.ForceTutorialFinished && goldDiscount > 0);
		this.CompetitionTrainGoldPriceValue = string.Format("-{0}", Helper.FormatPercent(goldDiscount.ToString()));
		UnityEngine.GameObject timeArea = Instance.transform.Find("Buttons/BuildRegular/Time").gameObject;
		UnityEngine.GameObject timeBadge = Instance.transform.Find("Buttons/BuildRegular/Time/CompetitionTrain").gameObject;
		UnityEngine.GameObject goldArea = Instance.transform.Find("Buttons/BuildDonatorStyle/Gold").gameObject;
		UnityEngine.GameObject goldBadge = Instance.transform.Find("Buttons/BuildDonatorStyle/Gold/CompetitionTrainGoldPrice").gameObject;
		if (this.CompetitionTrain)
		{
			this._hint.RegisterTarget(timeBadge, timeArea, this, new System.Action(this.TimeClickHandler), null, 5f, 86, -1);
		}
		else
		{
			this._hint.UnregisterTarget(86);
		}
		if (this.CompetitionTrainGoldPrice)
		{
			this._hint.RegisterTarget(goldBadge, goldArea, this, new System.Action(this.GoldClickHandler), null, 5f, 87, -1);
			return;
		}
		this._hint.UnregisterTarget(87);
	}

	protected override void BuildingsUpdated()
	{
		base.BuildingsUpdated();
		if (this._ignoreUpdates)
		{
			return;
		}
		this.UpdateSlider(0);
	}

	/// <summary>
	/// Visibility rule: the block is hidden when the unit is not in the dictionary, when
	/// requirements for one unit are unmet, or while this unit is already queued in this city.
	/// Otherwise it is shown. A None unitId leaves visibility unchanged.
	/// </summary>
	protected override void UnitsUpdated()
	{
		base.UnitsUpdated();
		if (this._ignoreUpdates)
		{
			return;
		}
		if (this.Data == null)
		{
			return;
		}
		Braredex.Vikings.Server.API.Dictionary.UnitId unitId = this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");
		if (unitId == Braredex.Vikings.Server.API.Dictionary.UnitId.None)
		{
			return;
		}
		DictionaryInfo.Unit unit;
		if (!CoreBase.Game.Dictionary.Units.TryGetValue(unitId, out unit))
		{
			base.Visible = false;
			return;
		}
		// A count of 1 with multiplier 1 tests requirements only. Missing resources do not hide
		// the block, because the buttons deal with them.
		DictionaryInfo.Condition upgradeProblems = DataHelper.GetUpgradeProblems(this.Data.CityId, unit.Obtains, 1, 1f);
		if (upgradeProblems == null || upgradeProblems.Requirements.Count != 0)
		{
			base.Visible = false;
			return;
		}
		if (DataHelper.GetUnitQueueData(this.Data.CityId, unit.Id) != null)
		{
			base.Visible = false;
			return;
		}
		base.Visible = true;
	}

	/// <summary>
	/// Slider callback. It recomputes the five resource prices, the training time and the gold
	/// price for the current selection.
	/// </summary>
	private void UpdatePrices()
	{
		if (this.Data == null)
		{
			return;
		}
		Braredex.Vikings.Server.API.Dictionary.UnitId unitId = this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");
		if (unitId == Braredex.Vikings.Server.API.Dictionary.UnitId.None)
		{
			return;
		}
		DictionaryInfo.Unit unit = CoreBase.Game.Dictionary.Units[unitId];
		if (unit == null)
		{
			return;
		}
		double goldPrice = DataHelper.GetUpgradePrice(unit, Braredex.Vikings.Server.API.Dictionary.ResourceType.Gold);
		double woodPrice = DataHelper.GetUpgradePrice(unit, Braredex.Vikings.Server.API.Dictionary.ResourceType.Wood);
		double stonePrice = DataHelper.GetUpgradePrice(unit, Braredex.Vikings.Server.API.Dictionary.ResourceType.Stone);
		double foodPrice = DataHelper.GetUpgradePrice(unit, Braredex.Vikings.Server.API.Dictionary.ResourceType.Food);
		double ironPrice = DataHelper.GetUpgradePrice(unit, Braredex.Vikings.Server.API.Dictionary.ResourceType.Iron);
		// Row visibility comes from the per-unit prices before scaling, so a resource the unit
		// costs stays listed even when the selection is zero.
		this._priceHolder.SetPriceItems(goldPrice > 0.0, woodPrice > 0.0, stonePrice > 0.0, foodPrice > 0.0, ironPrice > 0.0);
		// Each price is scaled by count times the cost bonus and truncated to int. For example, 33
		// wood × 3 units × 0.95 = 94.05 is shown as 94.
		float countFactor = (float)this.Slider.SelectedCount * DataHelper.GetTrainCostBonus(unit);
		goldPrice *= (double)countFactor;
		woodPrice *= (double)countFactor;
		stonePrice *= (double)countFactor;
		foodPrice *= (double)countFactor;
		ironPrice *= (double)countFactor;
		this._priceHolder.SetPrices((int)goldPrice, (int)woodPrice, (int)stonePrice, (int)foodPrice, (int)ironPrice, null);
		// speedUpPercent sums percentage speed-ups from Manor buildings, three researches, the GoldMine hero
		// skill and armor. It divides the time rather than subtracting from it.
		float speedUpPercent = DataHelper.GetBuildingBonusSum(DictionaryInfo.BuildingType.Manor, DictionaryInfo.BuildingBonusType.UnitsTrainingSpeedUp, this.Data.CityId) + DataHelper.GetUserResearchValue(Braredex.Vikings.Server.API.Dictionary.ResearchType.BuildingTimeReduce) + DataHelper.GetUserResearchValue(Braredex.Vikings.Server.API.Dictionary.ResearchType.UnitTrainingTimeReduce) + DataHelper.GetUserResearchValue(Braredex.Vikings.Server.API.Dictionary.ResearchType.JarlHallTimeReduce) + DataHelper.GetHeroBonusValue(Braredex.Vikings.Server.API.Dictionary.HeroSkillsType.GoldMine, null) + DataHelper.GetArmorBonus(Braredex.Vikings.Server.API.Dictionary.CharacterType.TrainTime);
		int trainSeconds = DataHelper.GetTrainTime(unit) * this.Slider.SelectedCount;
		// Training seconds start as per-unit time × count and are divided by 1 + speedUpPercent/100. They
		// are then cut by the training boost plus city skin boost, and by the negated
		// ReducedSpentTime boost. Each cut is capped at 100%, so no factor drops below zero. For
		// example, 60 s × 10 = 600; a speedUpPercent of 20 gives 500; a 10% boost gives 450; a
		// ReducedSpentTime of -20 gives 360 s.
		this._upgradeTime = ((float)trainSeconds / (1f + speedUpPercent * 0.01f) * (1f - System.Math.Min(100f, DataHelper.GetBoostBonus(Braredex.Vikings.Server.API.Dictionary.BoostType.TrainingSpeedUp) + DataHelper.GetCitySkinBoost(Braredex.Vikings.Server.API.Dictionary.BoostType.LocationSkinTrainingBonus)) * 0.01f) * (1f - System.Math.Min(100f, -1f * DataHelper.GetBoostBonus(Braredex.Vikings.Server.API.Dictionary.BoostType.ReducedSpentTime)) * 0.01f));
		// The competition discount stacks multiplicatively: 360 s with a 25% time discount gives
		// 270 s.
		this._competitionUpgradeTime = this._upgradeTime * (1f - System.Math.Min(100f, (float)CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.TrainingUnitsTimeDiscount)) * 0.01f);
		this._donatePrice = DataHelper.GetUpgradeMoney(unit) * (long)this.Slider.SelectedCount;
		this.ImproveTime = Helper.SecondsToString(this._competitionUpgradeTime, " ");
		// Gold discount with the same rounding as DonateImproveClick. For example, 150 gold with a
		// 20% discount shows 120.
		double discountedGold = System.Math.Ceiling((double)this._donatePrice * (1.0 - (double)CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.TrainingUnitsGoldPriceDiscont) * 0.01));
		this.DonatePrice = Helper.FormatNumberWithSeparator(System.Math.Ceiling(discountedGold), 0, ",", false);
	}

	/// <summary>
	/// Total training capacity: the sum of NumberOfUnitsInTraining over the barracks from
	/// GetBuildingsByType for which GetDestroyBuilding returns null. The result is 0 when there are
	/// no such barracks.
	/// </summary>
	private static float CalculateMaxTrainingUnitsNumber()
	{
		float capacity = 0f;
		System.Collections.Generic.List<Data.BuildingData> buildingsByType = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.Barracks, 0);
		int i = 0;
		while (i < buildingsByType.Count)
		{
			Data.BuildingData buildingData = buildingsByType[i];
			if (buildingData.Building.Type == DictionaryInfo.BuildingType.Barracks)
			{
				Data.BuildingData destroyBuilding = DataHelper.GetDestroyBuilding(buildingData.Key, -1);
				if (destroyBuilding == null)
				{
					capacity += DataHelper.GetBuildingBonus(buildingData, DictionaryInfo.BuildingBonusType.NumberOfUnitsInTraining);
				}
			}
			i++;
		}
		return capacity;
	}

	/// <summary>
	/// Binary search between 0 and this city's barracks training bonus for a count with no unmet
	/// requirements or missing prices. The range halves on each probe, and the method returns the
	/// midpoint of the last probe. It returns 0 when the unit id is None or unknown.
	/// </summary>
	private int PotentialMaxUnitHireNumber()
	{
		Braredex.Vikings.Server.API.Dictionary.UnitId unitId = this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");
		if (unitId == Braredex.Vikings.Server.API.Dictionary.UnitId.None)
		{
			return 0;
		}
		DictionaryInfo.Unit unit;
		if (!CoreBase.Game.Dictionary.Units.TryGetValue(unitId, out unit))
		{
			return 0;
		}
		int high = (int)DataHelper.GetBuildingBonusSum(DictionaryInfo.BuildingType.Barracks, DictionaryInfo.BuildingBonusType.NumberOfUnitsInTraining, this.Data.CityId);
		int mid = 0;
		int low = 0;
		while (low <= high)
		{
			// Computing the midpoint as low + (high - low) / 2 keeps it between the bounds without
			// adding them together.
			mid = low + (high - low) / 2;
			DictionaryInfo.Condition upgradeProblems = DataHelper.GetUpgradeProblems(CoreBase.Game.User.CurrentCityId, unit, mid, 1f);
			if (upgradeProblems.Requirements.Count > 0 || upgradeProblems.Prices.Count > 0)
			{
				high = mid - 1;
			}
			else
			{
				low = mid + 1;
			}
		}
		return mid;
	}

	/// <summary>
	/// Rebuilds the discount badges and hints whenever competitions change. It is subscribed in
	/// CreateControls and removed in Clean.
	/// </summary>
	private void CompetitionsChangedHandler()
	{
		this.UpdateCompetitionBonus();
	}

	/// <summary>
	/// Toggles scrolling only when the parent is a Scroll; any other parent is left untouched.
	/// </summary>
	private void SwitchScrollAction(bool value)
	{
		if (!(this.Parent is Scroll))
		{
			return;
		}
		((Scroll)this.Parent).AllowScroll = value;
	}
}
