/*
 * A row of buttons under a map location's details: left and right, a center one (or its disabled
 * look) and, where the location has the dignity mechanics, a dignity button. The prefab's buttons
 * call the *Click methods, and its labels and visibility are bound to the properties below.
 */
using EZData;

public class ThreeButtonBlock : DynamicControl
{
    /// <summary>
    /// A null or empty prefab name falls back to the default World/ThreeButtonBlock prefab.
    /// </summary>
    public ThreeButtonBlock(string prefabName) : base(string.IsNullOrEmpty(prefabName) ? "World/ThreeButtonBlock" : prefabName)
    {
        IsFlexibleWidth = true;
    }

    /// <summary>Whether the location shows the dignity button.</summary>
    protected virtual bool HasDignityMechanics
    {
        // False here, so the dignity button stays hidden unless a subclass overrides this.
        get { return false; }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Only the left and right buttons are shown here; the center buttons' visibility is left
        // to subclasses or callers.
        LeftButtonVisible = RightButtonVisible = true;
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        // Set again on every update, so DignityVisible always follows HasDignityMechanics, and a
        // value set from outside holds only until the next update.
        DignityVisible = HasDignityMechanics;
    }

    /// <summary>
    /// The click handlers do nothing here; subclasses override the ones their buttons use.
    /// </summary>
    public virtual void LeftClick()
    {
    }

    public virtual void RightClick()
    {
    }

    public virtual void CenterClick()
    {
    }

    public virtual void DignityClick()
    {
    }

    #region Bindable fields

    /// <summary>
    /// Each bindable value pairs a readonly Property, which the prefab binds to, with a plain
    /// property that reads and writes through it. The Property object never changes, so a binding
    /// made once stays valid.
    /// </summary>
    private readonly Property<string> _privateLeftTextProperty = new Property<string>();

    public Property<string> LeftTextProperty
    {
        get { return _privateLeftTextProperty; }
    }

    public string LeftText
    {
        get { return LeftTextProperty.GetValue(); }
        set { LeftTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateRightTextProperty = new Property<string>();

    public Property<string> RightTextProperty
    {
        get { return _privateRightTextProperty; }
    }

    public string RightText
    {
        get { return RightTextProperty.GetValue(); }
        set { RightTextProperty.SetValue(value); }
    }

    private readonly Property<string> _privateCenterTextProperty = new Property<string>();

    public Property<string> CenterTextProperty
    {
        get { return _privateCenterTextProperty; }
    }

    public string CenterText
    {
        get { return CenterTextProperty.GetValue(); }
        set { CenterTextProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateLeftButtonVisibleProperty = new Property<bool>();

    public Property<bool> LeftButtonVisibleProperty
    {
        get { return _privateLeftButtonVisibleProperty; }
    }

    public bool LeftButtonVisible
    {
        get { return LeftButtonVisibleProperty.GetValue(); }
        set { LeftButtonVisibleProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateRightButtonVisibleProperty = new Property<bool>();

    public Property<bool> RightButtonVisibleProperty
    {
        get { return _privateRightButtonVisibleProperty; }
    }

    public bool RightButtonVisible
    {
        get { return RightButtonVisibleProperty.GetValue(); }
        set { RightButtonVisibleProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateCenterButtonVisibleProperty = new Property<bool>();

    public Property<bool> CenterButtonVisibleProperty
    {
        get { return _privateCenterButtonVisibleProperty; }
    }

    public bool CenterButtonVisible
    {
        get { return CenterButtonVisibleProperty.GetValue(); }
        set { CenterButtonVisibleProperty.SetValue(value); }
    }

    /// <summary>
    /// The disabled look of the center button. Nothing here keeps it and CenterButtonVisible apart,
    /// so callers set both.
    /// </summary>
    private readonly Property<bool> _privateCenterDisabledButtonVisibleProperty = new Property<bool>();

    public Property<bool> CenterDisabledButtonVisibleProperty
    {
        get { return _privateCenterDisabledButtonVisibleProperty; }
    }

    public bool CenterDisabledButtonVisible
    {
        get { return CenterDisabledButtonVisibleProperty.GetValue(); }
        set { CenterDisabledButtonVisibleProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateDignityVisibleProperty = new Property<bool>();

    public Property<bool> DignityVisibleProperty
    {
        get { return _privateDignityVisibleProperty; }
    }

    public bool DignityVisible
    {
        get { return DignityVisibleProperty.GetValue(); }
        set { DignityVisibleProperty.SetValue(value); }
    }

    /// <summary>
    /// Only callers set this, unlike DignityVisible, which UpdateControls drives.
    /// </summary>
    private readonly Property<bool> _privateDignityButtonEnabledProperty = new Property<bool>();

    public Property<bool> DignityButtonEnabledProperty
    {
        get { return _privateDignityButtonEnabledProperty; }
    }

    public bool DignityButtonEnabled
    {
        get { return DignityButtonEnabledProperty.GetValue(); }
        set { DignityButtonEnabledProperty.SetValue(value); }
    }

    #endregion
}
