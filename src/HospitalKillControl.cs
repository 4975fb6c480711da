/*
 * Lets the player remove a chosen number of one unit type from the city's recovery pool. The
 * constructor looks up the unit in the game dictionary and fills the name and description
 * bindings. CreateControls then sets the image, tier and button labels, builds the slider over the
 * stored count, and subscribes to the units manager's recovery events. Those events refresh the
 * count and rebuild the slider, but only when the event's city matches the city in Data. KillClick
 * checks the user's recovery entry against the slider selection before asking the server to remove
 * units, and Clean must run to unhook the two handlers.
 */
using System.Collections.Generic;
using Data;
using DictionaryInfo;
using static Language;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

internal class HospitalKillControl : BaseBlock
{
    #region Fields

    /// <summary>
    /// Dictionary entry for the unit shown; it stays unset when the constructor receives
    /// UnitId.Unknow.
    /// </summary>
    private readonly Unit _unit;
    private readonly EZData.Property<string> _privateGreyButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<UnityEngine.Texture2D> _privateImageProperty = new EZData.Property<UnityEngine.Texture2D>();
    private readonly EZData.Property<string> _privateKillDescriptionTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateMainDescriptionTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateRedButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateTierProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateUnitNameTextProperty = new EZData.Property<string>();
    /// <summary>
    /// Upper bound of the slider; it starts as the constructor's count and is replaced by the
    /// user's recovery amount for this unit whenever RecoveryChanged fires for this city.
    /// </summary>
    private int _count;
    private bool _isUpdateBySlider;
    private bool _isUpdateByInput;
    /// <summary>
    /// Bindable holder for the slider context; the Slider property reads and writes its Value,
    /// which stays null until UpdateSlider first creates one.
    /// </summary>
    public readonly EZData.VariableContext<SliderContext> SliderEzVariableContext = new EZData.VariableContext<SliderContext>(null);

    #endregion Fields

    #region Constructors

    public HospitalKillControl(UnitId unitId, int count)
        : base("BuildingsPanel/Hospital/HospitalUnitRemove")
    {
        // Unknown ids skip the dictionary lookup, leaving _unit, _count and all text bindings
        // unset.
        if (unitId == UnitId.Unknow)
            return;
        _unit = CoreBase.Game.Dictionary.Units[unitId];
        this._count = count;
        // A null dictionary result also leaves the texts unset, although _count has already been
        // stored.
        if (_unit == null)
            return;

        UnitNameText = _unit.Name;
        MainDescriptionText = Lazaret_Dialog.RidText;
        KillDescriptionText = Lazaret_Dialog.RidConfirmText;
    }

    #endregion Constructors

    #region Public Instance Methods

    /// <summary>
    /// Gets access to MainDescriptionTextProperty.
    /// </summary>
    public EZData.Property<string> MainDescriptionTextProperty
    {
        get { return _privateMainDescriptionTextProperty; }
    }

    /// <summary>
    /// Gets or sets MainDescriptionText.
    /// </summary>
    public string MainDescriptionText
    {
        get { return MainDescriptionTextProperty.GetValue(); }
        set { MainDescriptionTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to KillDescriptionTextProperty.
    /// </summary>
    public EZData.Property<string> KillDescriptionTextProperty
    {
        get { return _privateKillDescriptionTextProperty; }
    }

    /// <summary>
    /// Gets or sets KillDescriptionText.
    /// </summary>
    public string KillDescriptionText
    {
        get { return KillDescriptionTextProperty.GetValue(); }
        set { KillDescriptionTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to UnitNameTextProperty.
    /// </summary>
    public EZData.Property<string> UnitNameTextProperty
    {
        get { return _privateUnitNameTextProperty; }
    }

    /// <summary>
    /// Gets or sets UnitNameText.
    /// </summary>
    public string UnitNameText
    {
        get { return UnitNameTextProperty.GetValue(); }
        set { UnitNameTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to RedButtonTextProperty.
    /// </summary>
    public EZData.Property<string> RedButtonTextProperty
    {
        get { return _privateRedButtonTextProperty; }
    }

    /// <summary>
    /// Gets or sets RedButtonText.
    /// </summary>
    public string RedButtonText
    {
        get { return RedButtonTextProperty.GetValue(); }
        set { RedButtonTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to GreyButtonTextProperty.
    /// </summary>
    public EZData.Property<string> GreyButtonTextProperty
    {
        get { return _privateGreyButtonTextProperty; }
    }

    /// <summary>
    /// Gets or sets GreyButtonText.
    /// </summary>
    public string GreyButtonText
    {
        get { return GreyButtonTextProperty.GetValue(); }
        set { GreyButtonTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to ImageProperty.
    /// </summary>
    public EZData.Property<UnityEngine.Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    /// <summary>
    /// Gets or sets Image.
    /// </summary>
    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }
    /// <summary>
    /// Gets access to TierProperty.
    /// </summary>
    public EZData.Property<string> TierProperty
    {
        get { return _privateTierProperty; }
    }
    /// <summary>
    /// Gets or sets Tier.
    /// </summary>
    public string Tier
    {
        get { return TierProperty.GetValue(); }
        set { TierProperty.SetValue(value); }
    }

    public SliderContext Slider
    {
        get { return SliderEzVariableContext.Value; }
        set { SliderEzVariableContext.Value = value; }
    }

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }

    /// <summary>
    /// Removal is sent only when the user's recovery pool holds this unit with a nonzero amount at
    /// least as large as the slider selection. For example, 5 recovering with 3 selected sends
    /// RemoveUnit with the city id from Data, the unit id and 3, then goes back. With 2 recovering
    /// and 3 selected, nothing happens.
    /// </summary>
    public void KillClick()
    {
        if (!CoreBase.Game.User.RecoveryUnits.ContainsKey(_unit.Id))
            return;
        if (CoreBase.Game.User.RecoveryUnits[_unit.Id] == 0 || CoreBase.Game.User.RecoveryUnits[_unit.Id] < Slider.SelectedCount)
            return;
        SoundManager.Instance.PlaySoundByName("lazareth_delete_apply");
        CoreBase.Server.Recovery.RemoveUnit(Data.CityId, _unit.Id, Slider.SelectedCount);
        PanelManager.Back();
    }

    /// <summary>
    /// Expects _unit to be non-null, because it reads _unit.Tier and passes _unit to SetUnitImage.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        SetUnitImage(_unit);
        // Unknown tiers leave Tier unset; any other tier shows its enum integer as text, so a tier
        // whose value is 3 displays "3".
        if (_unit.Tier != UnitTier.Unknow)
            Tier = ((int)_unit.Tier).ToString();

        IsFlexibleWidth = IsFlexibleHeight = true;

        RedButtonText = Common.Yes;
        GreyButtonText = Common.Noo;

        // Starts the slider with 0 selected out of _count.
        UpdateSlider();

        // These two subscriptions are removed only in Clean; until then both handlers keep firing
        // for this control.
        CoreBase.Game.UnitsManager.RecoveryChanged += RecoveryChangedHandler;
        CoreBase.Game.UnitsManager.RecoveryQueueChanged += RecoveryQueueChangedHandler;
    }

    /// <summary>
    /// Reuses the existing SliderContext when there is one, so bound widgets keep the same object.
    /// It reinitialises the slider with the given selection, maximum _count, the fixed value 1,
    /// this control and UpdateValues as the callback. Every caller passes no argument, so each
    /// rebuild resets the selection to 0.
    /// </summary>
    private void UpdateSlider(int selectedUnits = 0)
    {
        Slider = Slider ?? new SliderContext();
        
        Slider.Init(selectedUnits, _count, 1, this, UpdateValues);
    }
    protected virtual void SetUnitImage(Unit unit)
    {
        SetImage(ImageProperty, DataHelper.GetUnitIcon(unit));
    }

    #endregion Public Instance Methods

    #region  Instance Methods

    /// <summary>
    /// Unhooks the same two handlers that CreateControls added.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.UnitsManager.RecoveryChanged -= RecoveryChangedHandler;
        CoreBase.Game.UnitsManager.RecoveryQueueChanged -= RecoveryQueueChangedHandler;
    }

    /// <summary>
    /// Ignores events when Data is missing or the event is for another city. If the user still has
    /// this unit recovering, that amount becomes the new slider maximum; otherwise the old _count
    /// stays. The slider is then rebuilt, which resets the selection to 0.
    /// </summary>
    private void RecoveryChangedHandler(UpdateTypes type, int cityId, List<UnitId> unitsList)
    {
        if (Data == null)
            return;
        if (cityId != Data.CityId)
            return;

        if (CoreBase.Game.User.RecoveryUnits.ContainsKey(_unit.Id))
            _count = CoreBase.Game.User.RecoveryUnits[_unit.Id];
        UpdateSlider();
    }

    /// <summary>
    /// Queue changes for this city leave _count unchanged but still rebuild the slider, which
    /// resets the selection.
    /// </summary>
    private void RecoveryQueueChangedHandler(UpdateTypes type, int cityId, List<string> queueList)
    {
        if (Data == null)
            return;
        if (cityId != Data.CityId)
            return;

        UpdateSlider();
    }

    /// <summary>
    /// Slider callback that goes back as soon as this unit no longer appears in the user's recovery
    /// pool.
    /// </summary>
    private void UpdateValues()
    {
        if (!CoreBase.Game.User.RecoveryUnits.ContainsKey(_unit.Id))
        {
            PanelManager.Back();
            return;
        }
    }

    #endregion Instance Methods
}
