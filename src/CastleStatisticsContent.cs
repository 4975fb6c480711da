/*
 * Abstract statistics panel with four tabs: economy, military, hero and power. It keeps the
 * selected tab index in the shared Data store under TAB_INDEX_KEY. Tabs are filled from cached
 * "userStatistic" data, or after requesting it and receiving the StatisticReceived event.
 * OpenDatails swaps the tabs for a detail view and hides the tab strips. Back removes the detail
 * view and restores the saved tab. Subclasses supply TopSpacing.
 */
using System.Collections.Generic;
using EZData;
using UnityEngine;
using Data;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;

public abstract class CastleStatisticsContent : BuildingContentControl
{
	public const string TAB_INDEX_KEY = "statisticTabIndex";

	protected DynamicControl Content;
	protected readonly TabControl ParentTabControl;
	protected StatisticTabsContainer TabsContainer;
	protected StatisticDetails DetailStatistics;
	/// <summary>
	/// AddTab appends to this list and to GroupTabs in the same call, so list indexes match tab
	/// button indexes.
	/// </summary>
	protected List<TownStatisticTab> Tabs = new List<TownStatisticTab>(4); 

	protected CastleStatisticsContent(TabControl parentTabControl, string prefabName = null)
		: base(prefabName)
	{
		ParentTabControl = parentTabControl;
	}

    public override void Clean()
    {
        base.Clean();
        // Unsubscribes in case the panel is cleaned before a requested statistics response
        // arrives.
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
    }

	public override bool Back()
	{
		// The caption is reset even when no detail view is open. Returning false then tells the
		// caller that this panel handled nothing.
		PanelCaption = string.Format("{0}: {1}", Language.BuildingInfo.Building, Language.Buildings.Name[1]);
		if (DetailStatistics == null)
			return false;
		RemoveDetailStatistics();
		return true;
	}

    protected override void CreateControls()
    {
        base.CreateControls();
		Content = AddChild(new DynamicControl("EmptyControlWithBackground"));
	    Content.IsFlexibleWidth = Content.IsFlexibleHeight = true;
	    TopSpacing();
		AddChild(TabsContainer = IoCSetup.Resolve<StatisticTabsContainer>());

		AddTab(new EconomyStatisticTab(this), TabButtonIcons.StatisticEconomy, Language.Stronghold_Dialog.Economic);
		AddTab(new MiliratyStatisticTab(this), TabButtonIcons.StatisticMilitary, Language.Stronghold_Dialog.Military);
		AddTab(new HeroStatisticTab(), TabButtonIcons.StatisticHero, Language.Stronghold_Dialog.Hero);
		AddTab(new PowerStatisticTab(), TabButtonIcons.StatisticPower, Language.Stronghold_Dialog.Power);

		TabsContainer.SelectedTabChanged += OnSelectedTabChanged;
		
		// With cached statistics the tabs fill at once. Otherwise the handler fills them when the
		// response comes in.
		var stats = Data.Get<UserStatistic>("userStatistic");
		if (stats == null)
		{
			CoreBase.Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
			CoreBase.Game.EnemyManager.RequestMyStatistics();
		}
		else
		{
			FillPanel();
		}
		SetSelectedTab(Data.Get<int>(TAB_INDEX_KEY));
    }

	protected override void Reset()
	{
		base.Reset();
		SetSelectedTab(Data.Get<int>(TAB_INDEX_KEY));
	}

	protected virtual void AddTab(TownStatisticTab tab, string icon, string text)
	{
		TabsContainer.GroupTabs.AddTab(null, icon).Text = text;
		Tabs.Add(tab);
	}

	protected virtual void OnSelectedTabChanged(int index)
	{
		SetSelectedTab(index);
	}

	/// <summary>
	/// The index must lie within Tabs, or the list indexer throws. A tab is added to Content only
	/// the first time it is selected, and then only that tab stays visible.
	/// </summary>
	private void SetSelectedTab(int index)
	{
		Data.Set(TAB_INDEX_KEY, index);
		TabsContainer.GroupTabs.SelectedTab = index;
		if (!Tabs[index].IsCreated)
		{
			Content.AddChild(Tabs[index]);
		}
		for (int i = 0, count = Tabs.Count; i < count; i++)
		{
			Tabs[i].Visible = (i == index);
		}
	}

	public void OpenDatails(StatisticDetails detailStatistics)
	{
		// A detail view that is already open is removed and cleaned before the new one replaces
		// it.
		if (DetailStatistics != null)
		{
			Content.RemoveChild(DetailStatistics);
			DetailStatistics.Clean();
			DetailStatistics = null;
		}
		DetailStatistics = detailStatistics;
		Content.AddChild(DetailStatistics);
		for (int index = 0, count = Tabs.Count; index < count; index++)
		{
			Tabs[index].Visible = false;
		}
		// The assignment hides the tab container and passes false on, so the parent tab strip is
		// hidden too.
		SetTabsVisibility(TabsContainer.Visible = false);
		PanelCaption = string.Format(Language.Stronghold_Statistics_AnyResourse_Screen.Win_Name, DetailStatistics.GetCaption());
		DetailStatistics.FillStatistics();
	}

	private void SetTabsVisibility(bool value)
	{
		if (ParentTabControl != null)
		{
			ParentTabControl.SetTabsVisibility(value);
		}
	}

    /// <summary>
    /// Unsubscribes first so the handler runs once. The statistics are cached for later panels even
    /// if this one has no Content yet.
    /// </summary>
    private void EnemyManager_StatisticReceived(UserStatistic stats)
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
		Data.Set("userStatistic", stats);
		if (Content == null)
			return;
        FillPanel();
    }

	protected void FillPanel()
	{
		for (int index = 0, count = Tabs.Count; index < count; index++)
		{
			Tabs[index].FillTab();
		}
		Update();
	}

	private void RemoveDetailStatistics()
	{
		if (DetailStatistics != null)
		{
			Content.RemoveChild(DetailStatistics);
			DetailStatistics.Clean();
			DetailStatistics = null;
		}
		SetSelectedTab(Data.Get<int>(TAB_INDEX_KEY));
		// Reverses OpenDatails: the saved tab is shown again, then the container and parent tabs
		// are made visible.
		SetTabsVisibility(TabsContainer.Visible = true);	
	}

	protected abstract void TopSpacing();
}
