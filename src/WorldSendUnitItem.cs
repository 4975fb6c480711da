/*
 * Shows one unit type in the march dialog with a slider for how many to send, and reports the
 * carrying capacity of that selection. The constructor stores the UnitData; CreateControls looks
 * up the dictionary entry for its Id, fills name, type text and icon, sets up the slider through
 * UpdateSlider and runs UpdateCount once. The slider calls UpdateCount back on every change, which
 * recomputes the capacities and raises Changed for the owning dialog. While the on-screen keyboard
 * is up for this item's input, the parent ListBox allows free scrolling and a coroutine keeps the
 * input in view; Clean stops that coroutine and unhooks the keyboard event.
 */
using Data;
using DictionaryInfo;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class WorldSendUnitItem : DynamicControl
{
    /// <summary>
    /// Raised from UpdateCount with the unit id followed by the count and the added capacity
    /// computed there.
    /// </summary>
    public event Parameter3Handler<UnitId, int, int> Changed;
    public event ParameterHandler<bool> ThumbPressChanged;

    public UnitData Unit { get; private set; }
    public Unit UnitInfo { get; private set; }
    /// <summary>
    /// Read straight from the slider, so it is only valid once UpdateSlider has created it.
    /// </summary>
    public int SelectedCount { get { return Slider.SelectedCount; } }
    public int SelectedCapacity { get; private set; }
    /// <summary>
    /// Same as SelectedCapacity but using the bonus that GetUnitsCapacityBonus returns with false
    /// as its second argument.
    /// </summary>
    public int SelectedCapacityWithoutCompetitionBonuse { get; private set; }

    private bool _isUpdateByButtons;
    private bool _isUpdateBySlider;
    private bool _isUpdateByInput;
    private int _previousSelectedCount;
    /// <summary>
    /// Kept so a running keyboard coroutine can be stopped when visibility changes again or in
    /// Clean.
    /// </summary>
    private System.Collections.IEnumerator _keyboardVisibleCoroutine;
    private readonly bool _isClickable;

    private readonly Property<string> _privateNameProperty = new Property<string>();
    [EzProperty]
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    [EzProperty]
    public Property<Texture2D> ImageProperty { get { return _privateImageProperty; } }
    public Texture2D Image { get { return ImageProperty.GetValue(); } set { ImageProperty.SetValue(value); } }

    private readonly Property<string> _privateUnitTypeTextProperty = new Property<string>();
    [EzProperty]
    public Property<string> UnitTypeTextProperty { get { return _privateUnitTypeTextProperty; } }
    public string UnitTypeText { get { return UnitTypeTextProperty.GetValue(); } set { UnitTypeTextProperty.SetValue(value); } }

    private readonly Property<bool> _privateIconClickEffectEnableProperty = new Property<bool>();
    [EzProperty]
    public Property<bool> IconClickEffectEnableProperty { get { return _privateIconClickEffectEnableProperty; } }
    public bool IconClickEffectEnable { get { return IconClickEffectEnableProperty.GetValue(); } set { IconClickEffectEnableProperty.SetValue(value); } }

    public readonly VariableContext<SliderContext> SliderEzVariableContext = new VariableContext<SliderContext>();
    public SliderContext Slider { get { return SliderEzVariableContext.Value; } set { SliderEzVariableContext.Value = value; } }
    
    /// <summary>
    /// Passed to GetUnitsCapacityBonus, so changing it alters the capacities computed in the next
    /// UpdateCount.
    /// </summary>
    public bool IsHeroSelected { get; set; }

    public WorldSendUnitItem(UnitData unit, bool isClickable = false, bool isHeroSelected = false) : base("World/SendUnitItem")
    {
        Unit = unit;
        _isClickable = isClickable;
        IsHeroSelected = isHeroSelected;
    }

    public void IconClick()
    {
        // Non-clickable items ignore icon taps and show no press effect.
        if(!_isClickable)
            return;
        PanelManager.OpenUnitDetails(CoreBase.Game.User.CurrentCityId, Unit.Id, true, true, false, false, -1);
    }

    public void IconOnPressStart()
    {
        if(_isClickable)
            IconClickEffectEnable = true;
    }

    public void IconOnPressEnd()
    {
        if(_isClickable)
            IconClickEffectEnable = false;
    }

    public void ChooseAll()
    {
        Slider.SetMaxSliderValue();
    }

    public void UnselectAll()
    {
        Slider.ClearSelected();
    }

	public void SelectUnits(int count)
	{
		Slider.SetSelectedCount(count);
	}

    public override void Clean()
    {
        base.Clean();
        Changed = null;
        if (Slider != null)
            Slider.Dispose();
        // Stopping the coroutine here keeps it from running after the item is cleaned.
        if (_keyboardVisibleCoroutine != null)
            PanelManager.Instance.StopCoroutine(_keyboardVisibleCoroutine);
        _keyboardVisibleCoroutine = null;
        KeyboardWrapper.Instance.VisibleChanged -= KeyboardVisibleChangedHandler;
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();

        // A unit absent from the dictionary leaves the item without name, image, slider or
        // keyboard hook.
        if (!CoreBase.Game.Dictionary.Units.ContainsKey(Unit.Id))
            return;

        UnitInfo = CoreBase.Game.Dictionary.Units[Unit.Id];

        Name = UnitInfo.Name;
        // UnitTypes is indexed by the numeric value of the unit's Type.
        UnitTypeText = (string) Language.Units_Dialog.UnitTypes[(int)UnitInfo.Type];
        SetUnitImage(UnitInfo);

        UpdateSlider();
		UpdateCount();
		KeyboardWrapper.Instance.VisibleChanged += KeyboardVisibleChangedHandler;
    }

    protected virtual void UpdateSlider(int selectedUnits = 0)
    {
        // Reuses an existing slider; it gets Unit.Count, UpdateCount as its change callback and a
        // label built from the localized YouHave text with {0} for the count.
        Slider = Slider ?? new SliderContext();
        Slider.Init(selectedUnits, Unit.Count, 0, this, UpdateCount, Language.BuildingInfo.YouHave + " {0}");
    }

    protected virtual void SetUnitImage(Unit unit)
    {
        SetImage(ImageProperty, DataHelper.GetUnitIcon(unit));
    }

    public virtual void UpdateCount()
    {
        var selected = Slider.SelectedCount - _previousSelectedCount;
        _previousSelectedCount = Slider.SelectedCount;

        // A percentage bonus; passing true or false as the second argument yields the two capacity
        // figures below.
        var capacityBonus = DataHelper.GetUnitsCapacityBonus(IsHeroSelected, true);
        
        var addedCapacity = Mathf.RoundToInt(selected * UnitInfo.Capacity * (1.0f + capacityBonus / 100.0f));
        // Example: 10 selected units of capacity 50 with a 20 percent bonus give RoundToInt(10 *
        // 50 * 1.2) = 600.
        var selectedCapacity = Mathf.RoundToInt(Slider.SelectedCount * UnitInfo.Capacity * (1.0f + capacityBonus / 100.0f));
        var capacityBonusWithoutCompetition = DataHelper.GetUnitsCapacityBonus(IsHeroSelected, false);
        SelectedCapacity = selectedCapacity;

        var selectedCapacityWithoutCompetitionBonuse = Mathf.RoundToInt(Slider.SelectedCount * UnitInfo.Capacity * (1.0f + capacityBonusWithoutCompetition / 100.0f));
        SelectedCapacityWithoutCompetitionBonuse = selectedCapacityWithoutCompetitionBonuse;
        
        if (Changed != null)
        {
            Changed(Unit.Id, selected, addedCapacity);
        }

        // All three update-source flags are cleared after each recalculation.
        _isUpdateByButtons = _isUpdateByInput = _isUpdateBySlider = false;
    }

    private void KeyboardVisibleChangedHandler(bool visible)
    {
        // Keyboard events are ignored while this item is not shown.
        if (!Instance || !Instance.activeInHierarchy)
            return;
        var input = Instance.GetComponentInChildren<UIInputEx>();
        if (!input)
        {
            CoreBase.LogWarning("Failed to fint UIInputEx");
            return;
        }
        // Only the item whose input currently has focus reacts, so other items in the list leave
        // the scroll state alone.
        if (UIInputBase.selection != input)
            return;
        var listBox = FindParent<ListBox>();
        if (listBox == null)
        {
            CoreBase.LogWarning("Failed to find parent ListBox");
            return;
        }
        // Free scrolling is on only while the keyboard is visible.
        listBox.AllowAnyScrollPosition = visible;
        if (_keyboardVisibleCoroutine != null)
            PanelManager.Instance.StopCoroutine(_keyboardVisibleCoroutine);
        _keyboardVisibleCoroutine = null;
        if (!visible)
            return;
        // The coroutine is stored as it starts, so the next visibility change or Clean can stop
        // it.
        PanelManager.Instance.StartCoroutine(_keyboardVisibleCoroutine = Helper.KeyboardShowCoroutine(listBox, input.transform));
    }
}
