/*
 * The count chooser of a list row (units to train or heal, items to buy, resources to send): a
 * slider with minus and plus buttons over the counts from a minimum to a maximum. Init sets the
 * range and the choice and names the owner's handler, called on each change of the choice while
 * the owner lives. MaxNumber is the size of the range (0: one choice only). The prefab binds its
 * slider to Value (0..1), its label to CountText (the count through the row's format) and its
 * buttons to Minus and Plus.
 */
using System;
using EZData;

public class SliderContext : Context
{
    private int _min;
    private int _max;
    private int _selected;
    private string _format = "{0}";
    private DynamicControl _owner;
    private Action _changed;
    private bool _applying;

    public SliderContext()
    {
        ValueProperty.OnChange += ValueChangedHandler;
    }

    public int MinNumber
    {
        get { return _min; }
    }

    public int MaxNumber
    {
        get { return Math.Max(0, _max - _min); }
    }

    public int SelectedCount
    {
        get { return _selected; }
    }

    /// <summary>The hospital rows name the arguments: the minimum is their "type" (0: from none).</summary>
    public void Init(int selectedUnits, int maxUnits, int type, DynamicControl owner, Action onUnitsChanged, string format = "{0}")
    {
        _min = type;
        _max = maxUnits;
        _owner = owner;
        _changed = onUnitsChanged;
        _format = string.IsNullOrEmpty(format) ? "{0}" : format;
        SliderSteps = MaxNumber + 1;
        Select(selectedUnits, false);
    }

    public void SetMaxCount(int max)
    {
        _max = max;
        SliderSteps = MaxNumber + 1;
        Select(_selected, true);
    }

    public void SetSelectedCount(int count)
    {
        Select(count, true);
    }

    public void SetMaxSliderValue()
    {
        Select(_max, true);
    }

    public void ClearSelected()
    {
        Select(_min, true);
    }

    public void Minus()
    {
        Select(_selected - 1, true);
    }

    public void Plus()
    {
        Select(_selected + 1, true);
    }

    public void Dispose()
    {
        _changed = null;
        _owner = null;
    }

    private void Select(int count, bool notify)
    {
        int low = Math.Min(_min, _max);
        count = Math.Max(low, Math.Min(_max, count));
        bool changed = count != _selected;
        _selected = count;

        _applying = true;
        Value = MaxNumber > 0 ? (float)(_selected - _min) / MaxNumber : 0f;
        _applying = false;
        CountText = string.Format(_format, _selected);

        if (notify && changed && _changed != null && (_owner == null || _owner.IsCreated))
            _changed();
    }

    /// <summary>The player moved the slider: the choice follows, to the nearest count.</summary>
    private void ValueChangedHandler()
    {
        if (_applying)
            return;
        Select(_min + (int)Math.Round(Value * MaxNumber), true);
    }

    #region Bindable fields

    private readonly Property<float> _privateValueProperty = new Property<float>();

    public Property<float> ValueProperty
    {
        get { return _privateValueProperty; }
    }

    public float Value
    {
        get { return ValueProperty.GetValue(); }
        set { ValueProperty.SetValue(value); }
    }

    private readonly Property<string> _privateCountTextProperty = new Property<string>();

    public Property<string> CountTextProperty
    {
        get { return _privateCountTextProperty; }
    }

    public string CountText
    {
        get { return CountTextProperty.GetValue(); }
        set { CountTextProperty.SetValue(value); }
    }

    private readonly Property<int> _privateSliderStepsProperty = new Property<int>();

    public Property<int> SliderStepsProperty
    {
        get { return _privateSliderStepsProperty; }
    }

    /// <summary>The slider's stops (0: it moves freely).</summary>
    public int SliderSteps
    {
        get { return SliderStepsProperty.GetValue(); }
        set { SliderStepsProperty.SetValue(value); }
    }

    #endregion
}
