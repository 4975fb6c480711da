/*
 * Lets the player pick units, and optionally a hero, for a march from a city to a world location,
 * then sends it. The march type in panel data picks the caption, the unit filter and the info
 * block, and the scroll gets one row per owned eligible unit. Row changes recompute counters,
 * capacity and march time, and trim other rows when the total passes GetMaxMarchUnit. Sending runs
 * checks and confirmation dialogs that re-enter TryToSendMarch with flags, then closes the panels
 * once the server or the march queue answers.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class WorldSendUnitsPanel : CaptionPanel
{
    /// <summary>
    /// Info block with counters, time and the ChooseAll, UnselectAll and Send events; it is created
    /// after the first rows, so it is still null while they are built.
    /// </summary>
    protected WorldSendBlock _info;
    protected Scroll _scroll;
    protected DynamicControl _bg;
    protected WorldSendHeroBlock _hero;
    protected bool _sendHero;
    protected MarchType _marchType;
    protected WorldLocationData _location;
    /// <summary>
    /// Set while AdjustSelectedUnitsToMaxMarchCapacity runs, so a nested call made during it
    /// returns at once.
    /// </summary>
    protected bool AdjustSelectedUnitsInProgress;

    /// <summary>
    /// Selected counts per unit id, saved by RemoveUnits and reapplied by AddUnits; AddUnits and
    /// Clean set it to null afterwards, so it only carries data across one rebuild.
    /// </summary>
    private Dictionary<UnitId, int> _previousSelection = new Dictionary<UnitId, int>();

    /// <summary>
    /// Number of rows currently holding the scroll; scrolling is allowed only while it is zero.
    /// </summary>
    private int _rolloverCounter;

    private IWorldSendUnitsPanelHelper _helper;

    protected override void CreateControls()
    {
        base.CreateControls();

        _marchType = Data.Get<MarchType>("marchType");

        SetCaption();

        _helper = IoCSetup.Resolve<IWorldSendUnitsPanelHelper>();

        DontCleanPanel = true;

        _location = Data.WorldLocation;

        _bg = _helper.AddBackground(this);

        // The scroll exists before the helper hooks that receive this panel, since AddHeroBlock
        // reads _scroll.
        _scroll = new Scroll();
        _helper.AddHeroBlockToBackground(this);
        _bg.AddChild(_scroll);
        _helper.AddScrollTopBorder(_scroll);
        _bg.AddChild(new VBorderSpacingControl(5));

        AddUnits();

        // Onslaught, OnslaughtTower and ArtifactMine get the IoC-resolved assault block; every
        // other type gets a plain WorldSendBlock.
        if (_marchType == MarchType.Onslaught || _marchType == MarchType.OnslaughtTower || _marchType == MarchType.ArtifactMine)
        {
            _info = IoCSetup.Resolve<WorldSendAssaultBlock>();
        }
        else
        {
            _info = new WorldSendBlock(_marchType, "World/SendBlock");
        }
        

        _info.ChooseAll += ChooseAllHandler;
        _info.UnselectAll += UnselectAllHandler;
        _info.Send += SendHandler;

        _bg.AddChild(_info);
        // Starts with nothing selected: only the eligible total is non-zero.
        _info.UpdateCounters(0, 0, GetTotalUnitsCount(), 0);

        _helper.AddBottomBorder(_bg);

        CoreBase.Game.UnitsManager.Changed += UnitsChangedHandler;
    }

    public override void Clean()
    {
        base.Clean();

        // QueueChanged is subscribed only by SendMarsh for reinforcements; removing a handler that
        // was never added does nothing.
        CoreBase.Game.MarchManager.QueueChanged -= QueueChangeHandler;
        CoreBase.Game.UnitsManager.Changed -= UnitsChangedHandler;

        if (_hero != null)
        {
            _hero.Clean();
        }

        if (_info != null)
        {
            _info.Clean();
        }

        if (_scroll != null)
        {
            _scroll.Clean();
        }

        if (_previousSelection != null)
        {
            _previousSelection.Clear();
            _previousSelection = null;
        }
    }

    /// <summary>
    /// Snapshots selections, rebuilds all rows from the city's current units and restores the
    /// snapshot, so a unit count change keeps the player's picks.
    /// </summary>
    private void UnitsChangedHandler(UpdateTypes type, int cityId, List<UnitId> list)
    {
        RemoveUnits();
        AddUnits();

        _scroll.Update();
    }

    private void SetCaption()
    {
        // Hunting and unlisted types leave Caption unchanged.
        switch (_marchType)
        {
            case MarchType.Attack:
                Caption = Language.Attack_Dialog.Win_Name;
                break;
            case MarchType.Spy:
                Caption = Language.Attack_Dialog.Win_Name_Espionage;
                break;
            case MarchType.Reinforcement:
                Caption = Language.Common.Reinforcement;
                break;
            case MarchType.Onslaught:
            case MarchType.OnslaughtTower:
            case MarchType.ArtifactMine:
                Caption = Language.OnslaughtMoreDetailed_Dialog.Win_Name;
                break;
        }
    }

    /// <summary>
    /// Replaces any existing hero block, unhooking and cleaning the old one first so its Changed
    /// event no longer reaches this panel. The new block's SendHero seeds _sendHero, and the helper
    /// picks the block's parent.
    /// </summary>
    public void AddHeroBlock()
    {
        if (_hero != null)
        {
            _hero.Changed -= SendHeroChanged;
            _hero.Clean();
            _hero = null;
        }

        _hero = IoCSetup.Resolve<WorldSendHeroBlock>();
        _sendHero = _hero.SendHero;
        _hero.Changed += SendHeroChanged;

        _helper.GetParentForHeroBlock(_scroll, _bg).AddChild(_hero);
        _helper.AddHeroSeparator(_scroll);
    }

    /// <summary>
    /// Adds rows in the game unit dictionary's order, skipping units the city has no entry for.
    /// Attack, Onslaught, OnslaughtTower, ArtifactMine and Hunting show only the Warrior class, Spy
    /// only the Spy class, and Reinforcement every class.
    /// </summary>
    private void AddUnits()
    {
        // RemoveUnits clears the scroll's children, so these hooks run again on every rebuild.
        _helper.AddHeroBlockToScroll(this);
        _helper.AddScrollSpacing(_scroll);
        CityData city = CoreBase.Game.User.GetCity(Data.CityId);
        foreach (var pair in CoreBase.Game.Dictionary.Units)
        {
            UnitData unitData;
            if (!city.Units.TryGetValue(pair.Key, out unitData))
            {
                continue;
            }
            if (_marchType == MarchType.Attack && unitData.Unit.Class != UnitClass.Warrior)
            {
                continue;    
            }
            if (_marchType == MarchType.Spy && unitData.Unit.Class != UnitClass.Spy)
            {
                continue;
            }
            if ((_marchType == MarchType.Onslaught || _marchType == MarchType.OnslaughtTower || 
                _marchType == MarchType.ArtifactMine || _marchType == MarchType.Hunting) && unitData.Unit.Class != UnitClass.Warrior)
            {
                continue;
            }
            // The current _sendHero is passed at creation; later changes reach rows through
            // UpdateBonus.
            WorldSendUnitItem itemInfo = IoCSetup.Resolve<WorldSendUnitItem>(unitData, true, _sendHero);
            itemInfo.Changed += UnitChangedHandler;
            itemInfo.ThumbPressChanged += ScrollAllowHandler;
            _scroll.AddChild(itemInfo);
            _helper.AddUnitSeparator(_scroll);
            if (_previousSelection == null)
            {
                continue;
            }
            if (_previousSelection.ContainsKey(pair.Key))
            {
                itemInfo.SelectUnits(_previousSelection[pair.Key]);
            }
        }

        // Dropping the snapshot keeps a later AddUnits without RemoveUnits from reapplying stale
        // counts.
        if (_previousSelection != null)
        {
            _previousSelection.Clear();
            _previousSelection = null;
        }
    }

    /// <summary>
    /// Records each row's SelectedCount by unit id, then clears the scroll; a duplicate id keeps
    /// the last row's value.
    /// </summary>
    private void RemoveUnits()
    {
        if (_scroll == null)
        {
            return;
        }
        _previousSelection = new Dictionary<UnitId, int>();
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;
            if (child == null)
            {
                continue;
            }
            if (_previousSelection.ContainsKey(child.Unit.Id))
            {
                _previousSelection[child.Unit.Id] = child.SelectedCount;
            }
            else
            {
                _previousSelection.Add(child.Unit.Id, child.SelectedCount);
            }
        }
        _scroll.CleanChilds();
    }

    private void UnselectAllHandler()
    {
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;

            if (child == null)
            {
                continue;
            }

            child.UnselectAll();
        }
    }

    /// <summary>
    /// Sums owned counts with the same class filter as AddUnits, but over the city's own units;
    /// Reinforcement counts every class.
    /// </summary>
    private int GetTotalUnitsCount()
    {
        int count = 0;
        CityData city = CoreBase.Game.User.GetCity(Data.CityId);
        foreach (var pair in city.Units)
        {
            if ((_marchType == MarchType.Attack || _marchType == MarchType.Onslaught || _marchType == MarchType.OnslaughtTower ||
                _marchType == MarchType.ArtifactMine || _marchType == MarchType.Hunting) && pair.Value.Unit.Class != UnitClass.Warrior)
            {
                continue;    
            }
            if (_marchType == MarchType.Spy && pair.Value.Unit.Class != UnitClass.Spy)
            {
                continue;
            }
            count += pair.Value.Count;
        }
        return count;
    }

    private int GetSelectedUnitsCount()
    {
        int count = 0;
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;

            if (child == null)
            {
                continue;
            }

            count += child.SelectedCount;
        }

        return count;
    }

    /// <summary>
    /// Feeds the capacity figure in UnitChangedHandler; the method below gives the figure without
    /// the competition bonus.
    /// </summary>
    private int GetSelectedUnitsCapacity()
    {
        int count = 0;
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;

            if (child == null)
            {
                continue;
            }

            count += child.SelectedCapacity;
        }

        return count;
    }

    private int GetSelectedUnitsCapacityWithoutCompetitionBonuse()
    {
        int count = 0;
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;

            if (child == null)
            {
                continue;
            }

            count += child.SelectedCapacityWithoutCompetitionBonuse;
        }

        return count;
    }

    /// <summary>
    /// Pushes the hero flag into each row and has it recompute via UpdateCount.
    /// </summary>
    private void UpdateBonus()
    {
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;

            if (child == null)
            {
                continue;
            }

            child.IsHeroSelected = _sendHero;
            child.UpdateCount();
        }
    }

    private void ChooseAllHandler()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        ChooseMaxUnits();
    }

    /// <summary>
    /// Selects as many eligible units as the march limit allows. Types owning less than the even
    /// share are taken whole and leave the sharing, the rest get the integer share, and the
    /// remainder goes one unit per type to types that own more. Example: limit 101 with A=10, B=60,
    /// C=80: share 33 takes A whole (budget 91), share 45 for B and C leaves 1, which goes to B,
    /// giving 10, 46, 45.
    /// </summary>
    private void ChooseMaxUnits()
    {
        int totalCount = GetMaxMarchUnit(Data.CityId);

        int selectedCount = 0;

        CityData city = CoreBase.Game.User.GetCity(Data.CityId);

        // result holds owned counts of types still sharing, interimResult the counts to select.
        var result = new Dictionary<UnitId, int>();
        var interimResult = new Dictionary<UnitId, int>();
        foreach (var pair in city.Units)
        {
            if ((_marchType == MarchType.Attack || _marchType == MarchType.Onslaught || 
                _marchType == MarchType.ArtifactMine || _marchType == MarchType.OnslaughtTower ||
                _marchType == MarchType.Hunting) && pair.Value.Unit.Class != UnitClass.Warrior)
            {
                continue;
            }
            if (_marchType == MarchType.Spy && pair.Value.Unit.Class != UnitClass.Spy)
            {
                continue;
            }
            result[pair.Key] = pair.Value.Count;
            selectedCount += pair.Value.Count;
            interimResult[pair.Key] = pair.Value.Count;
        }

        if (selectedCount > totalCount)
        {
            selectedCount = totalCount;
            bool needReloop;
            do
            {
                needReloop = false;
                // The owned total of types in result stays above the remaining budget, so they
                // cannot all fall below the average and result never empties here.
                var avgCount = selectedCount / result.Count;
                var list = new List<UnitId>(result.Keys);
                for (int i = 0; i < list.Count; i++)
                {
                    var key = list[i];
                    if (result[key] >= avgCount)
                    {
                        continue;
                    }
                    // A type below the share is taken whole, so its count leaves the budget and
                    // the share is recomputed.
                    result.Remove(key);
                    selectedCount -= interimResult[key];
                    needReloop = true;
                }

                if (!needReloop)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        interimResult[list[i]] = avgCount;
                        selectedCount -= avgCount;
                    }
                }
            } while (needReloop);

            // One pass gives at most one extra unit per type, in key order, only to types owning
            // more than their share.
            if (selectedCount > 0)
            {
                var list = new List<UnitId>(result.Keys);
                for (int i = 0; i < list.Count; i++)
                {
                    var key = list[i];
                    if (selectedCount > 0 && result[key] > interimResult[key])
                    {
                        interimResult[key] += 1;
                        selectedCount --;
                    }
                }
            }
        }

        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;
            if (child == null)
            {
                continue;
            }
            if (!interimResult.ContainsKey(child.Unit.Id))
            {
                continue;
            }
            child.SelectUnits(interimResult[child.Unit.Id]);
        }
    }

    /// <summary>
    /// Keeps the selection within the march limit after row ignoreId changed: that row keeps its
    /// count, which comes off the budget, and the other rows share the rest as in ChooseMaxUnits,
    /// except that types below the share keep their current selection. Example: limit 100, edited
    /// row 70, others A=5, B=40: budget 30, share 15 keeps A (budget 25), B becomes 25.
    /// </summary>
    private void AdjustSelectedUnitsToMaxMarchCapacity(Braredex.Vikings.Server.API.Dictionary.UnitId ignoreId)
    {
        if (AdjustSelectedUnitsInProgress)
        {
            return;
        }
        AdjustSelectedUnitsInProgress = true;
        CityData city = CoreBase.Game.User.GetCity(this.Data.CityId);
        var totalCapasity = GetMaxMarchUnit(this.Data.CityId);

        var avgCount = 0;
        var result = new Dictionary<UnitId, int>();

        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;
            if (child == null)
            {
                continue;
            }
            if (child.Unit.Id == ignoreId)
            {
                totalCapasity -= child.SelectedCount;
                continue;
            }
            result[child.Unit.Id] = child.SelectedCount;
            avgCount += child.SelectedCount;
        }

        // Nothing changes when the edited row alone uses the whole limit or the others already
        // fit; past here the others' total exceeds a budget of at least 1, so result cannot empty
        // during the passes.
        if (totalCapasity < 1 || totalCapasity >= avgCount)
        {
            AdjustSelectedUnitsInProgress = false;
            return;
        }
        bool needReloop;
        do
        {
            needReloop = false;
            var avgSelCount = totalCapasity / result.Count;
            var list = new List<UnitId>(result.Keys);
            for (int i = 0; i < list.Count; i++)
            {
                var key = list[i];
                if (result[key] >= avgSelCount)
                {
                    continue;
                }
                totalCapasity -= result[key];
                result.Remove(key);
                needReloop = true;
            }

            if (!needReloop)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var key = list[i];
                    result[key] = avgSelCount;
                    totalCapasity -= avgSelCount;
                }
            }
        } while (needReloop);

        if (totalCapasity > 0)
        {
            var list = new List<UnitId>(result.Keys);
            for (int i = 0; i < list.Count; i++)
            {
                var key = list[i];
                // The remainder is capped by how many of the type the city owns, not by the row's
                // earlier selection.
                if (totalCapasity > 0 && city.Units[key].Count > result[key])
                {
                    result[key] += 1;
                    totalCapasity--;
                }
            }
        }

        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;
            if (child == null)
            {
                continue;
            }
            if (!result.ContainsKey(child.Unit.Id))
            {
                continue;
            }
            child.SelectUnits(result[child.Unit.Id]);
        }
        AdjustSelectedUnitsInProgress = false;
    }

    private void SendHandler()
    {
        TryToSendMarch();
    }

    /// <summary>
    /// Order: hero prompt, count and limit checks, peace-treaty check unless force is set, then
    /// per-type composition checks. Dialogs re-enter with noHeroAlertFlag true so the hero prompt
    /// is not repeated. _hero is read first, so a hero block must exist before Send.
    /// </summary>
    protected virtual void TryToSendMarch(bool force = false, bool noHeroAlertFlag = false)
    {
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

        bool hasSpy = false;
        bool hasWarrior = false;

        var units = new Dictionary<UnitId, int>();
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;

            if (child == null)
            {
                continue;
            }

            if (child.SelectedCount == 0)
            {
                continue;
            }

            units[child.Unit.Id] = child.SelectedCount;

            // Composition goes by unit Type: any non-Spy type counts as a warrior.
            hasWarrior = hasWarrior || child.Unit.Unit.Type != UnitType.Spy;
            hasSpy = hasSpy || child.Unit.Unit.Type == UnitType.Spy;
        }

        switch (_marchType)
        {
            case MarchType.Spy:
                if (!hasSpy)
                {
                    PanelManager.OpenAlertDialog(Language.Message.Attention,
                                                    Language.Message.ToConductEspionageYouHaveToChooseAtLeastOneSpy,
                                                    PanelManager.Back,
                                                    Language.Common.Close);
                    return;
                }
                break;
            case MarchType.Attack:
                if (!hasWarrior)
                {
                    PanelManager.OpenAlertDialog(Language.Message.Attention,
                                                 Language.Message.YouHaveToIncludeInTroopAtLeastOneWarrior,
                                                 PanelManager.Back,
                                                 Language.Common.Close);
                    return;
                }

                // Attack on a gold location whose last capacity is below 1 asks for confirmation
                // and sends only on Yes.
                if (_location.Data.Type.IsGoldLocation() && _info.LastCapacity < 1)
                {
                    PanelManager.OpenAlertDialog(Language.Message.Attention,
                                                 Language.Message.SendUnitsInGoldMineWhenLessCapasity,
                                                 () => {SendMarsh(units, force, noHeroAlertFlag);},
                                                 Language.Common.Yes,
                                                 PanelManager.Back,
                                                 Language.Common.Noo);
                    return;
                }
                break;
            // Reinforcement needs any unit; other march types have no composition rule here.
            case MarchType.Reinforcement:
                if (!hasSpy && !hasWarrior)
                {
                    PanelManager.OpenAlertDialog(Language.Message.Attention,
                                                 Language.Message.YouHaveToIncludeInTroopAtLeastOneWarrior,
                                                 PanelManager.Back,
                                                 Language.Common.Close);
                    return;
                }
                break;
        }
        SendMarsh(units, force, noHeroAlertFlag);
    }

    /// <summary>
    /// Sends with the current city's hero phantom id when available, else 0. Reinforcements close
    /// the panels on the next march queue update, other unforced marches on the server's End reply,
    /// and forced sends close everything at once.
    /// </summary>
    protected void SendMarsh(Dictionary<UnitId, int> units, bool force = false, bool noHeroAlertFlag = false)
    {
        var artifactFantom = CoreBase.Game.User.CurrentCity.Hero.FantomAvailable() ? (int)CoreBase.Game.User.CurrentCity.Hero.FantomId : 0;
        CoreBase.Server.March.Send(Data.CityId, _marchType, Data.WorldLocationPoint, units, _sendHero, force, artifactFantom);

        if (_marchType == MarchType.Reinforcement)
        {
            CoreBase.Game.MarchManager.QueueChanged += QueueChangeHandler;
        }
        else if (!force)
        {
            Server.BasePlugin.Waiting += WaitSendHandler;
        }

        SoundManager.Instance.PlaySoundByName("click_base");

        if (force)
        {
            PanelManager.CloseAll();
        }
    }

    /// <summary>
    /// Either answer stores the choice in _sendHero and the hero block, closes the alert and
    /// retries with noHeroAlertFlag set.
    /// </summary>
    protected void NoHeroSelectedAlert()
    {
        PanelManager.OpenAlertDialog(Language.Message.Attention, 
                                        Language.Message.TroopLedByHeroGetsAdditionalBonusesToCharacteristicsYouWantToSendHeroOnThisMarch,
                                        () => {
                                            _sendHero = true;
                                            _hero.SendHero = _sendHero;
                                            PanelManager.Back();
                                            TryToSendMarch(false, true);}, Language.Common.Yes,
                                            () => {
                                                _sendHero = false;
                                                _hero.SendHero = _sendHero;
                                                PanelManager.Back();
                                                TryToSendMarch(false, true);}, Language.Common.Noo);
    }

    /// <summary>
    /// Rejects an empty selection or one above GetMaxMarchUnit; Attack, Reinforcement and Spy use
    /// the warriors wording, other types a warning-table text.
    /// </summary>
    protected bool DoBasicCheck()
    {
        if (_info.LastCount == 0)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention,
                                        string.Format(Language.Message.YouHaveToChooseAtLeast1Warrior),
                                        PanelManager.Back,
                                        Language.Common.Close);
            return false;
        }

        var totalCount = GetMaxMarchUnit(Data.CityId);

        if (_info.LastCount <= totalCount)
        {
            return true;
        }

        string message;
        if (_marchType == MarchType.Attack || _marchType == MarchType.Reinforcement || _marchType == MarchType.Spy)
        {
            message = string.Format(Language.Message.YouCanSendNoMoreThanWarriors, _helper.FormatUnitsNumber(Helper.FormatNumberWithSeparator(totalCount, 0, ",")));
        }
        else
        {
            message = string.Format(Language.Message.Warnings[73], _helper.FormatUnitsNumber(Helper.FormatNumberWithSeparator(totalCount, 0, ",")));
        }

        PanelManager.OpenAlertDialog(Language.Message.Attention,
                                     message,
                                     PanelManager.Back, 
                                     Language.Common.Close);
        return false;
    }

    /// <summary>
    /// Allows the send when the target has no user (unless ArtifactMine), the type is not Attack,
    /// Spy, Onslaught or ArtifactMine, or the player has no NoAggresion boost; otherwise opens the
    /// peace-treaty dialog and returns false.
    /// </summary>
    protected bool CheckMyNoAgression()
    {
        if (Data.WorldLocation.Data.User == null && _marchType != MarchType.ArtifactMine)
        {
            return true;
        }

        if (_marchType != MarchType.Attack && _marchType != MarchType.Spy &&
            _marchType != MarchType.Onslaught && _marchType != MarchType.ArtifactMine)
        {
            return true;
        }

        if (!CoreBase.Game.User.Boosts.ContainsKey(BoostType.NoAggresion))
        {
            return true;
        }
        
        LocationWithEnemyAlertDialog();

        return false;
    }

    /// <summary>
    /// Yes retries with force and noHeroAlertFlag set, skipping this check and the hero prompt; No
    /// only closes the dialog.
    /// </summary>
    protected void LocationWithEnemyAlertDialog()
    {
        var panelData = new PanelData();

        panelData.Set("caption", Language.Message.Attention);
        panelData.Set("text", Language.Locations_Dialog.InCityRunsPeaceTreatyAttackOrEspionageIsImpossible);

        System.Action yesAction = () =>
        {
            PanelManager.Back();
            TryToSendMarch(true, true);
        };

        System.Action noAction = () =>
        {
            PanelManager.Back();
        };

        panelData.Set("yesAction", yesAction);
        panelData.Set("yesText", Language.Common.Yes);
        panelData.Set("noAction", noAction);
        panelData.Set("noText", Language.Common.Noo);

        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<DeactivateDefenceDialog>(), panelData);
    }

    /// <summary>
    /// None is ignored and keeps the subscription; any other state unsubscribes first, so one
    /// result is handled per send. Only a defined ProtectionsSelfCity error reopens the
    /// peace-treaty dialog; End closes all panels.
    /// </summary>
    protected virtual void WaitSendHandler(string cmd, CommandWaitingType type, int error)
    {
        if (type == CommandWaitingType.None)
        {
            return;
        }

        Server.BasePlugin.Waiting -= WaitSendHandler;

        if (type == CommandWaitingType.Error)
        {
            if (!UserWarning.IsDefined(typeof(UserWarning), error))
            {
                return;
            }

            if (error != (int)UserWarning.ProtectionsSelfCity)
            {
                return;
            }

            LocationWithEnemyAlertDialog();
            return;
        }

        if (type == CommandWaitingType.End)
        {
            PanelManager.CloseAll();
        }
    }

    /// <summary>
    /// Unsubscribes on the first queue change of any type, closing all panels only on Update.
    /// </summary>
    private void QueueChangeHandler(UpdateTypes type, int cityId, List<string> list)
    {
        CoreBase.Game.MarchManager.QueueChanged -= QueueChangeHandler;

        if (type == UpdateTypes.Update)
        {
            PanelManager.CloseAll();
        }
    }

    private void SendHeroChanged(bool sendHero)
    {
        _sendHero = sendHero;
        UpdateBonus();
    }

    protected virtual void UnitChangedHandler(UnitId unitId, int count, int capacity)
    {
        if (_info == null)
        {
            return;
        }

        var selectedUnitsCapacity = GetSelectedUnitsCapacity();
        var selectedUnitsCapacityWithoutCompetitionBonuse = GetSelectedUnitsCapacityWithoutCompetitionBonuse();

        var isGoldLocation = _location.Data.Type.IsGoldLocation();

        // For gold locations capacity is shown in thousands; int division truncates before
        // FloorToInt, so 2500 shows as 2.
        _info.UpdateCounters(GetSelectedUnitsCount(), 
            isGoldLocation ? Mathf.FloorToInt(selectedUnitsCapacity / 1000) : selectedUnitsCapacity, 
            GetTotalUnitsCount(), 
            isGoldLocation ? Mathf.FloorToInt(selectedUnitsCapacityWithoutCompetitionBonuse / 1000) : selectedUnitsCapacityWithoutCompetitionBonuse);

        float minSpeed = float.MaxValue;
        bool hasSpy = false;
        for (int i = 0; i < _scroll.ChildCount; i++)
        {
            var child = _scroll.GetChild(i) as WorldSendUnitItem;

            if (child == null)
            {
                continue;
            }

            if (child.SelectedCount == 0)
            {
                continue;
            }

            if (child.UnitInfo.Type == UnitType.Spy)
            {
                hasSpy = true;
            }

            if (child.UnitInfo.Speed < minSpeed)
            {
                minSpeed = child.UnitInfo.Speed;
            }
        }

        // With nothing selected minSpeed keeps its start value, so the time shows 0 and the limit
        // check is skipped.
        if (minSpeed == float.MaxValue)
        {
            _info.UpdateTime(0);
            return;
        }

        // The two calls differ only in the last argument, for the time with and without the
        // competition bonus; the spy flag needs the changed unit to be a spy type and a selected
        // spy.
        _info.UpdateTime(DataHelper.CalculateMarchTime(
            Data.CityId,
            Data.WorldLocationPoint,
            minSpeed,
            _marchType,
            _sendHero ? CoreBase.Game.User.GetCity(Data.CityId).Hero : null,
            _location.Data.Type,
            false,
            CoreBase.Game.Dictionary.Units[unitId].Type == UnitType.Spy && hasSpy,
            true));

        _info.UpdateTimeWithoutCompetitionBonuse(DataHelper.CalculateMarchTime(
            Data.CityId,
            Data.WorldLocationPoint,
            minSpeed,
            _marchType,
            _sendHero ? CoreBase.Game.User.GetCity(Data.CityId).Hero : null,
            _location.Data.Type,
            false,
            CoreBase.Game.Dictionary.Units[unitId].Type == UnitType.Spy && hasSpy,
            false));

        var maxMarchUnit = GetMaxMarchUnit(Data.CityId);

        // The changed row is passed as the one to keep, so other rows are trimmed instead of the
        // latest edit.
        if (GetSelectedUnitsCount() > maxMarchUnit)
        {
            AdjustSelectedUnitsToMaxMarchCapacity(unitId);
        }
    }

    /// <summary>
    /// false adds a holder, true releases one but never below zero.
    /// </summary>
    private void ScrollAllowHandler(bool value)
    {
        if (_scroll == null)
        {
            return;
        }

        if (!value)
        {
            _rolloverCounter ++;
        }
        else if (_rolloverCounter > 0)
        {
            _rolloverCounter --;
        }
        else
        {
            _rolloverCounter = 0;
        }

        _scroll.AllowScroll = _rolloverCounter == 0;
    }

    /// <summary>
    /// Single source of the march limit for selection, trimming and send checks; subclasses may
    /// override it.
    /// </summary>
    protected virtual int GetMaxMarchUnit(int CityId)
    {
        return DataHelper.GetMaxMarchUnit(CityId);
    }
}
