/*
 * Base search-result entry for a world-map location. It stores the location data and the owner's
 * alliance, builds a SentinelButtons container in CreateControls, and provides the action handlers
 * that subclasses attach as buttons. Each action runs guard checks in order and returns at the
 * first failure, often after showing an alert, before it opens a panel. Two server events are used
 * once per request: ShowPlayerInfo and Help subscribe, the handlers unsubscribe themselves, and
 * CreateControls and Clean also remove both.
 */
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using System;
using System.Collections.Generic;

public class SentinelLocation: DynamicControl {
	public enum LocationState {
		FriendFriendState, 
		EnemyLocationState, 
		MylocationState, 
		NeutralLocation,
	}

	protected readonly WorldLocationData WorldLocationData;

	/// <summary>
	/// Blocks a second statistics request until OnStatisticReceived clears it.
	/// </summary>
	protected bool StatisticRequested = false;
	protected AllianceData AllianceData;
	/// <summary>
	/// Set only by AllianceInfoHandler, already sorted by name; null until the alliance info
	/// arrives.
	/// </summary>
	protected List<AllianceMemberData> Members;
	protected CompetitionData MonsterCompetitionData;
	protected SentinelButtons Buttons;

	/// <summary>
	/// Copied from Data in CreateControls; GetMarch uses it, so march lookups depend on controls
	/// having been created.
	/// </summary>
	protected int CityId;

	public SentinelLocation.LocationState State { get; protected set; }

	/// <summary>
	/// True during a kingdom competition; otherwise false when the target has a phantom or its
	/// point Z differs from the viewer city's kingdom.
	/// </summary>
	private bool CanAttackInCompetition {
		get {
			if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive)
            {
                return true;
            }

            if (WorldLocationData.Data.User.CityPhantom != null || WorldLocationData.Data.Point.Z != CoreBase.Game.User.CurrentCity.KingdomId)
            {
                return false;
            }

            return true;
        }
	}

	public SentinelLocation(WorldLocationData worldLocationData, string prefabName) : base(prefabName) {
		this.WorldLocationData = worldLocationData;

		UserData user = this.WorldLocationData.Data.User;
		AllianceData alliance = user != null ? user.Alliance : null;
		// An alliance id of 0 leaves AllianceData null, which makes IsFriend return false.
		if (alliance != null && alliance.Id != 0) {
			this.AllianceData = alliance;
		}

	}

	public override void Clean() {
		base.Clean();

		CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoHandler;
		CoreBase.Server.Enemy.UserStatisticReceivedEvent -= OnStatisticReceived;
	}

	/// <summary>
	/// The flag stays set until OnStatisticReceived opens the panel, so repeated clicks send only
	/// one request.
	/// </summary>
	public void ShowPlayerInfo()
	{
		if (StatisticRequested)
			return;

		StatisticRequested = true;
		CoreBase.Server.Enemy.RequestUserStatistic(this.WorldLocationData.Data.User.Id);
		CoreBase.Server.Enemy.UserStatisticReceivedEvent += OnStatisticReceived;
	}

	/// <summary>
	/// True only when both alliances exist and their ids match.
	/// </summary>
	protected bool IsFriend()
	{
		if (AllianceData != null && CoreBase.Game.User.Alliance != null)
		{
			if (AllianceData.Id == CoreBase.Game.User.Alliance.Id)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// The order sets priority: a Movement march wins over Comeback, then ShipmentComeback; the
	/// result is null if none is found.
	/// </summary>
	protected MarchData GetMarch() {
		MarchData marchData = DataHelper.GetMarchByPoint(WorldLocationData.Data.Point, CityId, MarchDirection.Movement)
		                      ?? DataHelper.GetMarchByPoint(WorldLocationData.Data.Point, CityId, MarchDirection.Comeback)
		                      ?? DataHelper.GetMarchByPoint(WorldLocationData.Data.Point, CityId, MarchDirection.ShipmentComeback);
		return marchData;
	}

	protected override void CreateControls() {
		base.CreateControls();

		CityId = Data.CityId;
		// Removing both handlers first means a rebuilt control does not keep subscriptions made
		// earlier by ShowPlayerInfo or Help.
		CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoHandler;
		CoreBase.Server.Enemy.UserStatisticReceivedEvent -= OnStatisticReceived;
		Buttons = IoCSetup.Resolve<SentinelButtons>();
		AddChild(Buttons);
	}

	/// <summary>
	/// Checks run in order: the city may be attacked, a march can leave, battle units exist, then
	/// the competition rule. The send-units panel opens only when all of them pass.
	/// </summary>
	protected void Attack() {
		if (!MarchManager.CanAttackCity(WorldLocationData.Data))
        {
			return;
		}

		if (!MarchManager.CanSendMarch(Data.CityId, true, false)) {
			return;
		}

		if (!DataHelper.HasUnits(MarchType.Battle, CoreBase.Game.User.CurrentCityId))
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NoAvailableForces, PanelManager.Back, Language.Common.Close);
			return;
		}

		if (!CanAttackInCompetition)
		{
			// The dialog action asks the enclosing SentinelContent, if there is one, to
			// SendMessage, then goes back either way.
			PanelManager.OpenAlertDialog(Language.Message.Attention,
				Language.Message.Warnings[108],
			    (() => {
				    SentinelContent content = this.FindParent<SentinelContent>();
                    if (content != null) {
                        content.SendMessage();
                        PanelManager.Back();
                    } else {
                        PanelManager.Back();
                    }
                }), Language.Common.Close);
			return;
		}

        if (WorldLocationData != null)
        {
            SoundManager.Instance.PlaySoundByName("click_base");
            PanelManager.ShowWorldSendUnitsPanel(WorldLocationData, MarchType.Battle);
        }
	}

	/// <summary>
	/// Same order of checks as Attack, but with spy units, and the current city passed to
	/// CanSendMarch.
	/// </summary>
	protected void Spy() {
        if (!MarchManager.CanAttackCity(WorldLocationData.Data))
        {
            return;
        }

        if (!MarchManager.CanSendMarch(CoreBase.Game.User.CurrentCityId, false, true)) {
			return;
		}

        if (!DataHelper.HasUnits(MarchType.Spy, CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NoAvailableForces, PanelManager.Back, Language.Common.Close);
            return;
        }

		if (!CanAttackInCompetition)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention,
				Language.Message.Warnings[108],
				(() => {
					SentinelContent content = this.FindParent<SentinelContent>();
                    if (content != null) {
                        content.SendMessage();
                        PanelManager.Back();
                    } else {
                        PanelManager.Back();
                    }
                }), Language.Common.Update);
			return;
		}

        if (WorldLocationData != null)
		{
            SoundManager.Instance.PlaySoundByName("click_base");
			PanelManager.ShowWorldSendUnitsPanel(WorldLocationData, MarchType.Spy);
        }
	}

	protected void Help() {
        // Ignored while the server is waiting on a command.
        if (Server.BasePlugin.IsWaitCommand) {
			return;
		}

        var isMember = DataHelper.IsAllianceMember(WorldLocationData);

        // Non-members must pass the attack check; members skip it, and CanSendMarch receives the
        // negated membership flag.
        if (!isMember && !MarchManager.CanAttackCity(WorldLocationData.Data))
        {
			return;
		}

		if (!MarchManager.CanSendMarch(Data.CityId, false, !isMember)) {
			return;
		}

        // Members need a Market in the current city; if one exists, the request continues in
        // AllianceInfoHandler, which opens the send-resources panel.
        if (isMember) {
            List<BuildingData> buildings = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.Market, CoreBase.Game.User.CurrentCityId);

            if (buildings.Count == 0) {
                string message = string.Format(Language.Message.ToPerformThisActionYouHaveToConstructBuildingN, Language.Buildings.Name[DataHelper.GetBuildingInfo(DictionaryInfo.BuildingType.Market).Id]);
                PanelManager.OpenAlertDialog(Language.Message.Attention, message, PanelManager.Back, Language.Common.Close, null, null, true);
			} else {
				CoreBase.Server.Alliance.AllianceInfo += AllianceInfoHandler;
				CoreBase.Game.AllianceManager.GetAllianceInfo(CoreBase.Game.User.Alliance.Id);
			}
		} else {
			// Non-members get the send-units panel with the Spy march type.
			PanelManager.ShowWorldSendUnitsPanel(this.WorldLocationData, MarchType.Spy);
		}
	}

	/// <summary>
	/// Unlike Attack, there is no CanAttackCity or competition check.
	/// </summary>
	protected void Reinforce() {
		if (!MarchManager.CanSendMarch(CoreBase.Game.User.CurrentCityId, true, false)) {
			return;
		}

		if (!DataHelper.HasUnits(MarchType.Reinforcement, CoreBase.Game.User.CurrentCityId))
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NoAvailableForces, PanelManager.Back, Language.Common.Close);
			return;
		}
        if (WorldLocationData != null)
		{
            SoundManager.Instance.PlaySoundByName("click_base", false);
			PanelManager.ShowWorldSendUnitsPanel(WorldLocationData, MarchType.Reinforcement);
		}
	}

	/// <summary>
	/// Same as Attack without the competition rule.
	/// </summary>
	protected void Capture() {
		if (!MarchManager.CanAttackCity(WorldLocationData.Data))
		{
			return;
		}

		if (!MarchManager.CanSendMarch(CoreBase.Game.User.CurrentCityId, true, false)) {
			return;
		}

		if (!DataHelper.HasUnits(MarchType.Battle, CoreBase.Game.User.CurrentCityId))
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NoAvailableForces, PanelManager.Back, Language.Common.Close);
			return;
		}

		if (WorldLocationData != null)
        {
            SoundManager.Instance.PlaySoundByName("click_base", false);
            PanelManager.ShowWorldSendUnitsPanel(WorldLocationData, MarchType.Battle);
		}
	}

	protected void Info() {
		if (WorldLocationData == null) {
			return;
		}

        PanelManager.ShowWorldLocationDialog(WorldLocationData, WorldLocationData.Point);
	}

	protected void Recall() {
		if (WorldLocationData == null) {
			return;
		}

		// Only Movement and Comeback marches are looked up here, Movement first.
		MarchData marchData = DataHelper.GetMarchByPoint(this.WorldLocationData.Data.Point, this.Data.CityId, MarchDirection.Movement)
		                      ?? DataHelper.GetMarchByPoint(this.WorldLocationData.Data.Point, this.Data.CityId, MarchDirection.Comeback);

		if (marchData == null) {
			return;
		}

		// Movement or Comeback opens the cancel dialog; any other direction except
		// WorriorComebackFromAttack shows an alert.
		if (marchData.Direction == MarchDirection.Comeback || marchData.Direction == MarchDirection.Movement)
        {
			PanelManager.OpenCancelMarchDialog(marchData);
        }
        else if (marchData.Direction != MarchDirection.WorriorComebackFromAttack)
        {
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YourForcesOnTheirWay, PanelManager.Back, Language.Common.Back);
        }
    }

	/// <summary>
	/// Finds the alliance member who owns this location, stops at the first match and does nothing
	/// if none matches. At or above the city's march limit (e.g. 3 marches with a limit of 3), an
	/// alert is shown instead of the panel.
	/// </summary>
	protected void OpenSendResourcesPanel() {
		if (this.Members == null) {
			return;
		}
        for (int i = 0; i < this.Members.Count; i++)
        {
            if(Members[i].User.Id == WorldLocationData.Data.User.Id)
            {
                if(CoreBase.Game.User.CurrentCity.March.Count >= DataHelper.GetMaxMarch(CoreBase.Game.User.CurrentCityId))
                {
				    PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(Language.Market_Dialog.ReachedMaxNumberOfTradingCaravansSentAtTheSameTime), PanelManager.Back, Language.Common.Back);
				}
				else
				{
					PanelManager.OpenSendResourcePanel(Members[i], Data.CityId);
				}
                break;
            }
        }
	}

	private void AllianceInfoHandler(AllianceData ally) {
		// Unsubscribed first, so only one response is handled per Help click.
		CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoHandler;

		// Responses for any alliance other than the viewer's are ignored.
		if (CoreBase.Game.User.Alliance == null || ally.Id != CoreBase.Game.User.Alliance.Id) {
			return;
		}

		if (ally.Members == null || ally.Members.List == null) {
			return;
		}

		this.Members = ally.Members.List;
		// List.Sort orders the received list in place by user name, so Members and
		// ally.Members.List are the same sorted list.
		this.Members.Sort((AllianceMemberData mmb1, AllianceMemberData mmb2) => string.Compare(mmb1.User.Name, mmb2.User.Name));

		this.OpenSendResourcesPanel();
	}

	private void OnStatisticReceived(UserStatistic statistic)
	{
		// Unsubscribes, passes the statistic under the key user, and clears the flag so the next
		// request can go out.
		CoreBase.Server.Enemy.UserStatisticReceivedEvent -= OnStatisticReceived;
		var panelData = new PanelData();
		panelData.Set("user", statistic);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), panelData);
		StatisticRequested = false;
	}
}
