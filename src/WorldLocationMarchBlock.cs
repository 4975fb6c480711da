/// <summary>
/// Shows the progress of the player's troops mining a world location: a progress slider, the amount
/// gathered so far against the march's mining capacity, the remaining time, and an optional
/// competition bonus icon with a hint. UpdateData runs on every control refresh and on every frame.
/// It derives all shown values from the staying march found at the location's point for the
/// dialog's city. CreateControls builds the hint and computes the bonus before subscribing to the
/// competitions manager's Changed event, and Clean removes that subscription, so the two must stay
/// paired.
/// </summary>
public class WorldLocationMarchBlock : DialogControl
{
	#region Constructors (1) 

	public WorldLocationMarchBlock() : base("World/LocationMarchBlock")
	{
	}

	#endregion Constructors 

	#region Properties (6) 

	/// <summary>
	/// Competition mining-speed bonus percent, forced to zero for gold locations. It is recomputed
	/// whenever competitions change and is read every frame to build the hint text.
	/// </summary>
	private int _competitionMiningSpeed;

	private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
	public EZData.Property<string> TextProperty
	{
		get { return _privateTextProperty; }
	}
	public string Text
	{
		get { return TextProperty.GetValue(); }
		set { TextProperty.SetValue(value); }
	}

	private readonly EZData.Property<int> _privateCurrentResourcesProperty = new EZData.Property<int>();
	public EZData.Property<int> CurrentResourcesProperty
	{
		get { return _privateCurrentResourcesProperty; }
	}
	public int CurrentResources
	{
		get { return CurrentResourcesProperty.GetValue(); }
		set { CurrentResourcesProperty.SetValue(value); }
	}

	private readonly EZData.Property<int> _privateMaxResourcesProperty = new EZData.Property<int>();
	public EZData.Property<int> MaxResourcesProperty
	{
		get { return _privateMaxResourcesProperty; }
	}
	public int MaxResources
	{
		get { return MaxResourcesProperty.GetValue(); }
		set { MaxResourcesProperty.SetValue(value); }
	}

	private readonly EZData.Property<float> _privateSliderValueProperty = new EZData.Property<float>();
	public EZData.Property<float> SliderValueProperty
	{
		get { return _privateSliderValueProperty; }
	}
	public float SliderValue
	{
		get { return SliderValueProperty.GetValue(); }
		set { SliderValueProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privateTimeTextProperty = new EZData.Property<string>();
	public EZData.Property<string> TimeTextProperty
	{
		get { return _privateTimeTextProperty; }
	}
	public string TimeText
	{
		get { return TimeTextProperty.GetValue(); }
		set { TimeTextProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateCompetitionBonusTimeProperty = new EZData.Property<bool>();
	public EZData.Property<bool> CompetitionBonusTimeProperty
	{
		get { return _privateCompetitionBonusTimeProperty; }
	}
	public bool CompetitionBonusTime
	{
		get { return CompetitionBonusTimeProperty.GetValue(); }
		set { CompetitionBonusTimeProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privateCompetitionBonusTimeValueProperty = new EZData.Property<string>();
	public EZData.Property<string> CompetitionBonusTimeValueProperty
	{
		get { return _privateCompetitionBonusTimeValueProperty; }
	}
	public string CompetitionBonusTimeValue
	{
		get { return CompetitionBonusTimeValueProperty.GetValue(); }
		set { CompetitionBonusTimeValueProperty.SetValue(value); }
	}
	/// <summary>
	/// Hint popup for the bonus icon. UpdateData and Clean use it without a null check, so
	/// CreateControls must have created it before they run.
	/// </summary>
	HintControl _hint;

	#endregion Properties 

	#region Methods (4) 

	// Public Methods (1) 

	public override void Clean()
	{
		base.Clean();
		_hint.Clean();
		// Must mirror the subscription made in CreateControls, or the manager keeps calling the
		// handler on a cleaned block.
		CoreBase.Game.CompetitionsManager.Changed -= CompetitionsChangedHandler;
	}
	// Protected Methods (3) 

	protected override void CreateControls()
	{
		base.CreateControls();
		// Created before UpdateCompetitionBonus runs, because that method only registers the bonus
		// icon as a hint target when the hint already exists.
		_hint = new HintControl(Parent.Instance, 20);
		UpdateCompetitionBonus();
		// Subscribed after the first bonus computation; later competition changes recompute the
		// bonus through CompetitionsChangedHandler.
		CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;
	}
	
	protected override void UpdateControls()
	{
		base.UpdateControls();
		UpdateData();
	}

	protected override void FrameUpdate()
	{
		base.FrameUpdate();
		// Refreshing every frame lets the slider and countdown advance without any new panel data.
		UpdateData();
	}

	// Private Methods (1) 

	private void UpdateData()
	{
		// While no panel data is set, nothing is shown or changed.
		if(Data == null)
		{
			return;
		}

		var wl = Data.WorldLocation;

		// Looks up the march staying at this location's point for the dialog's city. The block is
		// shown for the player's own resource location even without such a march, and otherwise
		// only when the march exists.
		var _march = DataHelper.GetMarchByPoint(wl.Data.Point, Data.CityId, Braredex.Vikings.Server.API.MarchDirection.Stay);		
		if(CoreBase.Game.KingdomManager.IsMyResourceLocation (wl, Data.CityId))
		{
			Visible = true;
		}else{
			Visible = _march != null;
		}

		if(!Visible)
		{
			return;
		}

		// A visible block with no staying march keeps whatever values it last displayed.
		if(_march == null)
		{
			return;
		}

		var timeLeft = _march.RemainingTime;

		// Clamped so an overdue march reads as finished: a remaining time of -3 becomes 0, giving
		// a full slider.
		if(timeLeft < 0)
		{
			timeLeft = 0;
		}

		// Elapsed fraction of the march. With 25 of 100 seconds left this gives 0.75; with a
		// mining capacity of 2000, the gathered amount shown is then 1500 of 2000.
		SliderValue = (_march.TotalTime - timeLeft) / _march.TotalTime;
		Text = Language.Locations_Dialog.ResourceProductionInProgress;
		CurrentResources = (int)(SliderValue * (float)_march.MiningCapacity);
		MaxResources = _march.MiningCapacity;

		// The remaining time is rounded to whole seconds and appended in parentheses after the
		// amounts.
		var extra = " (" + Helper.SecondsToString(UnityEngine.Mathf.RoundToInt(timeLeft), " ") + ")";

		TimeText = Helper.FormatNumberWithSeparator(CurrentResources) + " / " + Helper.FormatNumberWithSeparator(MaxResources) + extra;

		var data = new PanelData();
		// The hint text is rebuilt each frame from the current bonus percent, inserted into the
		// localized template between colour tags.
		data.Set("text", string.Format("[FFE49C]" + Language.Common.TimeDicreasedOn, "[-][FEDF03]" + Helper.FormatPercent(_competitionMiningSpeed.ToString()) + "[-]"));
		_hint.SetData(data);
	}

	private void UpdateCompetitionBonus()
	{
		// Gold locations get no mining-speed bonus. Other locations take the combined current
		// competition bonus value for location mining.
		_competitionMiningSpeed = DataHelper.IsGoldLocation(Data.WorldLocation.Data.Type) ? 0 : CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.MarchTimeLocationMining);
		// The icon is flagged only when the forced tutorial is finished and the bonus is positive.
		CompetitionBonusTime = TutorialManager.Instance.ForceTutorialFinished && _competitionMiningSpeed > 0;
		// Shown with a leading minus, so a bonus of 15 becomes a minus sign followed by the
		// formatted 15 percent.
		CompetitionBonusTimeValue = string.Format("-{0}", Helper.FormatPercent(_competitionMiningSpeed.ToString()));

		var gobjMiningSpeed = Instance.transform.Find("background/Progress/CompetitionBonusTime").gameObject;
		var gobjMiningSpeedTooltip = Instance.transform.Find("background/Progress/Timer").gameObject;
		// Hint slot 1 carries the bonus icon and the timer object while the bonus is shown, and is
		// unregistered otherwise. This lets a later competition change remove it again.
		if (_hint != null)
		{
			if (CompetitionBonusTime && gobjMiningSpeed != null && gobjMiningSpeedTooltip != null)
			{
				_hint.RegisterTarget(gobjMiningSpeed, gobjMiningSpeedTooltip, this, null, null, 5f, 1);
			}
			else
			{
				_hint.UnregisterTarget(1);
			}
		}
	}

	/// <summary>
	/// Re-evaluates the bonus whenever the competitions manager reports a change.
	/// </summary>
	private void CompetitionsChangedHandler()
	{
		UpdateCompetitionBonus();
	}

	#endregion Methods 
}
