/*
 * Shows one hospital unit type as a list row, with a slider that picks how many of that unit to
 * select out of a maximum count. The constructor looks up the unit's dictionary entry, and
 * CreateControls fills the name, image and tier, subscribes to keyboard visibility changes and
 * sets up the slider. Each slider change calls UpdateUnits, which raises UnitsValueChanged with
 * the unit id and the selected count. When the on-screen keyboard opens for this row's input
 * field, the handler lets the parent list scroll freely and runs a coroutine that keeps the field
 * in view. Clean undoes the subscriptions and stops that coroutine.
 */
using UnityEngine;
using System.Collections;
using EZData;

/// <summary>
/// Block HospitalHealUnitItem
/// </summary>
public class HospitalUnitItem : BaseBlock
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

	/// <summary>
	/// Null when the constructor's lookup fails; CreateControls then calls Clean and builds
	/// nothing.
	/// </summary>
	protected readonly DictionaryInfo.Unit _unit;
	private int _maxRecoverUnitsNumber;

	/// <summary>
	/// The running keep-in-view coroutine, kept so that a later keyboard event or Clean can stop it
	/// on PanelManager.
	/// </summary>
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
	/// Property is type "UnityEngine.Texture"
	///</summary>
	public Texture2D UnitIcon
	{
		get { return UnitIconProperty.GetValue(); }
		set { UnitIconProperty.SetValue(value); }
	}

	private readonly Property<string> _privateNamePriceWordProperty = new Property<string>();
	public Property<string> NamePriceWordProperty { get { return _privateNamePriceWordProperty; } }
	///<summary>
	/// Property is type "System.String"
	///</summary>
	public string NamePriceWord
	{
		get { return NamePriceWordProperty.GetValue(); }
		set { NamePriceWordProperty.SetValue(value); }
	}

	private readonly Property<int> _privatePriceProperty = new Property<int>();
	public Property<int> PriceProperty { get { return _privatePriceProperty; } }
	///<summary>
	/// Property is type "System.Int32"
	///</summary>
	public int Price
	{
		get { return PriceProperty.GetValue(); }
		set { PriceProperty.SetValue(value); }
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
	/// Setting the maximum resets an existing slider to zero selected units. In the constructor the
	/// slider does not exist yet, so only the field changes.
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
	public HospitalUnitItem(Braredex.Vikings.Server.API.Dictionary.UnitId unitId, int count)
		: base("BuildingsPanel/Hospital/HospitalHealUnitItem")
	{
		CoreBase.Game.Dictionary.Units.TryGetValue(unitId, out _unit);
		MaxRecoverUnitsNumber = count;
	}

	public void KillClick()
	{
		SoundManager.Instance.PlaySoundByName("lazareth_click_delete");
		PanelData data = new PanelData{ CityId = Data.CityId };
		data.Set("unitId", UnitId);
		// The dialog gets the full available count, not the slider's current selection.
		data.Set("count", MaxRecoverUnitsNumber);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HospitalKillDialog>(), data);
	}

	#region private methods
	private void UpdateUnits()
	{
		if (UnitsValueChanged != null)
		{
			// Raised for each slider change through the onUnitsChanged callback given to Init.
			UnitsValueChanged(_unit.Id, Slider.SelectedCount);
		}
	}
	#endregion

	#region methods
	protected override void CreateControls()
	{
		if(_unit == null)
		{
			// An unknown unit id turns the row into a cleaned, empty block rather than failing
			// while reading _unit.
			Clean();
		} 
		else
		{
			base.CreateControls();
			SetUnitImage(_unit);

			Name = (string)Language.Units.Name[(int)_unit.Id];
			IsLimit = false;
			_isUpdateByInput = true;

			KeyboardWrapper.Instance.VisibleChanged += KeyboardVisibleChangedHandler;

			UpdateUnits();
			UpdateSlider();

			// Tier0 shows no tier label; any other tier shows the enum's numeric value.
			if(_unit.Tier != Braredex.Vikings.Server.API.Dictionary.UnitTier.Tier0)
			{
				Tier = ((int)_unit.Tier).ToString();
			}
		}
	}

	private void UpdateSlider(int selectedUnits = 0)
	{
		// Reuses the existing slider context, so a changed maximum reinitialises the same bound
		// object instead of replacing it.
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
		if (Slider != null) Slider.Dispose();
		// Dropping all subscribers keeps the parent from receiving counts from a row that has been
		// cleaned.
		UnitsValueChanged = null;

		// Removing a handler that was never added does nothing, so this is harmless when Clean
		// runs from the null-unit branch of CreateControls.
		KeyboardWrapper.Instance.VisibleChanged -= KeyboardVisibleChangedHandler;
		if (_keyboardVisibleCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(_keyboardVisibleCoroutine);
		}
		_keyboardVisibleCoroutine = null;

	}

	/// <summary>
	/// Every row is subscribed to the same keyboard event, so the guards let only the active row
	/// whose own input field holds the selection react.
	/// </summary>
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

		// The list may scroll past its normal limits only while the keyboard is up, which lets the
		// field be moved above it.
		listBox.AllowAnyScrollPosition = v;

		if (_keyboardVisibleCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(_keyboardVisibleCoroutine);
		}
		_keyboardVisibleCoroutine = null;

		// On hide, the previous coroutine has already been stopped and the scroll limits restored,
		// so there is nothing to start.
		if (!v)
		{
			return;
		}
		PanelManager.Instance.StartCoroutine(
			_keyboardVisibleCoroutine = Helper.KeyboardShowCoroutine(listBox, field.transform));
	}
	#endregion
}
