/// <summary>
/// Lets the player dismiss some of one unit type in the current city. The unit comes from the
/// "unitId" entry in Data, and a slider picks how many of the owned troops to disband. The dismiss
/// button opens a BarrackRemoveDialog, and only its confirm callback sends the removal to the
/// server. The slider's upper limit is the city's current count of that unit, and both slider moves
/// and unit changes run UnitsUpdated. UnitsUpdated hides the block, closes the panel when none
/// remain, or rebuilds the slider when the count has changed. Keyboard visibility is watched so
/// that the enclosing ListBox can scroll freely while this block's input field is being edited.
/// </summary>
public class BarrackRemoveUnitBlock : ImproveBlock
{
	public BarrackRemoveUnitBlock() : base("BuildingsPanel/Barrack/Unit/BarrackRemoveUnitBlock")
	{
	}

	/// <summary>
	/// Handle of the keyboard coroutine started on PanelManager.Instance. It is kept so it can be
	/// stopped on that same owner before a new one starts and in Clean.
	/// </summary>
	private System.Collections.IEnumerator _keyboardVisibleCoroutine;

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

	private readonly EZData.Property<bool> _privateBlockVisibleProperty = new EZData.Property<bool>();

	public EZData.Property<bool> BlockVisibleProperty
	{
		get
		{
			return this._privateBlockVisibleProperty;
		}
	}

	public bool BlockVisible
	{
		get
		{
			return this.BlockVisibleProperty.GetValue();
		}
		set
		{
			this.BlockVisibleProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<string> _privateDescriptionTextProperty = new EZData.Property<string>();

	public EZData.Property<string> DescriptionTextProperty
	{
		get
		{
			return this._privateDescriptionTextProperty;
		}
	}

	public string DescriptionText
	{
		get
		{
			return this.DescriptionTextProperty.GetValue();
		}
		set
		{
			this.DescriptionTextProperty.SetValue(value);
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
	/// Nothing is removed here. The dialog gets the unit id, the selected count and YesClick, and
	/// only confirming it runs the removal.
	/// </summary>
	public override void ImproveClick()
	{
		SoundManager.Instance.PlaySoundByName("remove_soldiers_alert", string.Empty);
		PanelData panelData = new PanelData();
		panelData.Set("unitId", this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId"));
		panelData.Set("count", this.Slider.SelectedCount);
		System.Action action = this.YesClick;
		panelData.Set("yesClick", action);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<BarrackRemoveDialog>(), panelData, -1f);
	}

	private void YesClick()
	{
		SoundManager.Instance.PlaySoundByName("units_disbanded", false, string.Empty);
		// Sends the removal for the current city with the count still on the slider. It then
		// re-inits the slider at zero selected and backs out of the dialog.
		CoreBase.Server.Unit.Remove(CoreBase.Game.User.CurrentCityId, this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId"), this.Slider.SelectedCount);
		this.UpdateSlider(0);
		PanelManager.Back();
	}

	/// <summary>
	/// Undoes what CreateControls set up: the coroutine, the slider and the keyboard subscription.
	/// A leftover subscription would keep calling into this block after it is cleaned.
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		if (this._keyboardVisibleCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(this._keyboardVisibleCoroutine);
		}
		this._keyboardVisibleCoroutine = null;
		this.Slider.Dispose();
		KeyboardWrapper.Instance.VisibleChanged -= this.KeyboardVisibleChangedHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		this.Caption = Language.Units_Dialog.DismissTroop;
		this.Caption = Language.Message.Attention;
		this.ImproveButtonText = Language.Common.Dismiss;
		this.DescriptionText = Language.Units_Dialog.YouCanDismissTroopsOfYourForcesLocatedInCityToReduceCostOfFoodSpentOnUpkeepOfYourArmy;
		this.UpdateSlider(0);
		KeyboardWrapper.Instance.VisibleChanged += this.KeyboardVisibleChangedHandler;
	}

	/// <summary>
	/// Reuses or creates the slider, then bounds it by the number of this unit the current city
	/// owns, or 0 if it owns none. With unitId None the slider is created but not initialised.
	/// UnitsUpdated is the change callback, so each slider move re-checks visibility.
	/// </summary>
	private void UpdateSlider(int selectedUnits = 0)
	{
		this.Slider = (this.Slider != null) ? this.Slider : new SliderContext();
		Braredex.Vikings.Server.API.Dictionary.UnitId unitId = this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");
		if (unitId == Braredex.Vikings.Server.API.Dictionary.UnitId.None)
		{
			return;
		}
		DictionaryInfo.Unit unit = CoreBase.Game.Dictionary.Units[unitId];
		int ownedCount;
		Data.UnitData data;
		if (CoreBase.Game.User.CurrentCity.Units.TryGetValue(unit.Id, out data))
		{
			ownedCount = data.Count;
		}
		else
		{
			ownedCount = 0;
		}
		this.Slider.Init(selectedUnits, ownedCount, 1, this, new System.Action(this.UnitsUpdated), "{0}");
	}

	private void KeyboardVisibleChangedHandler(bool visible)
	{
		// Every subscribed block receives the keyboard event, so this one acts only while it is
		// active and its own input field holds the NGUI selection.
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
		ListBox listBox = this.FindParent<ListBox>();
		if (listBox == null)
		{
			CoreBase.LogWarning("Failed to find parent ListBox");
			return;
		}
		listBox.AllowAnyScrollPosition = visible;
		if (this._keyboardVisibleCoroutine != null)
		{
			PanelManager.Instance.StopCoroutine(this._keyboardVisibleCoroutine);
		}
		this._keyboardVisibleCoroutine = null;
		if (!visible)
		{
			return;
		}
		PanelManager.Instance.StartCoroutine(this._keyboardVisibleCoroutine = Helper.KeyboardShowCoroutine(listBox, input.transform, 0));
	}

	protected override void UpdateControls()
	{
		base.UpdateControls();
		this.UnitsUpdated();
	}

	/// <summary>
	/// Owned count drives the block. No entry hides it, and zero hides it and backs out of the
	/// panel. A count that differs from Slider.MaxNumber + 1 re-inits the slider, which drops the
	/// selection to zero.
	/// </summary>
	protected override void UnitsUpdated()
	{
		base.UnitsUpdated();
		Braredex.Vikings.Server.API.Dictionary.UnitId unitId = this.Data.Get<Braredex.Vikings.Server.API.Dictionary.UnitId>("unitId");
		if (unitId == Braredex.Vikings.Server.API.Dictionary.UnitId.None)
		{
			return;
		}
		DictionaryInfo.Unit unit = CoreBase.Game.Dictionary.Units[unitId];
		Data.UnitData unitData;
		if (!CoreBase.Game.User.CurrentCity.Units.TryGetValue(unit.Id, out unitData))
		{
			this.BlockVisible = false;
			return;
		}
		this.BlockVisible = (unitData.Count > 0);
		if (unitData.Count == 0)
		{
			PanelManager.Back();
			return;
		}
		else if (this.Slider != null && unitData.Count != this.Slider.MaxNumber + 1)
		{
			this.UpdateSlider(0);
		}
		if (!CoreBase.Game.User.CurrentCity.Units.ContainsKey(unit.Id))
		{
			base.Visible = false;
			return;
		}
		base.Visible = true;
	}
}
