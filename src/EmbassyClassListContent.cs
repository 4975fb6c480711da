/*
 * Lists reinforcements as clickable items in a scroll, with a summary control above it and a
 * placeholder shown when the list is empty. In wonder mode the entries come from an alliance
 * server request stored in Data under reinforce, and the summary is a WonderCommonUnitsContent
 * that is created and destroyed along with the list. Otherwise the entries are the city's defence
 * marches filtered by the assault-team flag, refreshed on defence and building changes. UpdateData
 * rebuilds the scroll in both modes, and Clean removes the subscriptions of the active mode.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class EmbassyClassListContent : DynamicControl
{
    protected Scroll _scroll;
    private DynamicControl _noBlock;
    private DynamicControl _content;
    /// <summary>
    /// Chooses which defence marches are listed, assault teams when true and ordinary
    /// reinforcements when false; it also picks the summary control type.
    /// </summary>
    protected readonly bool _showAssaultTeams;
    /// <summary>
    /// Fixed at construction; it selects the summary type, the data source and the events
    /// subscribed.
    /// </summary>
    protected readonly bool _isWorldWonderPanel;
    private DynamicControl _commonUnits;
    /// <summary>
    /// Spacer below the summary; a recreated wonder summary is added relative to it.
    /// </summary>
    private DynamicControl _block;
    /// <summary>
    /// Reinforcement cap from the embassy bonus; it keeps its last value, 0 at first, when no
    /// embassy bonus is found.
    /// </summary>
    private int _embassyCapacity;

    public EmbassyClassListContent(bool showAssaultTeams = false, bool isWorldWonderPanel = false) : base(null)
    {
        _showAssaultTeams = showAssaultTeams;
        _isWorldWonderPanel = isWorldWonderPanel;
    }

    public event ParameterHandler<ReinforceData> Clicked;

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleWidth = IsFlexibleHeight = true;

        AddTopBorder();
        UpdateCapacity();
        AddSpacingBeforeCapacity();

        if (_isWorldWonderPanel)
        {
            _commonUnits = new WonderCommonUnitsContent();
            ((WonderCommonUnitsContent)_commonUnits).ItemClicked += CommonUnitsItemClickHandler;
        }
        else
        {
            var captionText = _showAssaultTeams ? Language.Embassy_Dialog.TotalForcesReadyForOnslaught : Language.Embassy_Dialog.TotalNumberOfForcesInReinforcements;
            _commonUnits = _showAssaultTeams ? (DynamicControl)new AssaultUnitsContent(caption: captionText) : new ReinforcementUnitsContent(caption: captionText);
        }
        AddChild(_commonUnits);

        AddChild(_block = new SpacingControl(0, 1));
        _scroll = AddChild<Scroll>();

        AddAfterScrollSpacing();
        _noBlock = AddChild(new NoBlock(Language.Embassy_Dialog.NoReinforcements), this);
        _noBlock.IsFlexibleHeight = true;
        _noBlock.Visible = false;

        if (_isWorldWonderPanel)
        {
            // Wonder data arrives through a server reply, so UpdateData is not called here; it
            // runs once DefendersRecieve has stored the response.
            LoadDefences();
            CoreBase.Server.Alliance.WonderDefendersUpdate += DefendersUpdateHandler;
        }
        else
        {
            UpdateData();

            CoreBase.Game.MarchManager.DefenceChanged += DefenceChangedHandler;
            CoreBase.Game.BuildingManager.Changed += BuildingChanged;
        }
    }

    protected void UpdateCapacity()
    {
        // Only the first embassy building in the city is read, and the bonus value is cast to int,
        // dropping any fraction.
        var embassyBuildings = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.Embassy, Data.CityId);
        if (embassyBuildings.Count > 0)
        {
            var build = embassyBuildings[0].CurrentLevelBuilding;
            if (build != null)
            {
                var bonuses = build.Bonuses;
                if (bonuses.ContainsKey(DictionaryInfo.BuildingBonusType.MaxNumberOfReinforcements))
                {
                    _embassyCapacity = (int)bonuses[DictionaryInfo.BuildingBonusType.MaxNumberOfReinforcements];
                }
            }
        }
    }

    protected virtual void AddTopBorder()
    {
    }

    /// <summary>
    /// Called by UpdateData right after the scroll is cleared, so anything a subclass adds here is
    /// added again on every rebuild, ahead of the entries.
    /// </summary>
    protected virtual void AddStartBlocksToScroll()
    {
    }

    protected virtual void AddAfterScrollSpacing()
    {
        AddChild(new VBorderSpacingControl(11));
    }

    protected virtual void AddSpacingBeforeCapacity()
    {
        AddChild(new SpacingControl(0, 15));
    }

    private void DefendersUpdateHandler()
    {
        LoadDefences();
    }

    private void LoadDefences()
    {
        // Subscribes for a single reply before sending the request; DefendersRecieve removes the
        // subscription, and each defenders update repeats the pair.
        CoreBase.Server.Alliance.WonderDefendersListRecieve += DefendersRecieve;
        CoreBase.Server.Alliance.RequestWonderDefenders();
    }

    private void DefendersRecieve(ReinforceEventData reinforce)
    {
        CoreBase.Server.Alliance.WonderDefendersListRecieve -= DefendersRecieve;

        if (Data == null)
            return;
        // Stored before UpdateData and PrepareCommonUnitsData, which both read it back from Data.
        Data.Set("reinforce", reinforce);
        UpdateData();
        // Runs after UpdateData, because UpdateData may create or drop the wonder summary that
        // this method fills.
        PrepareCommonUnitsData();
        if (_commonUnits != null)
            _commonUnits.Update();
    }

    private void PrepareCommonUnitsData()
    {
        var attack = 0;
        var spy = 0;
        // Splits the leader's surviving defenders into spies and all other units, e.g. 10 spies
        // and 40 others give a spy count of 10 and a battle count of 40.
        foreach (var unit in Data.Get<ReinforceEventData>("reinforce").LeaderAllDefence.Units.List)
        {
            if (CoreBase.Game.Dictionary.Units[unit.Id].Type == UnitType.Spy)
                spy += unit.Survived;
            else
                attack += unit.Survived;
        }
        if (_commonUnits != null)
        {
            ((WonderCommonUnitsContent)_commonUnits).SpyUnitsCount = Helper.FormatNumberWithSeparator(spy, 0);
            ((WonderCommonUnitsContent)_commonUnits).BattleUnitsCount = Helper.FormatNumberWithSeparator(attack, 0);
        }
    }

    public override void Clean()
    {
        base.Clean();
        // Removed here too, so a reply arriving after cleanup does not reach this control.
        CoreBase.Server.Alliance.WonderDefendersListRecieve -= DefendersRecieve;
        if (_noBlock != null)
            _noBlock.Clean();
        _noBlock = null;
        if (_isWorldWonderPanel)
        {
            CoreBase.Server.Alliance.WonderDefendersUpdate -= DefendersUpdateHandler;
            if (_commonUnits != null)
                ((WonderCommonUnitsContent)_commonUnits).ItemClicked -= CommonUnitsItemClickHandler;
        }
        else
        {
            CoreBase.Game.MarchManager.DefenceChanged -= DefenceChangedHandler;
            CoreBase.Game.BuildingManager.Changed -= BuildingChanged;
        }
    }

    private void BuildingChanged(UpdateTypes v1, int v2, List<string> v3)
    {
        // Capacity is reread first so that the rebuild uses the current embassy bonus.
        UpdateCapacity();
        if (!_isWorldWonderPanel)
        {
            if (_showAssaultTeams)
                ((AssaultUnitsContent)_commonUnits).ResetCount();
            else
                ((ReinforcementUnitsContent)_commonUnits).ResetCount();
        }
        UpdateData();
    }

    private void UpdateData()
    {
        // Layout updates stay locked while the scroll is emptied and refilled, and are unlocked at
        // the end.
        LockUpdate(true);
        _scroll.CleanChilds();

        AddStartBlocksToScroll();
        var cityData = Data.City;

        var defendList = new List<ReinforceData>();
        if (_isWorldWonderPanel)
        {
            // Needs the reinforce entry stored by DefendersRecieve; in wonder mode UpdateData is
            // reached only from there.
            defendList = Data.Get<ReinforceEventData>("reinforce").List;

        }
        else
        {
            foreach (var pair in cityData.DefenceMarch)
            {
                if(_showAssaultTeams != pair.Value.IsAssaultTeam)
                    continue;
                defendList.Add(pair.Value);
            }
        }
        // Entries without a user go first, and the rest are ordered by PowerTotal from highest to
        // lowest, e.g. 900 before 500; the difference is mapped to -1, 0 or 1.
        defendList.Sort((a, b) =>
        {
            if (a.User == null && b.User == null)
                return 0;
            if (a.User == null)
                return -1;
            if (b.User == null)
                return 1;
            var difference = b.User.PowerTotal - a.User.PowerTotal;
            return difference > 0 ? 1 : (difference < 0 ? -1 : 0);
        });
        for (var i = 0; i < defendList.Count; i++)
            AddDefence(defendList[i]);

        // Outside wonder mode the summary is hidden when nothing is listed; in wonder mode
        // ToggleCommonUnits removes or recreates it instead.
        if (!_isWorldWonderPanel)
            _commonUnits.Visible = defendList.Count != 0;

        _scroll.Visible = defendList.Count != 0;
        _noBlock.Visible = defendList.Count == 0;

        if(_isWorldWonderPanel)
        {
            ToggleCommonUnits(defendList.Count == 0);
        }

        LockUpdate(false);
    }

    private void ToggleCommonUnits(bool hide)
    {
        // Hiding unhooks, cleans and drops the summary, while showing recreates it only if it was
        // dropped, so repeated calls change nothing.
        if (hide)
        {
            if(_commonUnits != null)
            {
                ((WonderCommonUnitsContent)_commonUnits).ItemClicked -= CommonUnitsItemClickHandler;
                _commonUnits.Clean();
                _commonUnits = null;
            }
        }
        else
        {
            if (_commonUnits == null)
            {
                _commonUnits = new WonderCommonUnitsContent();
                AddChild(_commonUnits, _block);
                ((WonderCommonUnitsContent)_commonUnits).ItemClicked += CommonUnitsItemClickHandler;
            }
        }
    }

    private void AddDefence(ReinforceData defence)
    {
        // Called once per entry, each call passing that entry's survivor count, plus the embassy
        // capacity for ordinary reinforcements.
        if (!_isWorldWonderPanel)
        {
            if (_showAssaultTeams)
                ((AssaultUnitsContent)_commonUnits).UpdateBlock(defence.SurvivedUnitCount);
            else
                ((ReinforcementUnitsContent)_commonUnits).UpdateBlock(defence.SurvivedUnitCount, _embassyCapacity);
        }

        var block = IoCSetup.Resolve<EmbassyClassListItem>(defence, _isWorldWonderPanel);
        block.Clicked += ClickedHandler;
        _scroll.AddChild(block);
    }

    private void ClickedHandler(ReinforceData reinforce)
    {
        if (Clicked != null)
            Clicked.Invoke(reinforce);
    }

    private void DefenceChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        if (!_isWorldWonderPanel)
        {
            // Counts are reset so that an empty list shows 0, since AddDefence writes them only
            // once per entry.
            if (_showAssaultTeams)
                ((AssaultUnitsContent)_commonUnits).ResetCount();
            else
                ((ReinforcementUnitsContent)_commonUnits).ResetCount();
        }
        UpdateData();
        if (_scroll != null)
            _scroll.Update();
    }

    private void CommonUnitsItemClickHandler()
    {
        // Clicks are ignored until data is bound and the reinforce response has been stored.
        if (Data == null || Data.Get<ReinforceEventData>("reinforce") == null)
            return;

        PanelManager.OpenEmbassyReinforceDetails(Data.Get<ReinforceEventData>("reinforce").LeaderAllDefence, false, false, false);
    }
}
