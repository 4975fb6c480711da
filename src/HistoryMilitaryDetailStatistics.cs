/*
 * Builds the history page of the military statistics: a scrolling list of labelled groups, each
 * showing counters read through GetStatisticValue. FillStatistics creates four win/lose groups
 * (attack, defence, espionage, enemy espionage), then a reinforcement group, then six unit-type
 * groups, and finally pads and refreshes the scroll. CreateAttackStatistic and CreateUnitStatistic
 * are the shared builders: each creates a group, writes its header and appends one value row per
 * statistic it is given. Adding a category therefore takes one more call with its statistic types
 * and labels. CreateReinforcementStatistic reuses the attack builder and appends extra rows to the
 * group it returns.
 */
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;
using UnityEngine;

/// <summary>
/// Detail page opened by the history button of the military tab. The constructor is empty, so all
/// content is built in FillStatistics.
/// </summary>
public class HistoryMilitaryDetailStatistics : StatisticDetails
{
		public HistoryMilitaryDetailStatistics()
		{

		}

		/// <summary>
		/// Groups are created in the order of the calls below, so reordering these calls is how the
		/// page order changes.
		/// </summary>
		public override void FillStatistics()
		{
				// The base fill runs before any group is created, so anything the base prepares is
				// in place before CreateGroup and _scroll are used.
				base.FillStatistics();
				// Each win/lose call passes three statistic types, each with its label, plus a
				// ratio label. The ratio row is added only when both the win and lose counts are
				// non-zero.
				CreateAttackStatistic(Language.Common.Attack,
						Braredex.Vikings.Server.API.StatisticType.Attacks, Language.Stronghold_Statistics_Common_Screen.TotalAttacks,
						Braredex.Vikings.Server.API.StatisticType.AttacksWin, Language.Stronghold_Statistics_Common_Screen.SuccessfulAttacks,
						Braredex.Vikings.Server.API.StatisticType.AttacksLose, Language.Stronghold_Statistics_Common_Screen.UnsuccessfulAttacks,
						Language.Stronghold_Statistics_Common_Screen.RatioOfSuccessfulUnsuccessfulAttacks
				);
				// Defence uses the same three-counter layout as attack, with defence statistics
				// and defence labels.
				CreateAttackStatistic(Language.Stronghold_Dialog.Defense,
						Braredex.Vikings.Server.API.StatisticType.Defenses, Language.Stronghold_Statistics_Defense_Screen.TotalDefenses,
						Braredex.Vikings.Server.API.StatisticType.DefensesWin, Language.Stronghold_Statistics_Defense_Screen.SuccessfulDefenses,
						Braredex.Vikings.Server.API.StatisticType.DefensesLose, Language.Stronghold_Statistics_Defense_Screen.UnsuccessfulDefenses,
						Language.Stronghold_Statistics_Defense_Screen.RatioOfSuccessfulUnsuccessfulDefenses
				);
				CreateAttackStatistic(Language.Stronghold_Dialog.Espionage,
						Braredex.Vikings.Server.API.StatisticType.SpiesSent, Language.NewStrongholdStatistics.EspionagesConducted,
						Braredex.Vikings.Server.API.StatisticType.SpyAttacksWin, Language.Stronghold_Statistics_Espionage_Screen.SuccessfulEspionages,
						Braredex.Vikings.Server.API.StatisticType.SpyAttacksLose, Language.Stronghold_Statistics_Espionage_Screen.UnsuccessfulEspionages,
						Language.Stronghold_Statistics_Espionage_Screen.RatioOfSuccessfulUnsuccessfulEspionages
				);
				// Counts espionages received from the defending side: wins are espionages
				// prevented and losses are espionages not prevented.
				CreateAttackStatistic(Language.NewStrongholdStatistics.EnemyEspionages,
						Braredex.Vikings.Server.API.StatisticType.SpyAttakcsRecived, Language.NewStrongholdStatistics.TotalEnemyEspionages,
						Braredex.Vikings.Server.API.StatisticType.DefendsSpyWin, Language.NewStrongholdStatistics.EspionagesPrevented,
						Braredex.Vikings.Server.API.StatisticType.DefendsSpyLose, Language.NewStrongholdStatistics.EspionagesNotPrevented,
						Language.NewStrongholdStatistics.RatioEspionages
				);
				// The reinforcement group sits between the four win/lose groups and the unit
				// groups.
				CreateReinforcementStatistic();
				// Each unit group takes six statistic/label pairs and shows them in a fixed order:
				// trained, lost, recovered, resurrected, disbanded, enemy destroyed. The
				// resurrected label is looked up in Statistics_List by the enum's integer value,
				// so that list must stay aligned with StatisticType.
				CreateUnitStatistic(
						Language.Units_Dialog.UnitTypes[1],
						Braredex.Vikings.Server.API.StatisticType.InfantryTrained, Language.Stronghold_Statistics_Common_Screen.TrainedInfantrymen,
						Braredex.Vikings.Server.API.StatisticType.InfantryLosed, Language.Stronghold_Statistics_Common_Screen.LostInfantrymen,
						Braredex.Vikings.Server.API.StatisticType.InfantryHealed, Language.Stronghold_Statistics_Common_Screen.RecoveredInfantrymenInInfirmary,
						Braredex.Vikings.Server.API.StatisticType.InfantryResurrected, Language.Information_AboutOtherPlayers_Dialog.Statistics_List[(int)Braredex.Vikings.Server.API.StatisticType.InfantryResurrected],
						Braredex.Vikings.Server.API.StatisticType.InfantryDisbanded, Language.NewStrongholdStatistics.MeleeDismissed,
						Braredex.Vikings.Server.API.StatisticType.InfantryKilled, Language.Stronghold_Statistics_Common_Screen.DestroyedOfEnemyInfantrymen
				);
				// This group uses UnitTypes index 3 and is placed before index 2, so the on-screen
				// order of unit groups does not follow the UnitTypes index order.
				CreateUnitStatistic(
						Language.Units_Dialog.UnitTypes[3],
						Braredex.Vikings.Server.API.StatisticType.InfantryTrained, Language.Stronghold_Statistics_Common_Screen.TrainedMarksmen,
						Braredex.Vikings.Server.API.StatisticType.InfantryLosed, Language.Stronghold_Statistics_Common_Screen.LostMarksmen,
						Braredex.Vikings.Server.API.StatisticType.InfantryHealed, Language.Stronghold_Statistics_Common_Screen.RecoveredMarksmenInInfirmary,
						Braredex.Vikings.Server.API.StatisticType.ArchersResurrected, Language.Information_AboutOtherPlayers_Dialog.Statistics_List[(int)Braredex.Vikings.Server.API.StatisticType.ArchersResurrected],
						Braredex.Vikings.Server.API.StatisticType.InfantryDisbanded, Language.NewStrongholdStatistics.RangedDismissed,
						Braredex.Vikings.Server.API.StatisticType.InfantryKilled, Language.Stronghold_Statistics_Common_Screen.DestroyedOfEnemyMarksmen
				);
				CreateUnitStatistic(
						Language.Units_Dialog.UnitTypes[2],
						Braredex.Vikings.Server.API.StatisticType.HorseTrained, Language.Stronghold_Statistics_Common_Screen.TrainedCavalry,
						Braredex.Vikings.Server.API.StatisticType.HorseLosed, Language.Stronghold_Statistics_Common_Screen.LostCavalry,
						Braredex.Vikings.Server.API.StatisticType.HorseHealed, Language.Stronghold_Statistics_Common_Screen.RecoveredCavalryInInfirmary,
						Braredex.Vikings.Server.API.StatisticType.HorseResurrected, Language.Information_AboutOtherPlayers_Dialog.Statistics_List[(int)Braredex.Vikings.Server.API.StatisticType.HorseResurrected],
						Braredex.Vikings.Server.API.StatisticType.HorseDisbanded, Language.NewStrongholdStatistics.CavalryDismissed,
						Braredex.Vikings.Server.API.StatisticType.HorseKilled, Language.Stronghold_Statistics_Common_Screen.DestroyedOfEnemyCavalry
				);
				CreateUnitStatistic(
						Language.Units_Dialog.UnitTypes[4],
						Braredex.Vikings.Server.API.StatisticType.TreyTrained, Language.Stronghold_Statistics_Common_Screen.TrainedKillers,
						Braredex.Vikings.Server.API.StatisticType.TreyLosed, Language.Stronghold_Statistics_Common_Screen.LostKillers,
						Braredex.Vikings.Server.API.StatisticType.TreyHealed, Language.Stronghold_Statistics_Common_Screen.RecoveredKillersInInfirmary,
						Braredex.Vikings.Server.API.StatisticType.TreyResurrected, Language.Information_AboutOtherPlayers_Dialog.Statistics_List[(int)Braredex.Vikings.Server.API.StatisticType.TreyResurrected],
						Braredex.Vikings.Server.API.StatisticType.TreyDisbanded, Language.NewStrongholdStatistics.KillersDismissed,
						Braredex.Vikings.Server.API.StatisticType.TreyKilled, Language.Stronghold_Statistics_Common_Screen.DestroyedOfEnemyKillers
				);
				CreateUnitStatistic(
						Language.Units_Dialog.UnitTypes[5],
						Braredex.Vikings.Server.API.StatisticType.SiegeTrained, Language.Stronghold_Statistics_Common_Screen.TrainedSiege,
						Braredex.Vikings.Server.API.StatisticType.SiegeLosed, Language.Stronghold_Statistics_Common_Screen.LostSiege,
						Braredex.Vikings.Server.API.StatisticType.SiegeHealed, Language.Stronghold_Statistics_Common_Screen.RecoveredSiegeInInfirmary,
						Braredex.Vikings.Server.API.StatisticType.SiegeResurrected, Language.Information_AboutOtherPlayers_Dialog.Statistics_List[(int)Braredex.Vikings.Server.API.StatisticType.SiegeResurrected],
						Braredex.Vikings.Server.API.StatisticType.SiegeDisbanded, Language.NewStrongholdStatistics.SiegeDismissed,
						Braredex.Vikings.Server.API.StatisticType.SiegeKilled, Language.Stronghold_Statistics_Common_Screen.DestroyedOfEnemySiege
				);
				CreateUnitStatistic(
						Language.Units_Dialog.UnitTypes[6],
						Braredex.Vikings.Server.API.StatisticType.ScoutsTrained, Language.Stronghold_Statistics_Common_Screen.TrainedSpies,
						Braredex.Vikings.Server.API.StatisticType.SpyAttacksLose, Language.Stronghold_Statistics_Common_Screen.LostSpies,
						Braredex.Vikings.Server.API.StatisticType.ScoutsHealed, Language.Stronghold_Statistics_Common_Screen.RecoveredSpiesInInfirmary,
						Braredex.Vikings.Server.API.StatisticType.ScoutsResurrected, Language.Information_AboutOtherPlayers_Dialog.Statistics_List[(int)Braredex.Vikings.Server.API.StatisticType.ScoutsResurrected],
						Braredex.Vikings.Server.API.StatisticType.ScoutsDisbanded, Language.NewStrongholdStatistics.ScoutsDismissed,
						Braredex.Vikings.Server.API.StatisticType.ScoutsKilled, Language.Stronghold_Statistics_Common_Screen.DestroyedOfEnemySpies
				);

				// The spacer is added after the last group. Visibility is checked and the scroll
				// is updated only once all children are in place.
				_scroll.AddChild(new VBorderSpacingControl(3));
				CheckVisibility();
				_scroll.Update();
		}

		/// <summary>
		/// The caption is the same History text as the label on the military tab button that opens
		/// this page.
		/// </summary>
		public override string GetCaption()
		{
				return Language.NewStrongholdStatistics.History;
		}

		/// <summary>
		/// Returns the group so that callers such as CreateReinforcementStatistic can append more
		/// rows. The rows are the header, total, wins, losses and, when allowed, the ratio.
		/// </summary>
		public DetailTownStatisticsGroup CreateAttackStatistic(string caption, Braredex.Vikings.Server.API.StatisticType action,
		        string actionLabel, Braredex.Vikings.Server.API.StatisticType win, string winLabel, Braredex.Vikings.Server.API.StatisticType lost,
		        string lostLabel, string ratioLabel)
		{
				var group = CreateGroup();
				// All three counters use SimplePositive formatting. Only the ratio row uses a
				// different format.
				var valueInfo = ValueInfo.SimplePositive;
				CreateHead(group, caption);
				CreateValue(group, actionLabel, GetStatisticValue(action), valueInfo);
				var winValue = GetStatisticValue(win);
				CreateValue(group, winLabel, winValue, valueInfo);
				var loseValue = GetStatisticValue(lost);
				CreateValue(group, lostLabel, loseValue, valueInfo);
				// Both counts are compared to zero as floats with Mathf.Approximately. A zero loss
				// count would divide by zero, and a zero win count also suppresses the row. For
				// example, 6 wins and 3 losses add a ratio row of 2, while 6 wins and 0 losses add
				// no ratio row.
				if (!Mathf.Approximately((float)winValue, 0) && !Mathf.Approximately((float)loseValue, 0))
				{
						// The ratio is formatted with DecimalPositive, unlike the SimplePositive
						// counters above it.
						CreateValue(group, ratioLabel, winValue / loseValue, ValueInfo.DecimalPositive);
				}
				return group;
		}

		/// <summary>
		/// Builds the reinforcement group through CreateAttackStatistic (battles, wins, defeats,
		/// ratio) and then appends two force counters to it. The group is used only here and is not
		/// returned.
		/// </summary>
		public void CreateReinforcementStatistic()
		{
				var group = CreateAttackStatistic(Language.Common.Reinforcement, Braredex.Vikings.Server.API.StatisticType.ReinforcementsAttacks, Language.Stronghold_Statistics_Reinforcements_Screen.BattlesOfYourReinforcements,
						Braredex.Vikings.Server.API.StatisticType.ReinforcementsAttacksWin, Language.Stronghold_Statistics_Reinforcements_Screen.WinsOfYourReinforcements, Braredex.Vikings.Server.API.StatisticType.ReinforcementsAttacksLose, Language.Stronghold_Statistics_Reinforcements_Screen.DefeatsOfYourReinforcements,
						Language.Stronghold_Statistics_Reinforcements_Screen.RatioOfWinsDefeatsOfYourReinforcements);
				// These two rows come after the optional ratio row, so they move up by one
				// position when the ratio is omitted.
				CreateValue(group, Language.Stronghold_Statistics_Reinforcements_Screen.LostForcesInReinforcements, GetStatisticValue(Braredex.Vikings.Server.API.StatisticType.ReinforcementKilledForceInAttack), ValueInfo.SimplePositive);
				CreateValue(group, Language.Stronghold_Statistics_Reinforcements_Screen.KilledEnemyForcesByYourReinforcements, GetStatisticValue(Braredex.Vikings.Server.API.StatisticType.ReinforcementKilledForceInDefense), ValueInfo.SimplePositive);
		}

		/// <summary>
		/// Adds a header and six rows in parameter order with no conditions, so every row is
		/// created whatever its value. The group is returned so callers could append more rows.
		/// </summary>
		public DetailTownStatisticsGroup CreateUnitStatistic(string caption, Braredex.Vikings.Server.API.StatisticType train,
		        string trainLabel, Braredex.Vikings.Server.API.StatisticType lost, string lostLabel, Braredex.Vikings.Server.API.StatisticType recover, string recoverLabel,
		        Braredex.Vikings.Server.API.StatisticType resurrection, string resurrectionLabel, Braredex.Vikings.Server.API.StatisticType dissmis, string dismissLabel,
		        Braredex.Vikings.Server.API.StatisticType kill, string killLabel)
		{
				var group = CreateGroup();
				var valueInfo = ValueInfo.SimplePositive;
				CreateHead(group, caption);
				CreateValue(group, trainLabel, GetStatisticValue(train), valueInfo);
				CreateValue(group, lostLabel, GetStatisticValue(lost), valueInfo);
				CreateValue(group, recoverLabel, GetStatisticValue(recover), valueInfo);
				CreateValue(group, resurrectionLabel, GetStatisticValue(resurrection), valueInfo);
				CreateValue(group, dismissLabel, GetStatisticValue(dissmis), valueInfo);
				CreateValue(group, killLabel, GetStatisticValue(kill), valueInfo);
				return group;
		}
}
