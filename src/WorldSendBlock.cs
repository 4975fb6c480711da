/// <summary>
/// Troop-formation panel for sending a march. It shows the selected unit count, carrying capacity,
/// travel time and a select-all or unselect-all toggle. Its three events let the owning dialog act
/// on the clicks. CreateControls sets defaults, creates the hint and evaluates competition bonuses,
/// then subscribes to competition changes. The owner then calls UpdateCounters as the selection
/// changes, plus UpdateTime and UpdateTimeWithoutCompetitionBonuse. Clean undoes the subscription
/// and drops all event handlers. IWorldSendBlockHelper supplies the count text; an implementation
/// is resolved from the IoC container the first time counters are updated.
/// </summary>
public interface IWorldSendBlockHelper
{
	#region Methods (2) 

	// Public Methods (2) 

	string GetCountText(int count, int maxCount);

	/// <summary>
	/// Combined count and capacity text for implementations that need it.
	/// </summary>
	string GetCountAndCapacityText(int count, int maxCount, int capacity);

	#endregion Methods 
}

public class WorldSendBlock : DynamicControl
{
	#region Delegates and Events (3) 

	// Events (3) 

	public event EmptyHandler ChooseAll;

	public event EmptyHandler UnselectAll;

	public event EmptyHandler Send;

	#endregion Delegates and Events 

	#region Enumerations (1) 

	/// <summary>
	/// Stored as an int in ButtonStateVisibility: UnselectAll is 0 and ChooseAll is 1, following
	/// declaration order.
	/// </summary>
	protected enum ButtonState
	{
		UnselectAll,
		ChooseAll,
	}

	#endregion Enumerations 

	#region Constructors (2) 

	/// <summary>
	/// Stores the march type used by UpdateCounters to choose which unit class counts as a full
	/// selection.
	/// </summary>
	public WorldSendBlock(Braredex.Vikings.Server.API.MarchType marchType, string prefab = "World/SendBlock") : base(prefab)
	{
		_marchType = marchType;
	}

	/// <summary>
	/// Leaves _marchType at its default enum value.
	/// </summary>
	public WorldSendBlock(string prefab = "World/SendBlock") : base(prefab)
	{
	}

	#endregion Constructors 

	#region Properties (13) 

	/// <summary>
	/// Hint popup shared by the march speed and load bonus icons. UpdateCompetitionBonus and Clean
	/// use it without a null check, so it must exist first.
	/// </summary>
	HintControl _hint;

	public EZData.Property<string> TimeProperty
	{
		get { return _privateTimeProperty; }
	}
	public string Time
	{
		get { return TimeProperty.GetValue(); }
		set { TimeProperty.SetValue(value); }
	}

	public EZData.Property<string> CountProperty
	{
		get { return _privateCountProperty; }
	}
	public string Count
	{
		get { return CountProperty.GetValue(); }
		set { CountProperty.SetValue(value); }
	}

	public EZData.Property<string> CapacityProperty
	{
		get { return _privateCapacityProperty; }
	}
	public string Capacity
	{
		get { return CapacityProperty.GetValue(); }
		set { CapacityProperty.SetValue(value); }
	}

	public EZData.Property<string> TitleProperty
	{
		get { return _privateTitleProperty; }
	}
	public string Title
	{
		get { return TitleProperty.GetValue(); }
		set { TitleProperty.SetValue(value); }
	}

	public EZData.Property<string> SendButtonTextProperty
	{
		get { return _privateSendButtonTextProperty; }
	}
	public string SendButtonText
	{
		get { return SendButtonTextProperty.GetValue(); }
		set { SendButtonTextProperty.SetValue(value); }
	}

	public EZData.Property<UnityEngine.GameObject> SendButtonGameObjectProperty
	{
		get { return _privateSendButtonGameObjectProperty; }
	}
	public UnityEngine.GameObject SendButtonGameObject
	{
		get { return SendButtonGameObjectProperty.GetValue(); }
		set { SendButtonGameObjectProperty.SetValue(value); }
	}

	public EZData.Property<string> ChooseAllButtonTextProperty
	{
		get { return _privateChooseAllButtonTextProperty; }
	}
	public string ChooseAllButtonText
	{
		get { return ChooseAllButtonTextProperty.GetValue(); }
		set { ChooseAllButtonTextProperty.SetValue(value); }
	}

	public EZData.Property<string> CountLabelProperty
	{
		get { return _privateCountLabelProperty; }
	}
	public string CountLabel
	{
		get { return CountLabelProperty.GetValue(); }
		set { CountLabelProperty.SetValue(value); }
	}

	public EZData.Property<string> CapacityLabelProperty
	{
		get { return _privateCapacityLabelProperty; }
	}
	public string CapacityLabel
	{
		get { return CapacityLabelProperty.GetValue(); }
		set { CapacityLabelProperty.SetValue(value); }
	}

	public EZData.Property<string> UnselectAllButtonTextProperty
	{
		get { return _privateUnselectAllButtonTextProperty; }
	}
	public string UnselectAllButtonText
	{
		get { return UnselectAllButtonTextProperty.GetValue(); }
		set { UnselectAllButtonTextProperty.SetValue(value); }
	}

	public EZData.Property<int> ButtonStateVisibilityProperty
	{
		get { return _privateButtonStateVisibilityProperty; }
	}
	public int ButtonStateVisibility
	{
		get { return ButtonStateVisibilityProperty.GetValue(); }
		set { ButtonStateVisibilityProperty.SetValue(value); }
	}

	/// <summary>
	/// Last selected unit count passed to UpdateCounters; it is compared against city totals to
	/// pick the button state.
	/// </summary>
	public int LastCount { get; protected set; }

	public int LastCapacity { get; protected set; }

	/// <summary>
	/// Capacity before competition bonuses, shown in the load bonus hint.
	/// </summary>
	public int LastCapacityWithoutBonuse { get; protected set; }

	public EZData.Property<bool> CompetitionBonusMarchLoadProperty
	{
		get { return _privateCompetitionBonusMarchLoadProperty; }
	}
	public bool CompetitionBonusMarchLoad
	{
		get { return CompetitionBonusMarchLoadProperty.GetValue(); }
		set { CompetitionBonusMarchLoadProperty.SetValue(value); }
	}

	public EZData.Property<bool> CompetitionBonusMarchSpeedProperty
	{
		get { return _privateCompetitionBonusMarchSpeedProperty; }
	}
	public bool CompetitionBonusMarchSpeed
	{
		get { return CompetitionBonusMarchSpeedProperty.GetValue(); }
		set { CompetitionBonusMarchSpeedProperty.SetValue(value); }
	}

	#endregion Properties 

	#region Methods (11) 

	// Public Methods (3) 

	public void ChooseAllClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);

		if (ChooseAll != null)
		{
			ChooseAll();
		}

		// The state flips even when no handler is attached, so the toggle always alternates after
		// each click.
		ButtonStateVisibility = (int)ButtonState.UnselectAll;
	}

	public void UnselectAllClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);

		if (UnselectAll != null)
		{
			UnselectAll();
		}

		ButtonStateVisibility = (int)ButtonState.ChooseAll;
	}

	public void SendClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);

		if (Send != null)
		{
			Send();
		}
	}

	#endregion Methods 
	
	/// <summary>
	/// Clears the events so the block holds no references to the owner's handlers after cleanup.
	/// </summary>
	public override void Clean()
	{
		base.Clean();

		CoreBase.Game.CompetitionsManager.Changed -= CompetitionsChangedHandler;
		
		ChooseAll = null;
		UnselectAll = null;
		Send = null;

		_hint.Clean();
	}

	#region Methods (10) 

	protected override void CreateControls()
	{
		base.CreateControls();

		// Starts at zero seconds, with the localized seconds suffix appended to the digit.
		Time = 0 + Language.Common.Timer_Second;
		ButtonStateVisibility = (int)ButtonState.ChooseAll;
		_hint = new HintControl(Parent.Instance, 50);

		// UpdateCompetitionBonus needs the hint created above, since it registers targets on it
		// unconditionally.
		UpdateCompetitionBonus();
		CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;
	}

	/// <summary>
	/// Records the latest selection totals and refreshes every label. The caller's maxCount is
	/// replaced by the city's march unit limit, so only that limit is used. Nothing happens while
	/// no panel data is set.
	/// </summary>
	public virtual void UpdateCounters(int deltaCount, int deltaCapacity, int maxCount, int deltaCapacityWithoutBonuse)
	{
		if (Data == null)
		{
			return;
		}

		LastCount = deltaCount;
		LastCapacity = deltaCapacity;
		LastCapacityWithoutBonuse = deltaCapacityWithoutBonuse;

		var maxUnitsInCity = DataHelper.GetMaxMarchUnit(Data.CityId);
		maxCount = maxUnitsInCity;

		SendButtonText = Language.Common.Send;
		ChooseAllButtonText = Language.Common.SelectAll;
		UnselectAllButtonText = Language.Common.RemoveSelected;
		CountLabel = Language.Attack_Dialog.Number;
		// Gold locations get a gold-specific capacity label.
		CapacityLabel = DataHelper.IsGoldLocation(Data.WorldLocation.Data.Type) ? Language.Attack_Dialog.GoldCapacity : Language.Attack_Dialog.Capacity;

		// Resolved once and then reused for every later update.
		if (_helper == null)
		{
			_helper = IoCSetup.Resolve<IWorldSendBlockHelper>();
		}
		
		Count = _helper.GetCountText(LastCount, maxCount);
		Capacity = Helper.FormatNumberWithSeparator(LastCapacity);
		Title = Language.Attack_Dialog.FormationOfTroop;

		// A limit of 0 is raised to 1, so an empty selection never counts as full. With a limit of
		// 50 and 50 units selected, the unselect state is chosen without checking unit classes.
		if (LastCount >= UnityEngine.Mathf.Max(maxCount, 1))
		{
			ButtonStateVisibility = (int)ButtonState.UnselectAll;
		}
		else
		{
			// Below the limit, the state depends on whether every unit of the class relevant to
			// the march type is already selected.
			switch (_marchType)
			{
				case (Braredex.Vikings.Server.API.MarchType.Occupation):
					SwitchButtonStateVisibility(Braredex.Vikings.Server.API.Dictionary.UnitClass.Base);
					break;
				case (Braredex.Vikings.Server.API.MarchType.Scout):
					SwitchButtonStateVisibility(Braredex.Vikings.Server.API.Dictionary.UnitClass.Siege);
					break;
				default:
					SwitchButtonStateVisibility(Braredex.Vikings.Server.API.Dictionary.UnitClass.Ballista);
					break;
			}
		}
	}

	// Protected Methods (1) 

	protected void SwitchButtonStateVisibility(Braredex.Vikings.Server.API.Dictionary.UnitClass unitClass)
	{
		// Occupation counts all units in the city and ignores unitClass; other march types count
		// only units of the given class. For example, with 40 such units, selecting 40 gives
		// UnselectAll and 39 gives ChooseAll.
		var count = _marchType == Braredex.Vikings.Server.API.MarchType.Occupation
			? DataHelper.GetUnitsInCityCount(Data.CityId)
			: DataHelper.GetUnitsInCityCountByUnitClass(unitClass, Data.CityId);

		if (LastCount >= count)
		{
			ButtonStateVisibility = (int)ButtonState.UnselectAll;
		}
		else
		{
			ButtonStateVisibility = (int)ButtonState.ChooseAll;
		}
	}

	public void UpdateTime(int time)
	{
		// Takes whole seconds and formats them with a space separator.
		Time = Helper.SecondsToString(time, " ");
	}

	#endregion Methods 
	#region Fields (8) 

	/// <summary>
	/// Set only by the first constructor and read when choosing the unit class for the button
	/// state.
	/// </summary>
	private Braredex.Vikings.Server.API.MarchType _marchType;

	/// <summary>
	/// Travel time without competition bonuses, set by UpdateTimeWithoutCompetitionBonuse and shown
	/// in the speed bonus hint.
	/// </summary>
	int _timeWithoutCompetitionBonuse;

	private readonly EZData.Property<string> _privateTimeProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateCapacityProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateSendButtonTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<UnityEngine.GameObject> _privateSendButtonGameObjectProperty = new EZData.Property<UnityEngine.GameObject>();
	private readonly EZData.Property<string> _privateChooseAllButtonTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateCountLabelProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateCapacityLabelProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateUnselectAllButtonTextProperty = new EZData.Property<string>();
	private readonly EZData.Property<int> _privateButtonStateVisibilityProperty = new EZData.Property<int>();
	private readonly EZData.Property<bool> _privateCompetitionBonusMarchLoadProperty = new EZData.Property<bool>();
	private readonly EZData.Property<bool> _privateCompetitionBonusMarchSpeedProperty = new EZData.Property<bool>();

	/// <summary>
	/// Lazily resolved formatter for the count text; it stays null until the first UpdateCounters
	/// call with panel data.
	/// </summary>
	private IWorldSendBlockHelper _helper;

	#endregion Fields 

	private void CompetitionsChangedHandler()
	{
		UpdateCompetitionBonus();
	}



	/// <summary>
	/// Passed as the click callback for hint slot 1. It builds the text at click time from the
	/// current march-time bonus and the stored unbonused time.
	/// </summary>
	public void MarshTimeBonusClick()
	{
		var bonuseValue = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.MarchTime);
		var data = new PanelData();
		data.Set("text", "[FFE49C]" + Helper.SecondsToString(_timeWithoutCompetitionBonuse, " ") + "[-][FEDF03] - " + Helper.FormatPercent(bonuseValue.ToString()) + "[-]");
		_hint.SetData(data);
	}

	/// <summary>
	/// Callback for hint slot 2. It shows the unbonused capacity from the last UpdateCounters call
	/// plus the current capacity bonus percent.
	/// </summary>
	public void MarshLoadBonusClick()
	{
		var bonuseValue = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.Capacity);
		var data = new PanelData();
		data.Set("text", "[FFE49C]" + Helper.FormatNumberWithSeparator(LastCapacityWithoutBonuse) + "[-][FEDF03] + " + Helper.FormatPercent(bonuseValue.ToString()) + "[-]");
		_hint.SetData(data);	
	}

	private void UpdateCompetitionBonus()
	{
		var bonusValue = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.MarchTime);
		// The speed icon needs a finished forced tutorial and a positive march-time bonus.
		CompetitionBonusMarchSpeed = TutorialManager.Instance.ForceTutorialFinished && bonusValue > 0;

		// The march type is read from the panel data under "marchType", not from the _marchType
		// field. Scout and Occupation marches never show the load bonus.
		var marchType = Data.Get<Braredex.Vikings.Server.API.MarchType>("marchType");
		var capacityBonus = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.Capacity);
		CompetitionBonusMarchLoad = TutorialManager.Instance.ForceTutorialFinished &&
		                            (marchType != Braredex.Vikings.Server.API.MarchType.Scout && marchType != Braredex.Vikings.Server.API.MarchType.Occupation && capacityBonus > 0);


		// Child objects are located by name under this block's instance, so these names must match
		// the prefab hierarchy.
		var gobjMarchSpeedTooltip = Instance.transform.Find("CompetitionBonusMarchSpeed").gameObject;
		var gobjMarchLoadTooltip = Instance.transform.Find("CompetitionBonusMarchLoad").gameObject;
		var gobjMarchSpeed = Instance.transform.Find("CompetitionBonusMarchSpeedIcon").gameObject;
		var gobjMarchLoad = Instance.transform.Find("CompetitionBonusMarchLoadIcon").gameObject;
		// Slots 1 and 2 keep the two bonus hints separate, so each can be registered or removed on
		// its own when competitions change.
		if (CompetitionBonusMarchSpeed)
		{
			_hint.RegisterTarget(gobjMarchSpeed, gobjMarchSpeedTooltip, this, MarshTimeBonusClick, null, 5f, 1);
		}
		else
		{
			_hint.UnregisterTarget(1);
		}
		if (CompetitionBonusMarchLoad)
		{
			_hint.RegisterTarget(gobjMarchLoad, gobjMarchLoadTooltip, this, MarshLoadBonusClick, null, 5f, 2);
		}
		else
		{
			_hint.UnregisterTarget(2);
		}
	}

	public void UpdateTimeWithoutCompetitionBonuse(int time)
	{
		// Only stores the value; it is displayed the next time the speed bonus hint is opened.
		_timeWithoutCompetitionBonuse = time;
	}
}
