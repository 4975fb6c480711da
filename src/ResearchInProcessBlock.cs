/*
 * Info block for one queued research. Its title names the research and level. Each late frame it
 * refreshes the remaining-time text and the flags for the free boost, clan help and complete
 * elements. The buttons send the held research's queue key to the server or open the speedup
 * panel. UpdateData swaps the held research and rebuilds the title, so a parent can reuse one
 * block as the queue changes.
 */
using Data;
using Assets.Scripts.NGUIScripts;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

public class ResearchInProcessBlock : DynamicControl
{
    /// <summary>
    /// Not readonly because UpdateData replaces it; every handler reads its QueueKey.
    /// </summary>
    private ResearchData _researchData;
    public ResearchInProcessBlock(ResearchData data)
        : base("BuildingsStorePanel/InfoBlock")
    {
        _researchData = data;
        Title = string.Format(Language.SpeedUpProcess_Dialog.ResearchIsImprovedUpToLevel,
                              Language.Researches.Name[(int)data.Research.Type], data.Level);
    }

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }
    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    private readonly Property<string> _privateTimeTextProperty = new Property<string>();
    public Property<string> TimeTextProperty
    {
        get { return _privateTimeTextProperty; }
    }
    public string TimeText
    {
        get { return TimeTextProperty.GetValue(); }
        set { TimeTextProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateFreeBoostEnabledProperty = new Property<bool>();
    public Property<bool> FreeBoostEnabledProperty
    {
        get { return _privateFreeBoostEnabledProperty; }
    }
    public bool FreeBoostEnabled
    {
        get { return FreeBoostEnabledProperty.GetValue(); }
        set { FreeBoostEnabledProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateCompleteVisibleProperty = new Property<bool>();
    public Property<bool> CompleteVisibleProperty
    {
        get { return _privateCompleteVisibleProperty; }
    }
    public bool CompleteVisible
    {
        get { return CompleteVisibleProperty.GetValue(); }
        set { CompleteVisibleProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateHelpEnabledProperty = new Property<bool>();
    public Property<bool> HelpEnabledProperty
    {
        get { return _privateHelpEnabledProperty; }
    }
    public bool HelpEnabled
    {
        get { return HelpEnabledProperty.GetValue(); }
        set { HelpEnabledProperty.SetValue(value); }
    }

    protected override void FrameLateUpdate()
    {
        base.FrameLateUpdate();
        // Recomputed every frame from the held data, so the text counts down while RemainingTime
        // falls.
        TimeText = Helper.SecondsToString(_researchData.RemainingTime, " ");
        
        // The comparison is strict. With a 300-second allowance, 299 seconds left enables the free
        // boost but exactly 300 does not.
        FreeBoostEnabled = _researchData.RemainingTime < DataHelper.GetFreeSpeedupSeconds();
        // Help needs four things: no free boost, membership in an alliance whose id is positive,
        // and no existing research help request for this queue key.
        HelpEnabled = !FreeBoostEnabled && CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Id > 0 && IsHelpAvailable;
        // 0.1 seconds is the threshold, so a remaining time of 0.1 or less already shows the
        // complete element.
        if (_researchData.RemainingTime <= 0.1f)
        {
            CompleteVisible = true;
        }
        else
        {
            CompleteVisible = false;
        }
    }

    public void UpdateData(ResearchData data)
    {
        // Passing the data the block already holds returns early and leaves the title as it is.
        if (_researchData != null && _researchData == data)
        {
            return;
        }

        _researchData = data;
        Title = string.Format(Language.SpeedUpProcess_Dialog.ResearchIsImprovedUpToLevel,
                              Language.Researches.Name[(int)data.Research.Type], data.Level);
    }

    public void OnFreeBoostClick()
    {
        // Nothing is sent when there is no data or when the data reports free acceleration as
        // disabled.
        if (_researchData == null || _researchData.FreeAccelerateDisabled())
        {
            return;
        }

        CoreBase.Server.Research.Complete(_researchData.QueueKey);
    }

    public void OnSpeedupClick()
    {
        if (_researchData == null)
        {
            return;
        }

        PanelManager.ShowResearchSpeedup(_researchData.QueueKey);
    }

    public void HelpClick()
    {
        // Checked again on click because a request for this queue key may have been made since the
        // last frame.
        if (!IsHelpAvailable)
        {
            return;
        }

        CoreBase.Server.Alliance.RequestResearchHelp(_researchData.QueueKey);
    }

    public bool IsHelpAvailable
    {
        // Available while the user has no Research help request stored for this queue key.
        get { return !CoreBase.Game.User.ContainsUserHelpRequest(HelpType.Research, _researchData.QueueKey); }
    }
}
