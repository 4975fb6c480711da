/*
 * Drives the hospital's resurrection summary block, holding the units the player picked and
 * showing their count, their gold price and how full the hospital is. A caller passes the current
 * selection to UpdateBlock, which rebuilds the private unit map and sets the bound properties. The
 * buttons then work from that map. SelectAllClick raises one of two events, DonateImproveClick
 * checks the queue and the player's gold before sending the resurrection request, and a
 * competition-bonus hint reports the bonus. CreateControls must run before UpdateBlock or Clean,
 * because it creates the map and fetches the hint control.
 */
using System.Collections.Generic;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public abstract class HospitalResurrectBlock : DynamicControl
{
	#region event handlers
	public event EmptyHandler SelectAllUnitsChanged;
	public event EmptyHandler RemoveAllUnitsChanged;
	#endregion

	#region private fields
	/// <summary>
	/// Unit id to count, holding only the non-zero entries from the last UpdateBlock; this map is
	/// what gets sent to the server.
	/// </summary>
	private Dictionary<UnitId, int> _recoveredUnits;
	private HintControl _hint;

	private int _selectedUnitsNumber;
	/// <summary>
	/// Rounded-up sum of the per-unit prices from GetUpgradeMoneyForResurrectionWithBonuses; it is
	/// shown to the player and compared with their gold.
	/// </summary>
	private int _donatePrice;
	/// <summary>
	/// Rounded-up sum of the per-unit prices from GetUpgradeMoneyForResurrection; only the
	/// competition-bonus hint text shows it.
	/// </summary>
	private int _donatePriceWithBonus;
	#endregion

	#region public properties
	#region EZ Properties
	private readonly Property<string> _privateDonatePriceProperty = new Property<string>();
	public Property<string> DonatePriceProperty { get { return _privateDonatePriceProperty; } }
	///<summary>
	/// Property is type "System.String"
	///</summary>
	public string DonatePrice
	{
		get { return DonatePriceProperty.GetValue(); }
		set { DonatePriceProperty.SetValue(value); }
	}

	private readonly Property<string> _privateSelectedUnitsTextProperty = new Property<string>();
	public Property<string> SelectedUnitsTextProperty { get { return _privateSelectedUnitsTextProperty; } }
	///<summary>
	/// Property is type "System.String"
	///</summary>
	public string SelectedUnitsText
	{
		get { return SelectedUnitsTextProperty.GetValue(); }
		set { SelectedUnitsTextProperty.SetValue(value); }
	}

	private readonly Property<int> _privateSelectedUnitsProperty = new Property<int>();
	public Property<int> SelectedUnitsProperty { get { return _privateSelectedUnitsProperty; } }
	///<summary>
	/// Property is type "System.Int32"
	///</summary>
	public int SelectedUnits
	{
		get { return SelectedUnitsProperty.GetValue(); }
		set { SelectedUnitsProperty.SetValue(value); }
	}

	private readonly Property<string> _privateTotalUnitsTextProperty = new Property<string>();
	public Property<string> TotalUnitsTextProperty { get { return _privateTotalUnitsTextProperty; } }
	///<summary>
	/// Property is type "System.String"
	///</summary>
	public string TotalUnitsText
	{
		get { return TotalUnitsTextProperty.GetValue(); }
		set { TotalUnitsTextProperty.SetValue(value); }
	}

	/// <summary>
	/// When true, the select-all button adds units; when false, it removes them. UpdateBlock sets
	/// it to true while the selection is below capacity.
	/// </summary>
	private readonly Property<bool> _privateIsSelectAllVisibilityProperty = new Property<bool>();
	public Property<bool> IsSelectAllVisibilityProperty { get { return _privateIsSelectAllVisibilityProperty; } }
	///<summary>
	/// Property is type "System.Boolean"
	///</summary>
	public bool IsSelectAllVisibility
	{
		get { return IsSelectAllVisibilityProperty.GetValue(); }
		set { IsSelectAllVisibilityProperty.SetValue(value); }
	}

	private readonly Property<float> _privateSelectedScrollValueProperty = new Property<float>();
	public Property<float> SelectedScrollValueProperty { get { return _privateSelectedScrollValueProperty; } }
	///<summary>
	/// Property is type "System.Single"
	///</summary>
	public float SelectedScrollValue
	{
		get { return SelectedScrollValueProperty.GetValue(); }
		set { SelectedScrollValueProperty.SetValue(value); }
	}

	private readonly Property<float> _privateTotalScrollValueProperty = new Property<float>();
	public Property<float> TotalScrollValueProperty { get { return _privateTotalScrollValueProperty; } }
	///<summary>
	/// Property is type "System.Single"
	///</summary>
	public float TotalScrollValue
	{
		get { return TotalScrollValueProperty.GetValue(); }
		set { TotalScrollValueProperty.SetValue(value); }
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
    
	#endregion
	#endregion

	#region constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="HospitalResurrectBlock" /> class.
	/// Do not instantiate this instance directly. Use <see cref="UiManager.CreateBlock{T}" />
	/// instead.
	/// </summary>
	public HospitalResurrectBlock()
	: base("BuildingsPanel/Hospital/HospitalResurrectBlock")
	{
	}
	#endregion

	#region methods
	protected override void CreateControls()
	{
		base.CreateControls();
		// The map is created here and not in the constructor, so UpdateBlock and Clean depend on
		// this method having run first.
		_recoveredUnits = new Dictionary<UnitId, int>();
		_hint = Data.Get<HintControl>("hint");
		IsSelectAllVisibility = true;
	}

	/// <summary>
	/// Adds up each resource over all selected units, then compares each total with the city's
	/// stock. The buy panel opens once, for the first resource that falls short, and gets the
	/// per-unit recovery data. If there is enough of everything, nothing happens.
	/// </summary>
	private void OpenResourceHandler()
	{
        Dictionary<UnitId, DictionaryInfo.RecoveryUnitObtainsData> recoveryUnitObtainsData = new Dictionary<UnitId, DictionaryInfo.RecoveryUnitObtainsData>();
        Dictionary<ResourceType, long> resources = new Dictionary<ResourceType, long>();

        foreach (KeyValuePair<UnitId, int> recoveredUnit in _recoveredUnits)
        {
            DictionaryInfo.RecoveryUnitObtainsData recoveryData = new DictionaryInfo.RecoveryUnitObtainsData(CoreBase.Game.Dictionary.Units[recoveredUnit.Key], recoveredUnit.Value);
            recoveryUnitObtainsData.Add(recoveredUnit.Key, recoveryData);

            foreach (KeyValuePair<ResourceType, long> valuePair in recoveryData.Resources)
            {
                // Several units can need the same resource, so their amounts add up under one key
                // instead of clashing in Add.
                if(resources.ContainsKey(valuePair.Key))
                {
                    resources[valuePair.Key] += valuePair.Value;
                }
                else
                {
                    resources.Add(valuePair.Key, valuePair.Value);
                }
            }
        }

        foreach (KeyValuePair<ResourceType, long> resourceType in resources)
        {
            if (resourceType.Value <= DataHelper.GetResourceCount(resourceType.Key, Data.CityId))
            {
                continue;
            }

            PanelManager.OpenResourceBuyPanel(Data.CityId, recoveryUnitObtainsData);
            return;
        }
	}

	#endregion

	#region public methods
	public override void Clean()
	{
		base.Clean();
		// Hint target 0 is the same id that UpdateBlock unregisters when no bonus applies.
		_hint.UnregisterTarget(0);
		_recoveredUnits.Clear();
	}
	#endregion

	#region events processing
	public void SelectAllClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
		// The flag reflects whether the selection is below capacity, so one button both fills and
		// empties the selection.
		if(IsSelectAllVisibility)
		{
			if (SelectAllUnitsChanged != null) SelectAllUnitsChanged();
		}
		else
		{
			if (RemoveAllUnitsChanged != null) RemoveAllUnitsChanged();
		}
	}

	public void DonateImproveClick()
	{
		// если есть юниты в очереди на воскрешение - то нужно ждать, пока все юниты будут воскрешены и тогда разрешать воскрешение юнитов
		if(CoreBase.Game.User.ResurrectionQueue.Count > 0)
		{
			return;
		}

		// After the queue check the outcome goes in this order: nothing selected shows an alert,
		// too little gold offers the bank, and otherwise the request is sent.
		if(_selectedUnitsNumber == 0)
		{
			PanelManager.OpenAlertDialog(Language.Units_Dialog.ImpossibleAction, Language.Message.YouCannotChooseUnitForRessurection, () => PanelManager.Back(), Language.Common.Close);
		}
		else if (CoreBase.Game.User.Money < _donatePrice)
		{
            // Each selected unit id goes into the billing trigger as its integer value in text,
            // for example ids 3 and 12 become "3" and "12".
            string[] strUnit = new string[_recoveredUnits.Count];
            int i = 0;
            foreach (KeyValuePair<UnitId, int> recoveredUnit in _recoveredUnits)
            {
                strUnit[i] = ((int)recoveredUnit.Key).ToString();
                ++i;
            }

            BillingStatistics.SetTriggerType(DepositTriggerType.RecoverUnits, strUnit);
            // Yes goes to OpenBank, which closes this dialog before opening the bank; No only
            // closes the dialog.
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NotEnoughGoldForRessurection, OpenBank, Language.Common.Yes, () => PanelManager.Back(), Language.Common.Noo);
		}
		else
		{
			SoundManager.Instance.PlaySoundByName("treatment_complete");
			CoreBase.Server.Resurrection.Resurrect(Data.CityId, _recoveredUnits, ObtainType.UnitResurrect);
			// Resetting the local selection means a second click shows the nothing-selected alert
			// until UpdateBlock runs again.
			_selectedUnitsNumber = 0;
			_recoveredUnits.Clear();
		}
	}

	private void OpenBank()
	{
		PanelManager.Back();
		PanelManager.OpenBank();
	}
	#endregion

	#region public methods
	/// <summary>
	/// Rebuilds the selection from units and fills every bound property. For example, units {A:3,
	/// B:0, C:2} with with-bonus prices of 10.5 for A and 4 for C, and capacity 20, skip B and give
	/// 31.5 + 8 = 39.5, which rounds up to a price of 40. That is 5 units selected, a scroll value
	/// of 0.25 and the select-all button showing. It then checks the competition bonus and
	/// registers the hint on the bonus icon, or unregisters it.
	/// </summary>
	public void UpdateBlock(Dictionary<UnitId, int> units, int capacity)
	{
		_selectedUnitsNumber = 0;

        _recoveredUnits.Clear();
		    double donatePrice = 0;
		    double donatePriceWithBonus = 0;
		    foreach (KeyValuePair<UnitId, int> valuePair in units)
		    {
				// Entries with a count of zero are left out of the map, the price and the total,
				// so they never reach the server request.
				if(valuePair.Value == 0)
				{
					continue;
				}

                _recoveredUnits.Add(valuePair.Key, valuePair.Value);
			    donatePrice += valuePair.Value * DataHelper.GetUpgradeMoneyForResurrectionWithBonuses(CoreBase.Game.Dictionary.Units[valuePair.Key]);
                    donatePriceWithBonus += valuePair.Value * DataHelper.GetUpgradeMoneyForResurrection(CoreBase.Game.Dictionary.Units[valuePair.Key]);
                    _selectedUnitsNumber += valuePair.Value;
		    }

		    // The prices are summed as doubles and rounded up only once at the end, so fractional
		    // per-unit prices never push the total below the exact sum.
		    _donatePrice = (int)System.Math.Ceiling(donatePrice);
		    _donatePriceWithBonus = (int)System.Math.Ceiling(donatePriceWithBonus);
		    DonatePrice = (Helper.FormatNumberWithSeparator(_donatePrice));

		    SelectedUnits = _selectedUnitsNumber;
		    SelectedUnitsText = Helper.FormatNumberWithSeparator(_selectedUnitsNumber) + " ";
		    TotalUnitsText = " " + Helper.FormatNumberWithSeparator(capacity);

		    // Float division: with capacity 0 this gives NaN when nothing is selected and positive
		    // infinity otherwise, with no exception.
		    SelectedScrollValue = (float)_selectedUnitsNumber / capacity;
		    IsSelectAllVisibility = _selectedUnitsNumber < capacity;

        int value = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.HospitalLive_Or_Die);
        // The bonus shows only after the forced tutorial has finished and while the bonus
        // percentage is positive.
        CompetitionBonus = TutorialManager.Instance.ForceTutorialFinished && value > 0;

        Transform container = Instance.transform.Find(GetPathCompetitionContainer());
        // If the container or the icon is missing under the block's transform, the hint
        // registration is left as it was.
        if(container != null)
        {
            GameObject containerGameObject = container.gameObject;
            Transform icon = Instance.transform.Find(GetPathCompetitionIcon());
            if (icon != null)
            {
                GameObject iconGameObject = icon.gameObject;

                if(CompetitionBonus)
                {
                    _hint.RegisterTarget(iconGameObject, containerGameObject, this, BonusClick);
                }
                else
                {
                    _hint.UnregisterTarget(0);
                }
            }
        }
    }

    /// <summary>
    /// Virtual so a derived block can point the lookup at a different place in its own hierarchy;
    /// the path is relative to Instance.transform.
    /// </summary>
    protected virtual string GetPathCompetitionContainer()
    {
        return "ResurrectBlock/Back/CompetitionBonus";
    }

    protected virtual string GetPathCompetitionIcon()
    {
        return "ResurrectBlock/Back/DonateIcon/CompetitionBonusIcon";
    }

    private void BonusClick()
    {
        int percent = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.HospitalLive_Or_Die);

        PanelData panelData = new PanelData();
        // The hint shows the total from GetUpgradeMoneyForResurrection and the current bonus
        // percentage, each wrapped in colour markup that closes with [-].
        panelData.Set("text", "[FFE49C]" + Helper.FormatNumberWithSeparator(_donatePriceWithBonus) + "[-][FEDF03] - " + Helper.FormatPercent(percent.ToString()) + "[-]");
        _hint.SetData(panelData);
    }
	#endregion
}
