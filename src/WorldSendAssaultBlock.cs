/*
 * Troop-forming block of the send panel when used for assaults. For an existing assault it shows
 * the remaining time and refreshes it every frame. With no assault in Data yet, it shows the
 * AssaultTimers entry for the chosen startTime. UpdateCounters fills the labels and counters and
 * sets the button state from the selected count against the march limit.
 */
using UnityEngine;

internal class WorldSendAssaultBlock : WorldSendBlock {
    private EZData.Property<string> _privateAssaultStartTimeLabelProperty = new EZData.Property<string>();
    private EZData.Property<string> _privateAssaultStartTimeProperty = new EZData.Property<string>();
    private global::AssaultData _assaultData;

    public WorldSendAssaultBlock() : base("Assault/AssaultSendBlock")
    {
    }
    
    public EZData.Property<string> AssaultStartTimeLabelProperty {
        get {
            return _privateAssaultStartTimeLabelProperty;
        }
    }

    public string AssaultStartTimeLabel {
        get {
            return AssaultStartTimeLabelProperty.GetValue();
        }
        set {
            AssaultStartTimeLabelProperty.SetValue(value);
        }
    }

    public EZData.Property<string> AssaultStartTimeProperty {
        get {
            return _privateAssaultStartTimeProperty;
        }
    }

    public string AssaultStartTime {
        get {
            return AssaultStartTimeProperty.GetValue();
        }
        set {
            AssaultStartTimeProperty.SetValue(value);
        }
    }

    public override void UpdateCounters(int deltaCount, int deltaCapacity, int maxCount, int lastCapacityWithoutBonuse)
    {
        if(this.Data==null) return;
        LastCount     = deltaCount;
        LastCapacity  = deltaCapacity;
        LastCapacityWithoutBonuse = lastCapacityWithoutBonuse;
        // The maxCount argument is replaced by the limit from
        // WorldSendAssaultPanel.GetMaxMarchUnit. That call takes the city, the assault
        // and march type stored in Data.
        maxCount = WorldSendAssaultPanel.GetMaxMarchUnit(Data.CityId, Data.Get<AssaultData>("assaultData"), Data.Get<global::Braredex.Vikings.Server.API.MarchType>("marchType"));

        // With no assault yet the button reads Form, otherwise Send.
        SendButtonText       = _assaultData == null ? Language.Common.Form : Language.Common.Send;
        ChooseAllButtonText  = Language.Common.SelectAll;
        UnselectAllButtonText= Language.Common.RemoveSelected;
        CountLabel           = Language.Attack_Dialog.Number;
        CapacityLabel        = Language.Attack_Dialog.Capacity;
        Count                = FormatCount(maxCount);
        Capacity             = Helper.FormatNumberWithSeparator(LastCapacity, 0);
        Title                = Language.Attack_Dialog.FormationOfTroop;
        // Mathf.Max keeps the threshold at least 1. With a limit of 0 and nothing selected the
        // else branch runs, while selecting 1 unit sets ButtonStateVisibility to 0.
        if(LastCount >= Mathf.Max(maxCount, 1))
        {
            ButtonStateVisibility = 0;
        }
        else
        {
            SwitchButtonStateVisibility(global::Braredex.Vikings.Server.API.Dictionary.UnitClass.Inf);
        }
    }

    protected virtual string FormatCount(int maxCount)
    {
        // Example: 120 selected against a limit of 100 uses the first format, which tags the count
        // differently; 80 against 100 uses the plain one.
        return string.Format(LastCount > maxCount ? "[FF1301]{0}[FEE39B]/ [DBA463]{1}" : "[FEE39B]{0} / [DBA463]{1}", Helper.FormatNumberWithSeparator(LastCount, 0), Helper.FormatNumberWithSeparator(maxCount, 0));
    }
    
    protected override void FrameUpdate()
    {
        if(_assaultData != null)
        {
            // Only an existing assault counts down. The chosen-timer text set in CreateControls
            // stays as it was.
            AssaultStartTime = Helper.SecondsToString(_assaultData.RemainingTime, " ");
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _assaultData = this.Data.Get<global::AssaultData>("assaultData");
        AssaultStartTimeLabel = Language.OnslaughtMoreDetailed_Dialog.TimeUntilBeginningOfOnslaught;

        if (_assaultData != null)
        {
            AssaultStartTime = Helper.SecondsToString(_assaultData.RemainingTime, " ");
        }
        else
        {
            int start = Data.Get<int>("startTime");

            AssaultStartTime = Helper.SecondsToString(CoreBase.Game.Dictionary.AssaultTimers[start], " ");
        }
    }
}
