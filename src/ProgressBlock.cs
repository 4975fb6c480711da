/*
 * Base for progress panels that show an icon, caption, description, remaining time and a scroll
 * value, with cancel, speed-up, free speed-up and help buttons. The constructor fills the button
 * and title texts from the localized strings and starts with free boost and help disabled. Every
 * frame while the block is visible, FrameUpdate calls UpdateProgressTime, an empty hook that
 * subclasses override to refresh the countdown. Assigning TimeSeconds there also rebuilds the
 * TimeLeft text.
 */
using System;
using Data;
using Veltelix;
using Braredex.Vikings.Server.API;
using UnityEngine;
using Dictionary = Braredex.Vikings.Server.API.Dictionary;

public abstract class ProgressBlock : BaseBlock
{
    /// <summary>
    /// Defaults are set here, before a subclass constructor body runs, so subclasses can overwrite
    /// any of them in their own constructors.
    /// </summary>
    protected ProgressBlock(string prefabName = "Blocks/Progress") : base(prefabName)
    {
        CancelButtonText = Language.Common.Cancel;
        BoostButtonText = Language.Common.SpeedUp;
        FreeBoostButtonText = Language.Common.FreeOfCharge;
        Title = Language.SpeedUpProcess_Dialog.ProgressOfPerformance;
        FreeBoostEnabled = false;
        HelpEnabled = false;
    }

    /// <summary>
    /// Empty button hooks: without an override, that button does nothing.
    /// </summary>
    public virtual void CancelClick() { }
    public virtual void BoostClick() { }
    public virtual void FreeBoostClick() { }
    public virtual void HelpClick() { }

    /// <summary>
    /// Always false and not virtual. IsHelpAvailable is the overridable counterpart.
    /// </summary>
    protected bool Helpable
    {
        get { return false; }
    }
    public virtual bool IsHelpAvailable
    {
        get { return false; }
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        // Skipping hidden blocks keeps the per-frame refresh from running while nothing is shown.
        if (!Visible)
        {
            return;
        }
        UpdateProgressTime();
    }

    /// <summary>
    /// Called once per visible frame after the base update. An override should stay cheap, since it
    /// runs every frame.
    /// </summary>
    protected virtual void UpdateProgressTime() { }

    #region Bindable fields

    private readonly EZData.Property<Texture2D> _privateIconProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> IconProperty
    {
        get { return _privateIconProperty; }
    }

    public Texture2D Icon
    {
        get { return IconProperty.GetValue(); }
        set { IconProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();

    public EZData.Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();

    public EZData.Property<string> CaptionProperty
    {
        get { return _privateCaptionProperty; }
    }

    public string Caption
    {
        get { return CaptionProperty.GetValue(); }
        set { CaptionProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTimeLeftProperty = new EZData.Property<string>();

    public EZData.Property<string> TimeLeftProperty
    {
        get { return _privateTimeLeftProperty; }
    }

    public string TimeLeft
    {
        get { return TimeLeftProperty.GetValue(); }
        set { TimeLeftProperty.SetValue(value); }
    }

    private readonly EZData.Property<double> _privateTimeSecondsProperty = new EZData.Property<double>();

    public EZData.Property<double> TimeSecondsProperty
    {
        get { return _privateTimeSecondsProperty; }
    }

    public double TimeSeconds
    {
        get { return TimeSecondsProperty.GetValue(); }
        // Writes TimeLeft first from the seconds, with parts joined by a space, then stores the
        // seconds, so bindings to both see matching values. Assigning TimeLeft directly leaves
        // TimeSeconds unchanged.
        set
        {
            TimeLeft = Helper.SecondsToString((float)value, " ");
            TimeSecondsProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Progress value for the bar. Nothing here derives it from TimeSeconds, so it is set on its
    /// own.
    /// </summary>
    private readonly EZData.Property<float> _privateScrollValueProperty = new EZData.Property<float>();

    public EZData.Property<float> ScrollValueProperty
    {
        get { return _privateScrollValueProperty; }
    }

    public float ScrollValue
    {
        get { return ScrollValueProperty.GetValue(); }
        set { ScrollValueProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();

    public EZData.Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    /// <summary>
    /// False from the constructor until something enables it; HelpEnabled starts the same way.
    /// </summary>
    private readonly EZData.Property<bool> _privateFreeBoostEnabledProperty = new EZData.Property<bool>();

    public EZData.Property<bool> FreeBoostEnabledProperty
    {
        get { return _privateFreeBoostEnabledProperty; }
    }

    public bool FreeBoostEnabled
    {
        get { return FreeBoostEnabledProperty.GetValue(); }
        set { FreeBoostEnabledProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateHelpEnabledProperty = new EZData.Property<bool>();

    public EZData.Property<bool> HelpEnabledProperty
    {
        get { return _privateHelpEnabledProperty; }
    }

    public bool HelpEnabled
    {
        get { return HelpEnabledProperty.GetValue(); }
        set { HelpEnabledProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCancelButtonTextProperty = new EZData.Property<string>();

    public EZData.Property<string> CancelButtonTextProperty
    {
        get { return _privateCancelButtonTextProperty; }
    }

    public string CancelButtonText
    {
        get { return CancelButtonTextProperty.GetValue(); }
        set { CancelButtonTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateBoostButtonTextProperty = new EZData.Property<string>();

    public EZData.Property<string> BoostButtonTextProperty
    {
        get { return _privateBoostButtonTextProperty; }
    }

    public string BoostButtonText
    {
        get { return BoostButtonTextProperty.GetValue(); }
        set { BoostButtonTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateFreeBoostButtonTextProperty = new EZData.Property<string>();

    public EZData.Property<string> FreeBoostButtonTextProperty
    {
        get { return _privateFreeBoostButtonTextProperty; }
    }

    public string FreeBoostButtonText
    {
        get { return FreeBoostButtonTextProperty.GetValue(); }
        set { FreeBoostButtonTextProperty.SetValue(value); }
    }

    /// <summary>
    /// The button GameObjects are exposed so that code can reach the buttons themselves, not just
    /// their texts.
    /// </summary>
    private readonly EZData.Property<GameObject> _privateFreeBoostButtonGameObjectProperty = new EZData.Property<GameObject>();

    public EZData.Property<GameObject> FreeBoostButtonGameObjectProperty
    {
        get { return _privateFreeBoostButtonGameObjectProperty; }
    }

    public GameObject FreeBoostButtonGameObject
    {
        get { return FreeBoostButtonGameObjectProperty.GetValue(); }
        set { FreeBoostButtonGameObjectProperty.SetValue(value); }
    }

    private readonly EZData.Property<GameObject> _privateBoostButtonGameObjectProperty = new EZData.Property<GameObject>();

    public EZData.Property<GameObject> BoostButtonGameObjectProperty
    {
        get { return _privateBoostButtonGameObjectProperty; }
    }

    public GameObject BoostButtonGameObject
    {
        get { return BoostButtonGameObjectProperty.GetValue(); }
        set { BoostButtonGameObjectProperty.SetValue(value); }
    }
    #endregion
}
