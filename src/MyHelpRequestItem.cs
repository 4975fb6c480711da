/*
 * One row for the user's own building or research in progress, showing whether alliance help was
 * requested and how many helpers answered. CreateControls derives the labels and help type from
 * the wrapped data, then UpdateTime looks up the matching request among the user's help requests;
 * FrameUpdate polls the user state every frame and refreshes when the requested flag changes. The
 * click methods send help requests, open speed-up panels or complete the work for free, each
 * branching on whether the data is building or research.
 */
using System;
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

internal class MyHelpRequestItem : DynamicControl
{
    /// <summary>
    /// Expected to be BuildingData or ResearchData; any other type leaves the default help type and
    /// no message.
    /// </summary>
    private BaseData _data;

    public MyHelpRequestItem(BaseData data)
        : base("AlliancePanel/AllianceMyHelpItemControl")
    {
        _data = data;
    }

    private readonly Property<bool> _privateHelpEnabledProperty = new Property<bool>();
    public Property<bool> HelpEnabledProperty { get { return _privateHelpEnabledProperty; } }
    public bool HelpEnabled { get { return HelpEnabledProperty.GetValue(); } set { HelpEnabledProperty.SetValue(value); } }

    private readonly Property<bool> _privateFreeBoostEnabledProperty = new Property<bool>();
    public Property<bool> FreeBoostEnabledProperty { get { return _privateFreeBoostEnabledProperty; } }
    public bool FreeBoostEnabled { get { return FreeBoostEnabledProperty.GetValue(); } set { FreeBoostEnabledProperty.SetValue(value); } }

    private readonly Property<string> _privateUserNameProperty = new Property<string>();
    public Property<string> UserNameProperty { get { return _privateUserNameProperty; } }
    public string UserName { get { return UserNameProperty.GetValue(); } set { UserNameProperty.SetValue(value); } }

    private readonly Property<string> _privateMessageProperty = new Property<string>();
    public Property<string> MessageProperty { get { return _privateMessageProperty; } }
    public string Message { get { return MessageProperty.GetValue(); } set { MessageProperty.SetValue(value); } }

    private readonly Property<string> _privateHelpBtnLabelProperty = new Property<string>();
    public Property<string> HelpBtnLabelProperty { get { return _privateHelpBtnLabelProperty; } }
    public string HelpBtnLabel { get { return HelpBtnLabelProperty.GetValue(); } set { HelpBtnLabelProperty.SetValue(value); } }

    private readonly Property<string> _privateTimeTextProperty = new Property<string>();
    public Property<string> TimeTextProperty { get { return _privateTimeTextProperty; } }
    public string TimeText { get { return TimeTextProperty.GetValue(); } set { TimeTextProperty.SetValue(value); } }

    private readonly Property<float> _privateScrollValueProperty = new Property<float>();
    public Property<float> ScrollValueProperty { get { return _privateScrollValueProperty; } }
    public float ScrollValue { get { return ScrollValueProperty.GetValue(); } set { ScrollValueProperty.SetValue(value); } }

    protected override void CreateControls()
    {
        base.CreateControls();
        TimeText = Language.Alliance_PlayerIn_HelpClan_Screen.YouHaventRequestedHelp;

        HelpType type = default(HelpType);
        if (_data is BuildingData)
        {
            var building = _data as BuildingData;
            UserName = Language.City_Dialog.UpgradingBuilding;
            type = HelpType.Constructions;

            // At level 1 the construction message is used; any other level gets the improvement
            // message including the level number.
            if (building.Level == 1)
            {
                Message = string.Format(Language.BuildingInfo.BuildingsConstructionInProgress, Language.Buildings.Name[building.Building.Id].Value);
            }
            else
            {
                Message = string.Format(Language.SpeedUpProcess_Dialog.BuildingIsImprovedUpToLevel, Language.Buildings.Name[building.Building.Id].Value, building.Level);
            }
        }

        if (_data is ResearchData)
        {
            var research = _data as ResearchData;
            UserName = Language.City_Dialog.UpgradingResearch;
            type = HelpType.Researchs;
            // The research type is cast to int to index the localized research names.
            Message = string.Format(Language.SpeedUpProcess_Dialog.ResearchesInProgress, Language.Researches.Name[(int)research.Research.Type].Value, research.Level);
        }

        UpdateTime(type);
    }

    private void UpdateTime(HelpType type)
    {
        // Without a matching request the text reverts and the bar empties; HelpEnabled is left as
        // it was.
        var helpRequest = GetHelpRequest(type);
        if (helpRequest != null)
        {
            HelpEnabled = true;

            int maxRequests = GetMaxHelpRequests();
            TimeText = helpRequest.HelpersCount + "/" + maxRequests;
            // Example: 3 helpers of a maximum of 5 give "3/5" and 0.6; a maximum of 0 makes the
            // float division yield infinity, or NaN with 0 helpers, instead of throwing.
            ScrollValue = (float)helpRequest.HelpersCount / maxRequests;
        }
        else
        {
            TimeText = Language.Alliance_PlayerIn_HelpClan_Screen.YouHaventRequestedHelp;
            ScrollValue = 0f;
        }
    }

    private Data.AllianceHelpRequestData GetHelpRequest(HelpType type)
    {
        // The key stays empty when the data does not match the requested type, so only requests
        // with an empty process key could match.
        var key = string.Empty;
        if (type == HelpType.Constructions)
        {
            var bData = _data as BuildingData;
            if (bData != null) key = bData.QueueKey;
        }
        if (type == HelpType.Researchs)
        {
            var rData = _data as ResearchData;
            if (rData != null) key = rData.QueueKey;
        }

        // Returns the first request matching both type and queue key.
        foreach (var request in CoreBase.Game.User.UserHelpRequests)
        {
            if (request.Type != type) continue;
            if (request.ProcessKey != key) continue;
            return request;
        }
        return null;
    }

    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        var bData = _data as Data.BuildingData;
        if (bData != null)
        {
            // Polled every frame; on a mismatch with the cached flag the state is queried again,
            // stored, and UpdateTime refreshes the text and bar.
            if (HelpEnabled != CoreBase.Game.User.ContainsUserHelpRequest(HelpType.Constructions, bData.QueueKey, bData.CityId))
            {
                HelpEnabled = CoreBase.Game.User.ContainsUserHelpRequest(HelpType.Constructions, bData.QueueKey, bData.CityId);
                UpdateTime(HelpType.Constructions);
            }
        }

        var rData = _data as Data.ResearchData;
        if (rData != null)
        {
            if (HelpEnabled != CoreBase.Game.User.ContainsUserHelpRequest(HelpType.Researchs, rData.QueueKey, rData.CityId))
            {
                HelpEnabled = CoreBase.Game.User.ContainsUserHelpRequest(HelpType.Researchs, rData.QueueKey, rData.CityId);
                UpdateTime(HelpType.Researchs);
            }
        }
    }

    private int GetMaxHelpRequests()
    {
        int count = 0;
        // Looked up by the castle level of the current city, not the city in _data; a missing
        // level leaves count at 0.
        CoreBase.Game.Dictionary.HelpRequestCount.TryGetValue(CoreBase.Game.User.CurrentCity.Castle.Level, out count);
        return count;
    }

    public void HelpClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);

        var bData = _data as Data.BuildingData;
        if (bData != null)
        {
            // Buildings need the city id and queue key; research requests send only the queue key.
            CoreBase.Server.Alliance.RequestConstructHelp(bData.CityId, bData.QueueKey);
        }

        var rData = _data as Data.ResearchData;
        if (rData != null)
        {
            CoreBase.Server.Alliance.RequestResearchHelp(rData.QueueKey);
        }
    }
    public void Accelerate()
    {
        var bData = _data as Data.BuildingData;
        if (bData != null)
        {
            // Opens the speed-up panel for the same queue entry.
            PanelManager.ShowBuildingSpeedup(bData.CityId, bData.QueueKey);
        }

        var rData = _data as Data.ResearchData;
        if (rData != null)
        {
            PanelManager.ShowResearchSpeedup(rData.QueueKey);
        }
    }
    public void FreeAccelerate()
    {
        var bData = _data as Data.BuildingData;
        if (bData != null)
        {
            // When free acceleration is disabled, nothing is sent.
            if (bData.FreeAccelerateDisabled()) return;
            CoreBase.Server.Building.Complete(bData.CityId, bData.QueueKey);
        }

        var rData = _data as Data.ResearchData;
        if (rData != null)
        {
            if (rData.FreeAccelerateDisabled()) return;
            CoreBase.Server.Research.Complete(rData.QueueKey);
        }
    }
}
