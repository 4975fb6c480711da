/*
 * The castle statistics page: a scroll list of category tiles grouped under separators. Clicking a
 * tile builds the matching detail statistics control, hides the list and the tabs, and changes the
 * caption; Back reverses this. The user statistics come from the Data store under the shared key.
 * When they are absent, they are requested from EnemyManager, and the list is filled when
 * StatisticReceived arrives. Subclasses supply the spacing through the abstract hooks.
 */
using System.Collections.Generic;

public abstract class TownStatisticsContent : BuildingContentControl
{
    protected Scroll _scroll;
    protected TabControl _tabControl;
    /// <summary>
    /// The detail view now shown; null means the list view is showing.
    /// </summary>
    protected DetailStatistics _detailStatistics;

    protected abstract void TopSpacing();

    protected abstract void ItemsTopSpacing();

    protected abstract void ItemsBottomSpacing();

    /// <summary>
    /// tabControl may be null; SetTabsVisibility then does nothing.
    /// </summary>
    protected TownStatisticsContent(TabControl tabControl, string prefabName = "EmptyControlWithBackground")
        : base(prefabName)
    {
        _tabControl = tabControl;
    }

    public override void Clean()
    {
        base.Clean();

        // Removes the handler in case the statistics response never arrived before cleanup.
        Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
    }

    /// <summary>
    /// Always resets the caption to the castle title. Returns false when the list is already
    /// showing, and true after closing a detail view.
    /// </summary>
    public override bool Back()
    {
        PanelCaption = Language.BuildingInfo.Building + ": " + Language.Buildings.Name[(int) DictionaryInfo.BuildingType.Castle];

        if (_detailStatistics == null)
            return false;

        RemoveDetailStatistics();
        return true;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Children stack in call order: top spacing, the scroll, then bottom spacing.
        TopSpacing();

        _scroll = this.AddChild<Scroll>();

        BottomSpacing();

        var data = Data.Get<Data.UserStatistic>(StatisticDetails.USER_STATISTIC_KEY);

        // With no cached statistics, a request is sent and filling waits for the response;
        // otherwise the list is filled at once.
        if (data == null)
        {
            Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
            Game.EnemyManager.RequestMyStatistics();
        }
        else
        {
            FillPanel();
        }
    }

    private void SetTabsVisibility(bool value)
    {
        if (_tabControl != null)
        {
            _tabControl.SetTabsVisibility(value);
        }
    }

    private void EnemyManager_StatisticReceived(Data.UserStatistic stats)
    {
        // Unsubscribes first, so the handler runs only once. It stores the data under the shared
        // key so that detail screens and later openings read it without a new request.
        Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
        Data.Set(StatisticDetails.USER_STATISTIC_KEY, stats);

        // Skips filling when the scroll has not been created yet.
        if (_scroll == null)
            return;

        FillPanel();
    }

    /// <summary>
    /// Clears the list and rebuilds the four sections in a fixed order (resources, military,
    /// bonuses, other) before updating the layout.
    /// </summary>
    protected void FillPanel()
    {
        _scroll.CleanChilds();

        FillResources();
        FillMilitary();
        FillBonuses();
        FillOther();

        Update();
    }

    /// <summary>
    /// Each section follows the same pattern: a separator, top spacing, one tile per item in array
    /// order with its click routed to ItemClicked, then bottom spacing.
    /// </summary>
    private void FillResources()
    {
        _scroll.AddChild(new StatisticsSeparator(GetSeparatorCaption(StatisticCategoryType.Resources)));

        ItemsTopSpacing();

        var items = new StatisticsItemType[]
        {
            StatisticsItemType.Food, StatisticsItemType.Wood, StatisticsItemType.Metal, StatisticsItemType.Stone, StatisticsItemType.Silver
        };

        foreach (var statisticsEntryType in items)
        {
            var tile = new ResourceStatisticsTile(StatisticCategoryType.Resources, statisticsEntryType);
            tile.Clicked += ItemClicked;
            _scroll.AddChild(tile);
        }

        ItemsBottomSpacing();
    }

    private void FillMilitary()
    {
        _scroll.AddChild(new StatisticsSeparator(GetSeparatorCaption(StatisticCategoryType.Military)));

        ItemsTopSpacing();

        // Six tiles; each has a matching case in ItemClicked's military branch.
        var items = new StatisticsItemType[]
        {
            StatisticsItemType.Attack, StatisticsItemType.Defence, StatisticsItemType.Spy,
            StatisticsItemType.Reinforce, StatisticsItemType.Hero, StatisticsItemType.Common,
        };

        foreach (var statisticsEntryType in items)
        {
            var tile = new MilitaryStatisticsTile(StatisticCategoryType.Military, statisticsEntryType);
            tile.Clicked += ItemClicked;
            _scroll.AddChild(tile);
        }

        ItemsBottomSpacing();
    }

    private void FillBonuses()
    {
        _scroll.AddChild(new StatisticsSeparator(GetSeparatorCaption(StatisticCategoryType.Bonuses)));

        ItemsTopSpacing();

        // Two tiles, research and buildings.
        var items = new StatisticsItemType[]
        {
            StatisticsItemType.Research, StatisticsItemType.Buildings
        };

        foreach (var statisticsEntryType in items)
        {
            var tile = new BonusStatisticsTile(StatisticCategoryType.Bonuses, statisticsEntryType);
            tile.Clicked += ItemClicked;
            _scroll.AddChild(tile);
        }

        ItemsBottomSpacing();
    }

    private void FillOther()
    {
        _scroll.AddChild(new StatisticsSeparator(GetSeparatorCaption(StatisticCategoryType.Other)));

        ItemsTopSpacing();

        // Three tiles, whose display order follows this array.
        var items = new StatisticsItemType[]
        {
            StatisticsItemType.Power, StatisticsItemType.ResourcesHelp, StatisticsItemType.GrabResources,
        };

        foreach (var statisticsEntryType in items)
        {
            var tile = new OtherStatisticsTile(StatisticCategoryType.Other, statisticsEntryType);
            tile.Clicked += ItemClicked;
            _scroll.AddChild(tile);
        }

        ItemsBottomSpacing();
    }

    /// <summary>
    /// Every item type created by the Fill methods has a case here. Resources uses a single detail
    /// class for all five items and relies on itemType passed to ShowStatistics to choose what it
    /// shows.
    /// </summary>
    private void ItemClicked(StatisticCategoryType type, StatisticsItemType itemType)
    {
        // A detail control still open is cleaned before it is replaced.
        if (_detailStatistics != null)
        {
            _detailStatistics.Clean();
            _detailStatistics = null;
        }

        switch (type)
        {
            case StatisticCategoryType.Resources:
                _detailStatistics = IoCSetup.Resolve<DetailResourcesStatistics>();
                break;
            case StatisticCategoryType.Military:
                switch (itemType)
                {
                    case StatisticsItemType.Attack:
                        _detailStatistics = new DetailMilitaryAttackStatistics();
                        break;
                    case StatisticsItemType.Defence:
                        _detailStatistics = new DetailMilitaryDefenceStatistics();
                        break;
                    case StatisticsItemType.Reinforce:
                        _detailStatistics = new DetailMilitaryReinforcementStatistics();
                        break;
                    case StatisticsItemType.Spy:
                        _detailStatistics = new DetailMilitarySpyStatistics();
                        break;
                    case StatisticsItemType.Common:
                        _detailStatistics = new DetailMilitaryCommonStatistics();
                        break;
                    case StatisticsItemType.Hero:
                        _detailStatistics = IoCSetup.Resolve<DetailMilitaryHeroStatistics>();
                        break;
                }
                break;
            case StatisticCategoryType.Bonuses:
                switch (itemType)
                {
                    case StatisticsItemType.Research:
                        _detailStatistics = new DetailBonusResearchesStatistics();
                        break;
                    case StatisticsItemType.Buildings:
                        _detailStatistics = IoCSetup.Resolve<DetailBonusBuildingsStatistics>();
                        break;
                }
                break;
            case StatisticCategoryType.Other:
                switch (itemType)
                {
                    case StatisticsItemType.Power:
                        _detailStatistics = new DetailOtherPowerStatistics();
                        break;
                    case StatisticsItemType.GrabResources:
                        _detailStatistics = IoCSetup.Resolve<DetailOtherGrabResourcesStatistics>();
                        break;
                    case StatisticsItemType.ResourcesHelp:
                        _detailStatistics = new DetailOtherResourceHelpStatistics();
                        break;
                }
                break;
        }

        if (_detailStatistics != null)
        {
            AddChild(_detailStatistics, _scroll);

            // The detail reads the same stored statistics that the list was built from.
            _detailStatistics.ShowStatistics(Data.Get<Data.UserStatistic>(StatisticDetails.USER_STATISTIC_KEY), itemType);
        }

        // The assignment hides the scroll and passes the same false value on, so the tabs are
        // hidden as well.
        SetTabsVisibility(_scroll.Visible = false);
        // The caption wraps the clicked item's title in the resource screen's window-name format.
        PanelCaption = string.Format(Language.Stronghold_Statistics_AnyResourse_Screen.Win_Name, GetCaption(itemType));
    }

    private void RemoveDetailStatistics()
    {
        if (_detailStatistics != null)
        {
            // The detail is detached and cleaned, then the list and tabs are shown again.
            RemoveChild(_detailStatistics);
            _detailStatistics.Clean();
            _detailStatistics = null;
        }

        SetTabsVisibility(_scroll.Visible = true);
    }

    /// <summary>
    /// Unknown categories get an empty separator caption.
    /// </summary>
    private static string GetSeparatorCaption(StatisticCategoryType type)
    {
        switch (type)
        {
            case StatisticCategoryType.Resources:
                return Language.Stronghold_Dialog.Resources;
            case StatisticCategoryType.Military:
                return Language.Stronghold_Dialog.Military;
            case StatisticCategoryType.Bonuses:
                return Language.Stronghold_Statistics_AnyResourse_Screen.Bonuses;
            case StatisticCategoryType.Other:
                return Language.Stronghold_Dialog.Miscellaneous;
                default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Gives the caption title for each item type; unknown types give an empty string.
    /// </summary>
    private static string GetCaption(StatisticsItemType itemType)
    {
        switch (itemType)
        {
            case StatisticsItemType.Food:
                return Language.Common.Food;
            case StatisticsItemType.Silver:
                return Language.Common.Silver;
            case StatisticsItemType.Wood:
                return Language.Common.Wood;
            case StatisticsItemType.Stone:
                return Language.Common.Stone;
            case StatisticsItemType.Metal:
                return Language.Common.Metal;
            case StatisticsItemType.Common:
                return Language.Stronghold_Dialog.Miscellaneous;
            case StatisticsItemType.Attack:
                return Language.Common.Attack;
            case StatisticsItemType.Defence:
                return Language.Stronghold_Dialog.Defense;
            case StatisticsItemType.Spy:
                return Language.Stronghold_Dialog.Espionage;
            case StatisticsItemType.Reinforce:
                return Language.Common.Reinforcement;
            case StatisticsItemType.Hero:
                return Language.Stronghold_Dialog.Hero;
            case StatisticsItemType.Buildings:
                return Language.Stronghold_Dialog.Buildings;
            case StatisticsItemType.Research:
                return Language.Stronghold_Dialog.Researches;
            case StatisticsItemType.Power:
                return Language.Stronghold_Dialog.Power;
            case StatisticsItemType.ResourcesHelp:
                return Language.Stronghold_Dialog.HelpWithResources;
            case StatisticsItemType.GrabResources:
                return Language.Stronghold_Statistics_Looted_Screen.Win_Name;
            default:
                return string.Empty;
        }
    }
    
	/// <summary>
	/// Virtual, unlike the abstract spacing hooks, so subclasses may keep this fixed-height spacer
	/// or replace it.
	/// </summary>
	protected virtual void BottomSpacing() { AddChild(new VBorderSpacingControl(11)); }
}
