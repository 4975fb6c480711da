/*
 * Shows one march as a row in the command center list and exposes bindable values that the row's
 * view reads. Each public value wraps a private Property<T>, so setting the plain property updates
 * the bound view. After creation, the subclass places the progress bar through
 * UpdateProgressPosition. Every data update redraws the coloured frame, and button updates choose
 * between a middle and a right speed-up button. The row cleans itself up when its march is removed
 * or leaves the outgoing directions, and it reports detail clicks through the Clicked delegate.
 */
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public abstract class CommandCenterMarchItem : MarchInfoBase
{
    #region Properties

    private readonly Property<bool> _privateAdditionalBrightVisibleProperty = new Property<bool>();

    private readonly Property<bool> _privateSpeedupMiddleVisibleProperty = new Property<bool>();

    private readonly Property<bool> _privateSpeedupRightVisibleProperty = new Property<bool>();

    private readonly Property<Vector3> _privateProgressPositionProperty = new Property<Vector3>();

    private readonly Property<bool> _privateFrameVisibleProperty = new Property<bool>();

    private readonly Property<Color> _privateFrameColorProperty = new Property<Color>();

    private readonly Property<Color> _privateFrameBackgroundColorProperty = new Property<Color>();

    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

    #endregion

    #region Virtual

    /// <summary>
    /// Called after the base controls exist, so the subclass can position the progress element.
    /// </summary>
    protected abstract void UpdateProgressPosition();

    #endregion

    #region Construct, Destruct

    protected CommandCenterMarchItem(Data.MarchBaseData march)
        : base(march, "BuildingsPanel/CommandCenter/Marches/Item")
    {
        // Set once from the march; later updates do not refresh it.
        AdditionalBrightVisible = march.IsAssault;
    }

    #endregion

    #region Property wrappers

    public Property<bool> AdditionalBrightVisibleProperty
    {
        get { return _privateAdditionalBrightVisibleProperty; }
    }

    public bool AdditionalBrightVisible
    {
        get { return AdditionalBrightVisibleProperty.GetValue(); }
        set { AdditionalBrightVisibleProperty.SetValue(value); }
    }

    public Property<bool> SpeedupMiddleVisibleProperty
    {
        get { return _privateSpeedupMiddleVisibleProperty; }
    }

    public bool SpeedupMiddleVisible
    {
        get { return SpeedupMiddleVisibleProperty.GetValue(); }
        set { SpeedupMiddleVisibleProperty.SetValue(value); }
    }

    public Property<bool> SpeedupRightVisibleProperty
    {
        get { return _privateSpeedupRightVisibleProperty; }
    }

    public bool SpeedupRightVisible
    {
        get { return SpeedupRightVisibleProperty.GetValue(); }
        set { SpeedupRightVisibleProperty.SetValue(value); }
    }

    public Property<Vector3> ProgressPositionProperty
    {
        get { return _privateProgressPositionProperty; }
    }

    public Vector3 ProgressPosition
    {
        get { return ProgressPositionProperty.GetValue(); }
        set { ProgressPositionProperty.SetValue(value); }
    }

    public Property<bool> FrameVisibleProperty
    {
        get { return _privateFrameVisibleProperty; }
    }

    public bool FrameVisible
    {
        get { return FrameVisibleProperty.GetValue(); }
        set { FrameVisibleProperty.SetValue(value); }
    }

    public Property<Color> FrameColorProperty
    {
        get { return _privateFrameColorProperty; }
    }

    public Color FrameColor
    {
        get { return FrameColorProperty.GetValue(); }
        set { FrameColorProperty.SetValue(value); }
    }

    public Property<Color> FrameBackgroundColorProperty
    {
        get { return _privateFrameBackgroundColorProperty; }
    }

    public Color FrameBackgroundColor
    {
        get { return FrameBackgroundColorProperty.GetValue(); }
        set { FrameBackgroundColorProperty.SetValue(value); }
    }

    public Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }

    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    #endregion

    #region Actions

    /// <summary>
    /// Receives the row's march; DetailsClick does nothing when no handler is attached.
    /// </summary>
    public ParameterHandler<Data.MarchBaseData> Clicked;

    /// <summary>
    /// PressStart and PressEnd bracket a press, switching the click effect on for its duration.
    /// </summary>
    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    public void DetailsClick()
    {
        if (Clicked != null) Clicked(MarchBase);
    }

    #endregion

    #region Overrides

    protected override void CreateControls()
    {
        base.CreateControls();

        UpdateProgressPosition();
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();

        // Goes through UpdateData, so every control refresh also redraws the frame.
        UpdateData();
    }

    protected override void MarchChanged(UpdateTypes type, int cityId, string key)
    {
        // && binds tighter than ||. A removal, or an update whose march is no longer Out or
        // EndDelivery (for example Return), removes the row instead of refreshing it.
        if (type == UpdateTypes.Remove || type == UpdateTypes.Update && March.Direction != MarchDirection.Out && March.Direction != MarchDirection.EndDelivery)
        {
            Clean();
            return;
        }

        base.MarchChanged(type, cityId, key);
    }

    protected override void ForeignMarchChanged(UpdateTypes type, int cityId, string key)
    {
        base.ForeignMarchChanged(type, cityId, key);

        // The base handler runs first; on removal the row then cleans itself up.
        if (type == UpdateTypes.Remove) Clean();
    }

    protected override void UpdateData()
    {
        base.UpdateData();
        UpdateFrame();
    }

    protected override void UpdateButtonState()
    {
        base.UpdateButtonState();
        // The speed-up button sits on the right when a cancel button is also shown and in the
        // middle when it is alone; neither shows when SpeedupVisible is false.
        SpeedupRightVisible = SpeedupVisible && CancelVisible;
        SpeedupMiddleVisible = SpeedupVisible && !CancelVisible;
    }

    #endregion

    #region Update info

    private void UpdateFrame()
    {
        // Own marches have no frame; foreign marches are tinted by march type.
        FrameVisible = !IsMyMarch;
        if (IsMyMarch) return;

        Color color;
        switch (MarchBase.Type)
        {
            case MarchType.Attack: color = new Color(1, 0, 0); break;
            case MarchType.Combat: color = new Color(0, 0.537f, 0.706f); break;
            case MarchType.SaveResources: color = new Color(0.592f, 0.65f, 0); break;
            // Any other foreign march type hides the frame.
            default: FrameVisible = false; return;
        }

        // Same RGB is used twice, opaque for the frame and at 0.2 alpha for its fill; an Attack
        // gives (1,0,0,1) and (1,0,0,0.2).
        color.a = 1;
        FrameColor = color;
        color.a = 0.2f;
        FrameBackgroundColor = color;
    }

    #endregion
}
