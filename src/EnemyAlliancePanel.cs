/*
 * Panel that shows another clan through info, statistics, members and wall tabs, titled with the
 * clan's name. If the "alliance" data entry is present, the tabs are built at once. Otherwise the
 * panel subscribes to AllianceInfo, requests the clan named by the "allianceId" entry, and builds
 * the tabs when the matching reply arrives. The selected tab is kept in the "tabIndex" data entry.
 */
using EZData;
using Data;
using Braredex.Vikings.Server.API;

public class EnemyAlliancePanel : CaptionPanel
{
	/// <summary>
	/// Id of the clan being shown; it is used to ignore AllianceInfo replies for other clans.
	/// </summary>
	private int _allianceId;

	private TabControl _tabs;

	public EnemyAlliancePanel()
	{
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Alliance.AllianceInfo -= this.EnemyAllianceInfoHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		this.DontCleanPanel = true;
		AllianceData allianceData = this.Data.Get<AllianceData>("alliance");
		if (allianceData == null)
		{
			CoreBase.Server.Alliance.AllianceInfo += new ParameterHandler<AllianceData>(this.EnemyAllianceInfoHandler);
			this._allianceId = this.Data.Get<int>("allianceId");
			CoreBase.Game.AllianceManager.GetAllianceInfo(this._allianceId);
		}
		else
		{
			this._allianceId = allianceData.Id;
			this.EnemyAllianceInfoHandler(allianceData);
		}
	}

	private void AddInfoTab(AllianceData allianceData)
	{
		EnemyAllianceTabControl enemyAllianceTabControl = IoCSetup.Resolve<EnemyAllianceTabControl>(new object[] { allianceData });
		this._tabs.AddTab(enemyAllianceTabControl, TabButtonIcons.MyAlliances, null).Text = Language.AnotherAlliance_Information_Dialog.Tab_Info;
	}

	private void AddMembersTab(AllianceData allianceData)
	{
		EnemyAllianceMembersTabControl enemyAllianceMembersTabControl = IoCSetup.Resolve<EnemyAllianceMembersTabControl>(new object[] { allianceData });
		this._tabs.AddTab(enemyAllianceMembersTabControl, TabButtonIcons.StructureAlliances, null).Text = Language.AnotherAlliance_Information_Dialog.Tab_ClanMembers;
	}

	private void AddStatisticsTab(AllianceData allianceData)
	{
		AllianceStatisticsPanelContent allianceStatisticsPanelContent = IoCSetup.Resolve<AllianceStatisticsPanelContent>(new object[] { allianceData.Id, true });
		this._tabs.AddTab(allianceStatisticsPanelContent, TabButtonIcons.AllianceStatistics, null).Text = Language.AnotherAlliance_Information_Dialog.Tab_Statistics;
	}

	private void AddWallTab(AllianceData allianceData)
	{
		EnemyAllianceWallTabControl enemyAllianceWallTabControl = IoCSetup.Resolve<EnemyAllianceWallTabControl>(new object[] { allianceData });
		this._tabs.AddTab(enemyAllianceWallTabControl, TabButtonIcons.AllianceWall, null).Text = Language.AnotherAlliance_Information_Dialog.Tab_ClanWall;
	}

	private void EnemyAllianceInfoHandler(AllianceData allianceData)
	{
		// Replies for another id are ignored, and the subscription stays until the matching reply
		// arrives. It is then dropped, so the tabs are built once.
		if (allianceData.Id != this._allianceId)
		{
			return;
		}
		CoreBase.Server.Alliance.AllianceInfo -= new ParameterHandler<AllianceData>(this.EnemyAllianceInfoHandler);
		this._tabs = new TabControl("TabButton", "TabControl", null);
		base.AddChild(this._tabs, -1);
		// Changed is attached before the tabs are added and the stored index is selected.
		this._tabs.Changed += new EmptyHandler(this.TabChangedHandler);
		this.Caption = allianceData.Name;
		this.AddInfoTab(allianceData);
		this.AddStatisticsTab(allianceData);
		this.AddMembersTab(allianceData);
		this.AddWallTab(allianceData);
		// Selects the tab stored under "tabIndex", the same key that TabChangedHandler writes.
		int tabIndex = this.Data.Get<int>("tabIndex");
		this._tabs.SetSelectedIndex(tabIndex, true);
	}

	private void TabChangedHandler()
	{
		this.Data.Set("tabIndex", this._tabs.SelectedIndex);
	}
}
