/*
 * A row with one button under a map location's details: its prefab's button calls ButtonClick, its
 * label is bound to Text and its visibility to ButtonVisible. Subclasses decide what it does.
 */
using EZData;

public class OneButtonBlock : DynamicControl
{
    public OneButtonBlock(string prefabName) : base(string.IsNullOrEmpty(prefabName) ? "World/OneButtonBlock" : prefabName)
    {
        IsFlexibleWidth = true;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        ButtonVisible = true;
    }

    public virtual void ButtonClick()
    {
    }

    #region Bindable fields

    private readonly Property<string> _privateTextProperty = new Property<string>();

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateButtonVisibleProperty = new Property<bool>();

    public Property<bool> ButtonVisibleProperty
    {
        get { return _privateButtonVisibleProperty; }
    }

    public bool ButtonVisible
    {
        get { return ButtonVisibleProperty.GetValue(); }
        set { ButtonVisibleProperty.SetValue(value); }
    }

    #endregion
}
