/*
 * Single action button: the constructor stores the callback, label and enabled flag, and
 * OnButtonClick runs the callback only while Enabled is true.
 */
using System;

public class SentinelButton : DynamicControl
{
    private readonly Action _callBack;

    private readonly EZData.Property<string> _privateButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ButtonTextProperty {
        get
        {
            return _privateButtonTextProperty;
        }
    }
    public string ButtonText
    {
        get
        {
            return ButtonTextProperty.GetValue();
        }
        set
        {
            ButtonTextProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Can change after construction; OnButtonClick reads it at click time.
    /// </summary>
    private readonly EZData.Property<bool> _privateEnabledProperty = new EZData.Property<bool>();
    public EZData.Property<bool> EnabledProperty {
        get
        {
            return _privateEnabledProperty;
        }
    }
    public bool Enabled
    {
        get
        {
            return EnabledProperty.GetValue();
        }
        set
        {
            EnabledProperty.SetValue(value);
        }
    }

    public SentinelButton(Action callBack, string name, bool isEnabled) :base("BuildingsPanel/Sentinel/SearchTab/Item/Buttons/SentinelButton")
    {
        _callBack = callBack;
        ButtonText = name;
        Enabled = isEnabled;
    }

    /// <summary>
    /// Clicks on a disabled button are dropped instead of running the callback.
    /// </summary>
    public void OnButtonClick()
    {
        if(Enabled)
            _callBack();
    }
}
