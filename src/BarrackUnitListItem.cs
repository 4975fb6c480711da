/*
 * One kind of warrior in the barracks' list: its name, picture and how many the city has. A tap
 * opens the warrior's panel for training. The picture loads the first time the item is seen.
 */
using EZData;
using UnityEngine;

public class BarrackUnitListItem : DynamicControl
{
    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<string> _privateCountProperty = new Property<string>();
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

    private Transform _content;
    /// <summary>
    /// Set on the first visible call to SetContentVisible, so the icon is requested only once;
    /// hiding and showing the item again keeps the loaded image.
    /// </summary>
    private bool _imageLoaded;

    public BarrackUnitListItem(DictionaryInfo.Unit unit) : base("BuildingsPanel/Barrack/BarrackUnitListItem")
    {
        Unit = unit;
    }

    public DictionaryInfo.Unit Unit { get; private set; }

    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    public Property<string> CountProperty { get { return _privateCountProperty; } }
    public string Count { get { return CountProperty.GetValue(); } set { CountProperty.SetValue(value); } }

    public Property<Texture2D> ImageProperty { get { return _privateImageProperty; } }

    public Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    public bool ClickEffectEnable { get { return ClickEffectEnableProperty.GetValue(); } set { ClickEffectEnableProperty.SetValue(value); } }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The unit's id, cast to int, indexes the language table of unit names.
        Name = (string)Language.Units.Name[(int)Unit.Id];
        Data.UnitData unitData;
        // If there is no city for the current city id, or that city has no entry for this unit,
        // the count shows 0 instead of failing.
        var city = CoreBase.Game.User.GetCity(Data.CityId);
        Count = Helper.FormatNumberWithSeparator(city != null && city.Units.TryGetValue(Unit.Id, out unitData) ? unitData.Count : 0);
    }

    public void SetContentVisible(bool visible)
    {
        // Until the view instance exists nothing is shown or hidden, and the image stays unloaded
        // for a later call.
        if (!Instance)
            return;

        // The Content child is looked up once and cached; if it is missing, the lookup repeats on
        // each call while the image still loads.
        if (!_content)
            _content = Instance.transform.Find("Content");
        if (_content)
            _content.gameObject.SetActive(visible);

        if (visible && !_imageLoaded)
        {
            _imageLoaded = true;
            SetImage(ImageProperty, Unit.Icon);
        }
    }

    public void Click()
    {
        // Opens this unit's panel for the current city, with the same fixed flags on every tap.
        PanelManager.OpenUnitDetails(Data.CityId, Unit.Id, true, false, false, true);
    }

    public void PressStart()
    {
        // PressStart and PressEnd switch the bound click effect on and off, so it shows only while
        // the item is held.
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }
}
