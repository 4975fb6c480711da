/*
 * Drives one resource row of the send panel. The row has a slider whose upper bound is the smaller
 * of the city's stock of that resource and the market help limit, an icon and name for the
 * resource, and keyboard handling for its text input. Slider moves are reported through
 * ResourceValueChanged so the panel can enforce the shared limit, and the panel writes corrected
 * counts back through the slider. The bound is recomputed when city resources change, on each
 * UpdateControls and in ResetValues. Clean stops the keyboard coroutine, detaches every
 * subscription and disposes the slider.
 */
using System;
using System.Collections;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

// ReSharper disable ConvertToAutoProperty
public class SendResourceItem : DynamicControl
{
    /// <summary>
    /// Carries the resource type and the slider's selected count; raised from
    /// SliderValueOnChangeHandler and ResetValues, and cleared in Clean.
    /// </summary>
    public event Parameter2Handler<ResourceType, int> ResourceValueChanged;
    public event ParameterHandler<bool> ThumbPressChanged;

    private readonly ResourceType _resourceType;
    /// <summary>
    /// Starts as the default value and is replaced by a new SliderContext on the first UpdateSlider
    /// call, so Slider is set once the constructor finishes.
    /// </summary>
    public readonly VariableContext<SliderContext> SliderEzVariableContext = new VariableContext<SliderContext>(default(SliderContext));

    /// <summary>
    /// Keyboard scroll coroutine, started on PanelManager.Instance; kept so it can be stopped on
    /// that same object, which Unity requires for StopCoroutine.
    /// </summary>
    private IEnumerator _keyboardVisibleCoroutine;
    private bool _skipSliderUpdate;
    private bool _skipValueUpdate;

    #region Property FoodIcon
    private readonly Property<bool> _privateFoodIconProperty = new Property<bool>();

    public Property<bool> FoodIconProperty { get { return _privateFoodIconProperty; }}

    public bool FoodIcon
    {
        get { return FoodIconProperty.GetValue(); }
        set { FoodIconProperty.SetValue(value); }
    }
    #endregion

    #region Property WoodIcon
    private readonly Property<bool> _privateWoodIconProperty = new Property<bool>();

    public Property<bool> WoodIconProperty { get { return _privateWoodIconProperty; }}

    public bool WoodIcon
    {
        get { return WoodIconProperty.GetValue(); }
        set { WoodIconProperty.SetValue(value); }
    }
    #endregion

    #region Property StoneIcon
    private readonly Property<bool> _privateStoneIconProperty = new Property<bool>();

    public Property<bool> StoneIconProperty { get { return _privateStoneIconProperty; }}

    public bool StoneIcon
    {
        get { return StoneIconProperty.GetValue(); }
        set { StoneIconProperty.SetValue(value); }
    }
    #endregion

    #region Property MetalIcon
    private readonly Property<bool> _privateMetalIconProperty = new Property<bool>();

    public Property<bool> MetalIconProperty { get { return _privateMetalIconProperty; }}

    public bool MetalIcon
    {
        get { return MetalIconProperty.GetValue(); }
        set { MetalIconProperty.SetValue(value); }
    }
    #endregion

    #region Property SilverIcon
    private readonly Property<bool> _privateSilverIconProperty = new Property<bool>();

    public Property<bool> SilverIconProperty { get { return _privateSilverIconProperty; }}

    public bool SilverIcon
    {
        get { return SilverIconProperty.GetValue(); }
        set { SilverIconProperty.SetValue(value); }
    }
    #endregion

    #region Property Name
    private readonly Property<string> _privateNameProperty = new Property<string>();

    public Property<string> NameProperty { get { return _privateNameProperty; }}

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }
    #endregion

    #region Property SliderButtonVisible
    private readonly Property<bool> _privateSliderButtonVisibleProperty = new Property<bool>();

    public Property<bool> SliderButtonVisibleProperty { get { return _privateSliderButtonVisibleProperty; }}

    public bool SliderButtonVisible
    {
        get { return SliderButtonVisibleProperty.GetValue(); }
        set { SliderButtonVisibleProperty.SetValue(value); }
    }
    #endregion

    #region Property DisabledBtnVisible
    private readonly Property<bool> _privateDisabledBtnVisibleProperty = new Property<bool>();

    public Property<bool> DisabledBtnVisibleProperty { get { return _privateDisabledBtnVisibleProperty; }}

    public bool DisabledBtnVisible
    {
        get { return DisabledBtnVisibleProperty.GetValue(); }
        set { DisabledBtnVisibleProperty.SetValue(value); }
    }
    #endregion


    public SliderContext Slider
    {
        get { return SliderEzVariableContext.Value; }
        set { SliderEzVariableContext.Value = value; }
    }


    /// <summary>
    /// The slider is built here rather than in CreateControls because the button visibility below
    /// reads Slider.MaxNumber. With no stock or no market help bonus the cap is 0, and only the
    /// disabled button shows.
    /// </summary>
    public SendResourceItem(ResourceType resourceType) : base("BuildingsPanel/Market/SendResourceItem")
    {
        _skipSliderUpdate = false;
        _skipValueUpdate = false;

        _resourceType = resourceType;
        UpdateSlider();
        DisabledBtnVisible = Slider.MaxNumber == 0;
        SliderButtonVisible = !(Slider.MaxNumber == 0);

        CoreBase.Game.CityManager.ResourcesChanged += ResourcesChangedHandler;
    }

    /// <summary>
    /// Cap example: 12000 wood with a help limit of 5000 gives 5000, and 3000 wood gives 3000. The
    /// existing SliderContext is reused and re-initialised with selectedUnits, the cap, 0, and
    /// SliderValueOnChangeHandler as the change callback.
    /// </summary>
    private void UpdateSlider(int selectedUnits = 0)
    {
        Slider = Slider ?? new SliderContext();
        var maxValue = Math.Min(DataHelper.GetResourceCount(_resourceType), (int)DataHelper.GetBuildingBonusSum(DictionaryInfo.BuildingType.Market, DictionaryInfo.BuildingBonusType.MaxSizeOfResourcesHelp, CoreBase.Game.User.CurrentCity.Id));
        Slider.Init(selectedUnits, (int)maxValue, 0, this, SliderValueOnChangeHandler);
        Slider.SliderSteps = 0;
    }

    /// <summary>
    /// Called by the panel after a send. It re-initialises the slider with a selection of 0,
    /// refreshes the button pair, then reports the resulting count so the panel's totals follow the
    /// reset.
    /// </summary>
    public void ResetValues()
    {
        UpdateSlider();
        DisabledBtnVisible = Slider.MaxNumber == 0;
        SliderButtonVisible = !(Slider.MaxNumber == 0);
        if (ResourceValueChanged != null)
        {
            ResourceValueChanged(_resourceType, Slider.SelectedCount);
        }
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        // Re-reads the cap on every control update, passing the default 0 as the selection to
        // Init.
        UpdateSlider();
    }

    protected override void CreateControls()
    {
        Slider.ClearSelected();
        // Clearing every flag first means exactly one icon is on for the five handled types; any
        // other type leaves all icons off and Name unset.
        HideIcons();
        switch (_resourceType)
        {
            case ResourceType.Food:
                Name = Language.Common.Food;
                FoodIcon = true;
                break;
            case ResourceType.Wood:
                Name = Language.Common.Wood;
                WoodIcon = true;
                break;
            case ResourceType.Metal:
                Name = Language.Common.Metal;
                MetalIcon = true;
                break;
            case ResourceType.Stone:
                Name = Language.Common.Stone;
                StoneIcon = true;
                break;
            case ResourceType.Silver:
                Name = Language.Common.Silver;
                SilverIcon = true;
                break;
        }

        // Every row subscribes to this event; the handler itself filters down to the row whose
        // input has focus.
        KeyboardWrapper.Instance.VisibleChanged += KeyboardVisibleChangedHandler;
    }

    private void HideIcons()
    {
        WoodIcon = false;
        FoodIcon = false;
        StoneIcon = false;
        MetalIcon = false;
        SilverIcon = false;
    }

    public override void Clean()
    {
        base.Clean();

        if (_keyboardVisibleCoroutine != null)
        {
            // Stopped on PanelManager.Instance because that is where it was started.
            PanelManager.Instance.StopCoroutine(_keyboardVisibleCoroutine);
        }
        _keyboardVisibleCoroutine = null;
        KeyboardWrapper.Instance.VisibleChanged -= KeyboardVisibleChangedHandler;

        Slider.Dispose();

        CoreBase.Game.CityManager.ResourcesChanged -= ResourcesChangedHandler;

        // Drops the panel's handlers so a cleaned-up row can no longer call into it.
        ResourceValueChanged = null;
    }

    #region EventHandlers

    private void SliderValueOnChangeHandler()
    {
        if (ResourceValueChanged != null)
        {
            ResourceValueChanged(_resourceType, Slider.SelectedCount);
        }
    }

    #endregion

    #region KeyboardDependedLogic

    private void KeyboardVisibleChangedHandler(bool v)
    {
        // Rows that are hidden or already destroyed ignore keyboard changes.
        if (Instance == null || !Instance.activeInHierarchy)
        {
            return;
        }

        var input = Instance.GetComponentInChildren<UIInputEx>();
        if (input == null)
        {
            CoreBase.LogWarning("Failed to fint UIInputEx");
            return;
        }

        // Only the row whose input currently holds the selection goes on.
        if (UIInputBase.selection != input)
        {
            return;
        }

        var listBox = this.FindParent<ListBox>();
        if (listBox == null)
        {
            CoreBase.LogWarning("Failed to find parent ListBox");
            return;
        }

        // Mirrors the keyboard state onto the parent list's AllowAnyScrollPosition.
        listBox.AllowAnyScrollPosition = v;

        // An earlier scroll coroutine is stopped first so two never run together; when the
        // keyboard hides, nothing new starts.
        if (_keyboardVisibleCoroutine != null)
        {
            PanelManager.Instance.StopCoroutine(_keyboardVisibleCoroutine);
        }

        _keyboardVisibleCoroutine = null;
        if (!v)
        {
            return;
        }

        // The assignment inside the call stores the running coroutine, so the next change or Clean
        // can stop it.
        PanelManager.Instance.StartCoroutine(_keyboardVisibleCoroutine = Helper.KeyboardShowCoroutine(listBox, input.transform, GetKeyboardOffset()));
    }

    /// <summary>
    /// Extra offset passed to the keyboard scroll coroutine; 0 here, subclasses may override.
    /// </summary>
    protected virtual int GetKeyboardOffset()
    {
        return 0;
    }

    #endregion

    /// <summary>
    /// Only the cap and the button pair change here; no ResourceValueChanged is raised, so the
    /// panel keeps its previous totals until the next slider move.
    /// </summary>
    private void ResourcesChangedHandler()
    {
        var maxValue = Math.Min(DataHelper.GetResourceCount(_resourceType), (int)DataHelper.GetBuildingBonusSum(DictionaryInfo.BuildingType.Market, DictionaryInfo.BuildingBonusType.MaxSizeOfResourcesHelp, CoreBase.Game.User.CurrentCity.Id));
        Slider.SetMaxCount((int)maxValue);
        DisabledBtnVisible = Slider.MaxNumber == 0;
        SliderButtonVisible = !(Slider.MaxNumber == 0);
    }
}
