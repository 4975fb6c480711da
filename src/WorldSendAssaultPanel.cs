/*
 * Sends the selected units, with or without the hero, either to create a group assault at a world
 * point or to join an existing one, as _marchType decides. TryToSendMarch collects the counts from
 * the scroll list and makes the server call. It then blocks further clicks until a server error or
 * Clean. Replies arrive as events: AssaultAdd after a create, and BasePlugin.Waiting after a join.
 * AssaultUpdate, AssaultDelete and AssaultJoinResponse keep the panel tied to its assault. Clean
 * must undo every subscription made in CreateControls and TryToSendMarch.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Server;

internal class WorldSendAssaultPanel : WorldSendUnitsPanel
{
    /// <summary>
    /// Assault read from the panel data entry "assaultData". It supplies the join id and the free
    /// capacity, and it filters update and delete events.
    /// </summary>
    private AssaultData _assaultData;
    /// <summary>
    /// Set once a request is sent, so further clicks do nothing; only a server error or Clean
    /// clears it.
    /// </summary>
    private bool blockSendClick;

    public override void Clean()
    {
        CoreBase.Server.Error.Error -= HandleError;
        CoreBase.Game.AssaultManager.AssaultUpdate -= AssaultUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultJoinResponse -= AssaultJoinResponseHandler;
        // Removed here as well, because it is subscribed only after a create request and may still
        // be pending when the panel closes.
        CoreBase.Game.AssaultManager.AssaultAdd -= AssaultAddHandler;
        CoreBase.Game.AssaultManager.AssaultDelete -= AssaultDeleteHandler;
        blockSendClick = false;
        base.Clean();
    }

    protected override void CreateControls()
    {
        _assaultData = Data.Get<AssaultData>("assaultData");
        base.CreateControls();
        CoreBase.Server.Error.Error += this.HandleError;
        CoreBase.Game.AssaultManager.AssaultUpdate += this.AssaultUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultDelete += this.AssaultDeleteHandler;
        CoreBase.Game.AssaultManager.AssaultJoinResponse += this.AssaultJoinResponseHandler;
    }

    protected override void TryToSendMarch(bool force = false, bool noHeroAlertFlag = false)
    {
        // Checks run in this order: the click lock, then the hero prompt, then the base checks,
        // then the no-aggression check. The hero prompt appears when the hero is neither busy nor
        // chosen and noHeroAlertFlag is false. Passing force skips the no-aggression check.
        if (blockSendClick)
        {
            return;
        }

        if (!_hero.HeroBusy && !_sendHero && !noHeroAlertFlag)
        {
            NoHeroSelectedAlert();
            return;
        }

        if (!DoBasicCheck())
        {
            return;
        }

        if (!force && !CheckMyNoAgression())
        {
            return;
        }

        var hasShips = false;
        var hasSomethingElse = false;
        // Maps each unit id to its selected count; children that are not unit items, and items
        // with a count of zero, are skipped.
        var data = new Dictionary<UnitId, int>();
        for (var i = 0; i < _scroll.ChildCount; i++)
        {
            var item = _scroll.GetChild(i) as WorldSendUnitItem;
            if (item == null)
            {
                continue;
            }

            if (item.SelectedCount == 0)
            {
                continue;
            }
            data[item.Unit.Id] = item.SelectedCount;

            hasSomethingElse |= item.Unit.Unit.Type != UnitType.Ship;
            hasShips |= item.Unit.Unit.Type == UnitType.Ship;
        }

        if (_marchType == MarchType.Assault)
        {
            // FantomId is sent only when FantomAvailable is true, otherwise 0. A create also sends
            // the "startTime" panel value, while a join sends the assault id instead.
            CoreBase.Server.Assault.CreateAssault(Data.CityId, Data.WorldLocationPoint, data, _sendHero, Data.Get<int>("startTime"),
                CoreBase.Game.User.CurrentCity.Hero.FantomAvailable() ? CoreBase.Game.User.CurrentCity.Hero.FantomId : 0);
        }
        else if (_marchType == MarchType.AssaultJoin)
        {
            CoreBase.Server.Assault.AssaultJoin(_assaultData.Id, Data.CityId, data, _sendHero, CoreBase.Game.User.CurrentCity.Hero.FantomAvailable() ? CoreBase.Game.User.CurrentCity.Hero.FantomId : 0);
        }

        SoundManager.Instance.PlaySoundByName("click_base", false, String.Empty);

        // A create waits for the next AssaultAdd, a non-forced join listens on BasePlugin.Waiting,
        // and a forced join adds no listener here.
        if (_marchType == MarchType.Assault)
        {
            CoreBase.Game.AssaultManager.AssaultAdd += AssaultAddHandler;
        }
        else if (!force)
        {
            BasePlugin.Waiting += WaitSendHandler;
        }
        blockSendClick = true;
    }

    private void HandleError(int errorCode)
    {
        blockSendClick = false;
    }

    protected override void WaitSendHandler(string cmd, CommandWaitingType type, int error)
    {
        // None keeps the handler subscribed; any other result unsubscribes it, so the handler
        // reacts to one outcome only.
        if (type == CommandWaitingType.None)
        {
            return;
        }

        BasePlugin.Waiting -= WaitSendHandler;

        if (type == CommandWaitingType.Error)
        {
            // Codes outside UserWarning, or missing from the case list below, show nothing.
            if (!Enum.IsDefined(typeof(UserWarning), error))
                return;

            switch (error)
            {
                case 1073:
                case 1075:
                case 1074:
                    try
                    {
                        // The text index is the error minus 1000, filled with the free capacity.
                        // For example, error 1074 with MaxUnits 10000 and CurrentUnits 9400 shows
                        // Warnings[74] with 600. Any exception from the lookup or the format falls
                        // back to the generic message.
                        PanelManager.OpenWarningDialog(string.Format(Language.Message.Warnings[error - 1000], _assaultData.MaxUnits - _assaultData.CurrentUnits));
                    }
                    catch (Exception)
                    {
                        PanelManager.OpenWarningDialog(Language.CommandCenter_MarchMoreDetailed_Screen.Unknown);
                    }
                    break;
            }
        }
    }

    protected override int GetMaxMarchUnit(int CityId)
    {
        return GetMaxMarchUnit(CityId, _assaultData, _marchType);
    }

    /// <summary>
    /// Starts from the given city's assault party limit and, only for a join, clamps it to the
    /// free capacity: a limit of 5000 with MaxUnits 20000 and CurrentUnits 18000 gives 2000.
    /// </summary>
    public static int GetMaxMarchUnit(int cityId, AssaultData assaultData, MarchType marchType)
    {
        int count = DataHelper.GetMaxAssaultParty(cityId);
        switch (marchType)
        {
            case MarchType.AssaultJoin:
                count = Math.Min(count, assaultData.MaxUnits - assaultData.CurrentUnits);
                break;
        }
        return count;
    }

    protected override void UnitChangedHandler(UnitId unitId, int count, int capacity)
    {
        base.UnitChangedHandler(unitId, count, capacity);

        if (_marchType != MarchType.AssaultJoin)
        {
            return;
        }

        // The slowest selected unit sets the speed; if float.MaxValue survives the loop, nothing
        // is selected and a zero time is shown.
        var minspeed = float.MaxValue;
        for (var i = 0; i < _scroll.ChildCount; i++)
        {
            var item = _scroll.GetChild(i) as WorldSendUnitItem;
            if (item == null)
            {
                continue;
            }

            if (item.SelectedCount == 0)
            {
                continue;
            }

            if (item.UnitInfo.Speed < minspeed)
            {
                minspeed = item.UnitInfo.Speed;
            }
        }

        if (minspeed == float.MaxValue)
        {
            if (_info != null)
            {
                _info.Time = "[FFF5BB]" + 0 + Language.Common.Timer_Second + "[-]";
            }
            return;
        }

        var time = 0;
        if (_sendHero)
        {
            time = DataHelper.CalculateMarchTime(Data.CityId, Data.WorldLocationPoint, minspeed, _marchType, CoreBase.Game.User.GetCity(Data.CityId).Hero, _location.Data.Type, false, false, true);
        }
        else
        {
            time = DataHelper.CalculateMarchTime(Data.CityId, Data.WorldLocationPoint, minspeed, _marchType, null, _location.Data.Type, false, false, true);
        }

        // The time takes the first color tag when it exceeds the assault's RemainingTime.
        _info.Time = (time > Data.Get<AssaultData>("assaultData").RemainingTime ? "[FF1301]" : "[FFF5BB]") + Helper.SecondsToString(time, " ") + "[-]";
    }

    private bool IsHaveFreeSlotInAssault()
    {
        var tempData = Data.Get<AssaultData>("assaultData");
        if (tempData.CurrentMarches < tempData.MaxMarches)
        {
            return true;
        }
        return false;
    }

    private void AssaultJoinResponseHandler()
    {
        PanelManager.Close(this);
    }

    private void AssaultUpdateHandler(AssaultData v)
    {
        // Other assaults are ignored; a matching update is merged, and a Repairing status sends
        // the panel back.
        if (_assaultData == null || _assaultData.Id != v.Id)
        {
            return;
        }

        _assaultData.Update(v);

        if (_assaultData.Status == AssaultStatus.Repairing)
        {
            PanelManager.Back();
        }
    }

    private void AssaultAddHandler(List<AssaultData> v)
    {
        // Unsubscribes on the first event even when it holds no assault of this user, so each
        // create handles exactly one AssaultAdd.
        CoreBase.Game.AssaultManager.AssaultAdd -= AssaultAddHandler;
        for (int i = 0; i < v.Count; i++)
        {
            if (v[i].UserCreator.Id == CoreBase.Game.User.Id)
            {
                PanelManager.CloseAll();
                PanelManager.OpenAssaultInfo(v[i]);
                break;
            }
        }
    }

    private void AssaultDeleteHandler(string v)
    {
        if (_assaultData == null || _assaultData.Id != v)
        {
            return;
        }

        PanelManager.Close(this);
    }
}
