/*
 * Horizontal container that creates each SentinelButton through the IoC container and lets the
 * subclass add a border after every button.
 */
using System;

public abstract class SentinelButtons : DynamicControl
{
    public SentinelButtons() : base("BuildingsPanel/Sentinel/SearchTab/Item/Buttons/SentinelButtonsContainer")
    {
        _layoutType = LayoutType.Horizontal;
    }

    public void AddButton(string name, Action callBack, bool isEnabled = true)
    {
        var btn = IoCSetup.Resolve<SentinelButton>(callBack, name, isEnabled);
        AddChild(btn);

        AddBottomBorder();
    }

    protected abstract void AddBottomBorder();
}
