/*
 * Status block for a wonder. CreateControls writes the base "Status" label and loads the wonder's
 * small icon, using the location's Point.Z as the kingdom. After that, FrameUpdate rewrites the
 * state label every frame and shows a countdown only while a timed state has seconds left.
 * EnterClick opens the world wonder panel for this location.
 */
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class WonderStatusControl : DynamicControl
{
    #region Properties

    readonly Property<string> _privateStatusProperty = new Property<string>();
    public Property<string> StatusProperty
    {
        get { return _privateStatusProperty; }
    }
    public string Status
    {
        get { return StatusProperty.GetValue(); }
        set { StatusProperty.SetValue(value); }
    }

    readonly Property<string> _privateTimeTextProperty = new Property<string>();
    public Property<string> TimeTextProperty
    {
        get { return _privateTimeTextProperty;}
    }
    public string TimeText
    {
        get { return TimeTextProperty.GetValue(); }
        set { TimeTextProperty.SetValue(value); }
    }

    readonly Property<bool> _privateTimerVisibleProperty = new Property<bool>();
    public Property<bool> TimerVisibleProperty
    {
        get { return _privateTimerVisibleProperty; }
    }
    public bool TimerVisible
    {
        get { return TimerVisibleProperty.GetValue(); }
        set { TimerVisibleProperty.SetValue(value); }
    }

    readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }
    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    #endregion

    public WonderStatusControl()
        : base("World/Wonder/WonderSatusBlock")
    {
    }

    #region Event handlers
    
    public void EnterClick()
    {
        // The -1 and false arguments are passed through to the panel unchanged.
        PanelManager.ShowWorldWonderPanel(Data.WorldLocation, -1, false);
    }
    #endregion

    #region Private methods

    protected virtual void SetStatusBaseText()
    {
        Status = "[DCA563]" + Language.Locations_Dialog.Status + "[-]";
    }

    protected virtual void SetStatus()
    {
        // Both Free and Mobilization show "Open". Any state not listed here leaves Status as it
        // was, which can be the base text from SetStatusBaseText, since both methods write the
        // same property.
        switch (Data.WorldLocation.Data.WonderState)
        {
            case WonderLocationState.Free:
                Status = "[24160b]" + Language.Locations_Dialog.Open + "[-]";
                break;
            case WonderLocationState.Capture:
                Status = "[8D0802]" + Language.Locations_Dialog.Siege + "[-]";
                break;
            case WonderLocationState.Mobilization:
                Status = "[24160b]" + Language.Locations_Dialog.Open + "[-]";
                break;
            case WonderLocationState.UnderProtection:
                Status = "[4d730f]" + Language.Locations_Dialog.UnderProtection + "[-]";
                break;
        }
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();

        SetStatusBaseText();
        // Point.Z of the location is what selects the wonder.
        var wonder = DataHelper.GetWonderByKingdom(Data.WorldLocation.Point.Z);

        SetImage(ImageProperty, wonder.EmailIconSmall, false);
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        SetStatus();

        // The timer is hidden when the time is zero or negative, or when the state has no timer.
        // For example, 3725 seconds in Capture is shown through Helper.SecondsToString with a
        // space separator.
        var time = Data.WorldLocation.Data.StateTimeSeconds;
        TimerVisible = HasProgress && time > 0;
        if (TimerVisible)
            TimeText = Helper.SecondsToString(time, " ");
    }

    /// <summary>
    /// Only UnderProtection and Capture count as timed states.
    /// </summary>
    private bool HasProgress
    {
        get
        {
            return Data.WorldLocation.Data.WonderState == WonderLocationState.UnderProtection ||
                   Data.WorldLocation.Data.WonderState == WonderLocationState.Capture;
        }
    }
    #endregion
}
