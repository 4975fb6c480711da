/*
 * Tab header button whose state lives in bindable EZData properties: selection, click highlight,
 * caption, three sprite icons, two counters and flags derived from them. Clicking only raises
 * Clicked; the owning Tabs strip subscribes, decides the selection and writes Selected back, which
 * in turn drives ClickEffectEnable. PressStart and PressEnd show the highlight while pressed and
 * otherwise follow the selection. UpdateCounter must be called after Counter or AdditionalCounter
 * changes to refresh the three counter flags. Orientation is read from a parent Tabs at creation
 * and decides whether the button reports any preferred size.
 */
using System;
using Anchor = UnityEngine.TextAnchor;
using Object = UnityEngine.Object;

public class TabButton : DynamicControl
{
    #region Вложенные типы

    #region Делегаты

    /// <summary>
    /// Raised by Click with this button as the argument; Tabs uses it to find the button's index
    /// among its children.
    /// </summary>
    public event ParameterHandler<TabButton> Clicked;

    #endregion Делегаты

    #endregion Вложенные типы

    #region Переменные

    /// <summary>
    /// Copied from the parent Tabs in CreateControls; stays false when the parent is not a Tabs, so
    /// PreferableSize is then a default Point.
    /// </summary>
    private bool _isHorizontal;
    /// <summary>
    /// Icon name kept from the constructor and pushed into both SpriteIcon and SmallSpriteIcon only
    /// after base.CreateControls has run.
    /// </summary>
    private readonly string _spriteIcon;

    #endregion Переменные

    #region Конструкторы

    /// <summary>
    /// A null or empty prefabName is passed to the base as is and then replaced with "TabButton"; a
    /// null or empty caption leaves Text unset.
    /// </summary>
    public TabButton(string prefabName = null, string caption = null, string spriteIcon = "")
        : base(prefabName)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            PrefabName = "TabButton";
        }

        if (!string.IsNullOrEmpty(caption))
        {
            Text = caption;
        }
        _spriteIcon = spriteIcon;
        IsFlexibleWidth = true;
    }

    #endregion Конструкторы

    #region Свойства

    private readonly EZData.Property<bool> _privateSelectedProperty = new EZData.Property<bool>();
    public EZData.Property<bool> SelectedProperty { get { return _privateSelectedProperty; } }
    /// <summary>
    /// Setting it also copies the stored value into ClickEffectEnable, so selecting a tab turns its
    /// highlight on and deselecting turns it off.
    /// </summary>
    public virtual bool Selected {
        get { return SelectedProperty.GetValue(); }
        set {
            SelectedProperty.SetValue(value);
            // Reads back through the getter, so the highlight follows whatever the property holds
            // after SetValue.
            ClickEffectEnable = Selected;
        }
    }

    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    public bool ClickEffectEnable {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsOnlyAdditionalProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsOnlyAdditionalProperty { get { return _privateIsOnlyAdditionalProperty; } }
    public bool IsOnlyAdditional {
        get { return IsOnlyAdditionalProperty.GetValue(); }
        set { IsOnlyAdditionalProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsOnlyCounterProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsOnlyCounterProperty { get { return _privateIsOnlyCounterProperty; } }
    public bool IsOnlyCounter {
        get { return IsOnlyCounterProperty.GetValue(); }
        set { IsOnlyCounterProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsBothCountersProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsBothCountersProperty { get { return _privateIsBothCountersProperty; } }
    public bool IsBothCounters {
        get { return IsBothCountersProperty.GetValue(); }
        set { IsBothCountersProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
    public EZData.Property<string> TextProperty { get { return _privateTextProperty; } }
    public string Text {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateSpriteIconProperty = new EZData.Property<string>();
    public EZData.Property<string> SpriteIconProperty { get { return _privateSpriteIconProperty; } }
    public string SpriteIcon {
        get { return SpriteIconProperty.GetValue(); }
        set { SpriteIconProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateSmallSpriteIconProperty = new EZData.Property<string>();
    public EZData.Property<string> SmallSpriteIconProperty { get { return _privateSmallSpriteIconProperty; } }
    public string SmallSpriteIcon {
        get { return SmallSpriteIconProperty.GetValue(); }
        set { SmallSpriteIconProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCounterSpriteIconProperty = new EZData.Property<string>();
    public EZData.Property<string> CounterSpriteIconProperty { get { return _privateCounterSpriteIconProperty; } }
    public string CounterSpriteIcon {
        get { return CounterSpriteIconProperty.GetValue(); }
        set { CounterSpriteIconProperty.SetValue(value); }
    }

    private readonly EZData.Property<int> _privateCounterProperty = new EZData.Property<int>();
    public EZData.Property<int> CounterProperty { get { return _privateCounterProperty; } }
    public int Counter {
        get { return CounterProperty.GetValue(); }
        set { CounterProperty.SetValue(value); }
    }

    private readonly EZData.Property<int> _privateAdditionalCounterProperty = new EZData.Property<int>();
    public EZData.Property<int> AdditionalCounterProperty { get { return _privateAdditionalCounterProperty; } }
    public int AdditionalCounter {
        get { return AdditionalCounterProperty.GetValue(); }
        set { AdditionalCounterProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsRedPlusIconProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsRedPlusIconProperty { get { return _privateIsRedPlusIconProperty; } }
    public bool IsRedPlusIcon {
        get { return IsRedPlusIconProperty.GetValue(); }
        set { IsRedPlusIconProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsGreenPlusIconProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsGreenPlusIconProperty { get { return _privateIsGreenPlusIconProperty; } }
    public bool IsGreenPlusIcon {
        get { return IsGreenPlusIconProperty.GetValue(); }
        set { IsGreenPlusIconProperty.SetValue(value); }
    }

    /// <summary>
    /// A tab in a vertical strip returns a new default Point; only horizontal strips use the base
    /// size.
    /// </summary>
    public override Point PreferableSize
    {
        get { return !_isHorizontal ? new Point() : base.PreferableSize; }
    }

    #endregion Свойства

    #region Методы

    /// <summary>
    /// Does nothing when no handler is subscribed; it does not change Selected itself.
    /// </summary>
    public virtual void Click()
    {
        if (Clicked != null)
        {
            Clicked(this);
        }
    }

    /// <summary>
    /// Shows the click highlight for the length of a press, whether or not the tab is selected.
    /// </summary>
    public virtual void PressStart()
    {
        ClickEffectEnable = true;
    }

    /// <summary>
    /// Restores the highlight to the selection state: pressing an unselected tab turns the effect
    /// on, and releasing it turns the effect off again.
    /// </summary>
    public virtual void PressEnd()
    {
        ClickEffectEnable = Selected;
    }

    protected override void CreateControls()
    {
        // The orientation is sampled once here; later changes to the parent's IsHorizontal do not
        // reach this button.
        var parentTabs = Parent as Tabs;
        if (parentTabs != null)
        {
            _isHorizontal = parentTabs.IsHorizontal;
        }
        base.CreateControls();

        SmallSpriteIcon = _spriteIcon;
        SpriteIcon = _spriteIcon;
    }

    /// <summary>
    /// Maps the two counters to at most one of IsOnlyCounter, IsOnlyAdditional and IsBothCounters.
    /// Example: Counter 3 with AdditionalCounter 0 sets only IsOnlyCounter; 0 and 0 clear all
    /// three. A negative value matches none of the four checks, so the flags keep their previous
    /// values.
    /// </summary>
    public void UpdateCounter()
    {
        if (Counter > 0 && AdditionalCounter == 0)
        {
            IsOnlyCounter = true;
            IsOnlyAdditional = false;
            IsBothCounters = false;
        }
        if (Counter == 0 && AdditionalCounter > 0)
        {
            IsOnlyCounter = false;
            IsOnlyAdditional = true;
            IsBothCounters = false;
        }
        if (Counter > 0 && AdditionalCounter > 0)
        {
            IsOnlyCounter = false;
            IsOnlyAdditional = false;
            IsBothCounters = true;
        }
        if (Counter == 0 && AdditionalCounter == 0)
        {
            IsOnlyCounter = false;
            IsOnlyAdditional = false;
            IsBothCounters = false;
        }
    }

    #endregion Методы
}
