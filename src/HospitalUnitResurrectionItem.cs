/*
 * Shows one unit type in the resurrection list, with a slider that picks how many to resurrect,
 * that unit's price and the price of the selected amount. The constructor looks up the unit and
 * stores the maximum count. CreateControls fills the row, computes the prices, sets up the slider
 * and subscribes to keyboard and competition changes. Each slider change reruns UpdateUnits, which
 * updates both price texts and raises UnitsValueChanged. Clean undoes both subscriptions, releases
 * this unit's hint targets and stops any keyboard coroutine.
 */
using System.Collections;
using EZData;
using UnityEngine;

/// <summary>
/// Block HospitalResurrectUnitItem
/// </summary>
public class HospitalUnitResurrectionItem : BaseBlock
{
	#region EZ Events

	/// <summary>
	/// Occurs when UnitsValueChanged.
	/// </summary>
	public event Parameter2Handler<Braredex.Vikings.Server.API.Dictionary.UnitId, int> UnitsValueChanged;

	/// <summary>
	/// Occurs when ThumbPressChanged.
	/// </summary>
	public event ParameterHandler<bool> ThumbPressChanged;
	#endregion

	#region Private fields
	private bool _isUpdateByInput;
	private bool _isUpdateBySlider;

	protected readonly DictionaryInfo.Unit _unit;
	/// <summary>
	/// Fetched in CreateControls and protected so derived rows can register hints on it; it stays
	/// null if the unit lookup failed.
	/// </summary>
	protected HintControl _hint;
	private int _maxRecoverUnitsNumber;

	private IEnumerator _keyboardVisibleCoroutine;
	#endregion

	#region EZ Properties
	private readonly Property<string> _privateNameProperty = new Property<string>();
	public Property<string> NameProperty { get { return _privateNameProperty; } }
	///<summary>
	/// Property is type "System.String"
	///</summary>
	public string Name
	{
		get { return NameProperty.GetValue(); }
		set { NameProperty.SetValue(value); }
	}

	private readonly Property<Texture2D> _privateUnitIconProperty = new Property<Texture2D>();
	public Property<Texture2D> UnitIconProperty { get { return _privateUnitIconProperty; } }
	///<summary>
	/// Property is type "Texture2D"
	///</summary>
	public Texture2D UnitIcon
	{
		get { return UnitIconProperty.GetValue(); }
		set { UnitIconProperty.SetValue(value); }
	}

	private readonly Property<string> _privateUnitPriceProperty = new Property<string>();
	public Property<string> UnitPriceProperty { get { return _privateUnitPriceProperty; } }
	///<summary>
	/// Property is type "System.String"
	///</summary>
	public string UnitPrice
	{
		get { return UnitPriceProperty.GetValue(); }
		set { UnitPriceProperty.SetValue(value); }
	}

	private readonly Property<string> _privateSelectedUnitsPriceProperty = new Property<string>();
	public Property<string> SelectedUnitsPriceProperty { get { return _privateSelectedUnitsPriceProperty; } }
	///<summary>
	/// Property is type "System.String"
	///</summary>
	public string SelectedUnitsPrice
	{
		get { return SelectedUnitsPriceProperty.GetValue(); }
		set { SelectedUnitsPriceProperty.SetValue(value); }
	}

	private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
	public Property<Texture2D> ImageProperty { get { return _privateImageProperty; } }
	///<summary>
	/// Property is type "UnityEngine.Texture"
	///</summary>
	public Texture2D Image
	{
		get { return ImageProperty.GetValue(); }
		set { ImageProperty.SetValue(value); }
	}

	private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
	public Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
	///<summary>
	/// Property is type "System.Boolean"
	///</summary>
	public bool ClickEffectEnable
	{
		get { return ClickEffectEnableProperty.GetValue(); }
		set { ClickEffectEnableProperty.SetValue(value); }
	}
    
    private readonly Property<bool> _privateCompetitionBonusProperty = new Property<bool>();
    public Property<bool> CompetitionBonusProperty { get { return _privateCompetitionBonusProperty; } }
    ///<summary>
    /// Property is type "System.Boolean"
    ///</summary>
    public bool CompetitionBonus
    {
        get { return CompetitionBonusProperty.GetValue(); }
        set { CompetitionBonusProperty.SetValue(value); }
    }

    private readonly Property<string> _privateTierProperty = new Property<string>();
	public Property<string> TierProperty { get { return _privateTierProperty; } }
	///<summary>
	/// Property is type "System.String"
	///</summary>
	public string Tier
	{
		get { return TierProperty.GetValue(); }
		set { TierProperty.SetValue(value); }
	}
	#endregion

	#region variables
	public readonly VariableContext<SliderContext> SliderEzVariableContext = new
			VariableContext<SliderContext>(null);
	#endregion

	#region public properties
	public SliderContext Slider
	{
		get { return SliderEzVariableContext.Value; }
		set { SliderEzVariableContext.Value = value; }
	}
	public Braredex.Vikings.Server.API.Dictionary.UnitId UnitId { get { return _unit.Id; } }

	public bool IsLimit { get; set; }

	/// <summary>
	/// Changing the maximum after the slider exists resets the selection to zero; during
	/// construction only the field is set.
	/// </summary>
	public int MaxRecoverUnitsNumber
	{
		get { return _maxRecoverUnitsNumber; }
		set
		{
			_maxRecoverUnitsNumber = value;
			if (Slider != null) UpdateSlider(selectedUnits:0);
		}
	}
	#endregion

	/// <summary>
	/// Primary constructor, you should not instantiate this instance directly.
	/// Use <see cref="UiManager.CreateBlock{T}">UiManager.CreateBlock&lt;T&gt;</see>
	/// instead.
	/// </summary>
	public HospitalUnitResurrectionItem(Braredex.Vikings.Server.API.Dictionary.UnitId unitId, int count)
		: base("BuildingsPanel/Hospital/HospitalResurrectUnitItem")
	{
		// TryGetValue leaves _unit null for an unknown id, and CreateControls checks for that.
		CoreBase.Game.Dictionary.Units.TryGetValue(unitId, out _unit);
		MaxRecoverUnitsNumber = count;
	}

	protected void UpdateUnits()
	{
		// The row shows the price with bonuses; for example, 12.5 per unit with 4 selected gives a
		// selected price of 50.
		UnitPrice = Helper.FormatNumberWithSeparator(DataHelper.GetUpgradeMoneyForResurrectionWithBonuses(_unit));
		// Before the slider exists the selected count counts as zero, so the first call from
		// CreateControls shows a selected price of 0.
		double price = DataHelper.GetUpgradeMoneyForResurrectionWithBonuses(_unit) * (Slider != null ? Slider.SelectedCount : 0);
		SelectedUnitsPrice = Helper.FormatNumberWithSeparator(price);

		if (UnitsValueChanged != null)
		{
			UnitsValueChanged(_unit.Id, Slider.SelectedCount);
		}
	}

	protected override void CreateControls()
	{
		if(_unit == null)
		{
			Clean();
		} 
		else
		{
			base.CreateControls();
			// The hint must be fetched before UpdateCompetitionBonus and before any derived
			// override of SetUnitImage that may use it.
			_hint = Data.Get<HintControl>("hint");
			SetUnitImage(_unit);

			Name = (string)Language.Units.Name[(int)_unit.Id];
			IsLimit = false;

			_isUpdateByInput = true;

			KeyboardWrapper.Instance.VisibleChanged += KeyboardVisibleChangedHandler;

			UpdateUnits();
			UpdateSlider();
            UpdateCompetitionBonus();

            if(_unit.Tier != Braredex.Vikings.Server.API.Dictionary.UnitTier.Tier0)
			{
				Tier = ((int)_unit.Tier).ToString();
			}
            // Subscribed last and removed in Clean; a row that is not cleaned stays subscribed to
            // the game-wide competitions manager.
            CoreBase.Game.CompetitionsManager.Changed += CompetitionChangedHandler;
		}
	}

	private void UpdateSlider(int selectedUnits = 0)
	{
		Slider = Slider ?? new SliderContext();
		Slider.Init(
			selectedUnits: selectedUnits,
			maxUnits: _maxRecoverUnitsNumber,
			type: 0,
			owner: this,
			onUnitsChanged: UpdateUnits);
	}

	protected virtual void SetUnitImage(DictionaryInfo.Unit unit)
	{
		SetImage(ImageProperty, DataHelper.GetUnitIcon(unit));
	}

	public override void Clean()
	{
		base.Clean();
        CoreBase.Game.CompetitionsManager.Changed -= CompetitionChangedHandler;
        // Both checks are needed because Clean also runs from the null-unit branch, before _hint
        // is set. Each unit releases two hint ids, for example unit 7 releases 7 and 10007.
        if (_hint != null && _unit != null)
        {
            _hint.UnregisterTarget((int)_unit.Id);
            _hint.UnregisterTarget(10000 + (int)_unit.Id);
        }
        if (Slider != null) Slider.Dispose();
		UnitsValueChanged = null;

		KeyboardWrapper.Instance.VisibleChanged -= KeyboardVisibleChangedHandler;

		if (_keyboardVisibleCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(_keyboardVisibleCoroutine);
		}
		_keyboardVisibleCoroutine = null;

	}

	private void KeyboardVisibleChangedHandler(bool v)
	{
		if (!Instance || !Instance.activeInHierarchy)
		{
			return;
		}
		var field = Instance.GetComponentInChildren<UIInputEx>();
		if (!field)
		{
			CoreBase.LogWarning("Failed to fint UIInputEx");
			return;
		}
		if (UIInputEx.selection != field)
		{
			return;
		}

		var listBox = FindParent<ListBox>();
		if (listBox == null)
		{
			CoreBase.LogWarning("Failed to find parent ListBox");
			return;
		}

		listBox.AllowAnyScrollPosition = v;

		if (_keyboardVisibleCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(_keyboardVisibleCoroutine);
		}
		_keyboardVisibleCoroutine = null;

		if (!v)
		{
			return;
		}
		// The coroutine is assigned inside the call so the field holds the same instance that was
		// started and can be stopped later.
		PanelManager.Instance.StartCoroutine(
			_keyboardVisibleCoroutine = Helper.KeyboardShowCoroutine(listBox, field.transform));
	}

    private void CompetitionChangedHandler()
    {
        UpdateCompetitionBonus();
    }

    /// <summary>
    /// The per-unit hint shows the price from GetUpgradeMoneyForResurrection next to the current
    /// bonus percentage, in colour markup.
    /// </summary>
    protected void BonusUnitClick()
    {
        int percent = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.HospitalLive_Or_Die);
        PanelData panelData = new PanelData();
        panelData.Set("text", "[FFE49C]" + Helper.FormatNumberWithSeparator(DataHelper.GetUpgradeMoneyForResurrection(_unit)) + "[-][FEDF03] - " + 
            Helper.FormatPercent(percent.ToString()) + "[-]");
        _hint.SetData(panelData);
    }

    protected void BonusTotalClick()
    {
        PanelData panelData = new PanelData();

        int percent = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.HospitalLive_Or_Die);
        // Same text as the per-unit hint but multiplied by the slider's current count.
        panelData.Set("text", "[FFE49C]" + Helper.FormatNumberWithSeparator(DataHelper.GetUpgradeMoneyForResurrection(_unit) * Slider.SelectedCount) + "[-][FEDF03] - " +
            Helper.FormatPercent(percent.ToString()) + "[-]");
        _hint.SetData(panelData);
    }

    /// <summary>
    /// Virtual so derived rows can also show or hide their bonus hints; the base version only sets
    /// the flag, with the same tutorial and positive-percentage rule as the summary block.
    /// </summary>
    protected virtual void UpdateCompetitionBonus()
    {
        int value = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(Braredex.Vikings.Server.API.BonusType.HospitalLive_Or_Die);
        CompetitionBonus = TutorialManager.Instance.ForceTutorialFinished && value > 0;
    }
}
