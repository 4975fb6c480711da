/// <summary>
/// Supplies nine statistics labels about reinforcements: sent and received counts, battles, wins,
/// defeats, losses, kills, and their ratios. Each getter looks up one key between id2825 and id2833
/// in Language.listId on every read and stores nothing, so the properties are independent and can
/// be read in any order.
/// </summary>
public class XStronghold_Statistics_Reinforcements_Screen
{
    public string DefeatsOfYourReinforcements { get{  return (Language.listId["id2832"]); } }
    public string BattlesOfYourReinforcements { get{  return (Language.listId["id2830"]); } }
    public string LostForcesInReinforcements { get{  return (Language.listId["id2825"]); } }
    public string RatioOfKillsLossesInReinforcements { get{  return (Language.listId["id2827"]); } }
    public string SentReinforcements { get{  return (Language.listId["id2828"]); } }
    public string KilledEnemyForcesByYourReinforcements { get{  return (Language.listId["id2826"]); } }
    public string RatioOfWinsDefeatsOfYourReinforcements { get{  return (Language.listId["id2833"]); } }
    public string ReceivedReinforcements { get{  return (Language.listId["id2829"]); } }
    public string WinsOfYourReinforcements { get{  return (Language.listId["id2831"]); } }
}
