/// <summary>
/// Holds the labels for a resource statistics screen. These cover headings for production,
/// consumption, capacity and stock, per-resource production increases, bonus sources and table
/// columns. Each of the 22 properties returns Language.listId at its own fixed key on every read
/// and stores nothing, so the getters share no state and can be read in any order. Most keys fall
/// between id2527 and id2546. ProductionPerHourIncludingConsumption (id6114) and
/// ProductionPerHourStatistics (id7712) sit outside that run, so the production-per-hour labels are
/// three separate keys rather than one string.
/// </summary>
public class XStronghold_Statistics_AnyResourse_Screen
{
    public string Building { get{  return (Language.listId["id2533"]); } }
    public string IncreaseOfMetalProduction { get{  return (Language.listId["id2540"]); } }
    public string ConsumptionOfFoodByArmy { get{  return (Language.listId["id2528"]); } }
    public string Capacity { get{  return (Language.listId["id2527"]); } }
    public string Consumption { get{  return (Language.listId["id2534"]); } }
    public string InStock { get{  return (Language.listId["id2530"]); } }
    public string IncreaseOfFoodProduction { get{  return (Language.listId["id2541"]); } }
    public string Production { get{  return (Language.listId["id2536"]); } }
    public string Constructions { get{  return (Language.listId["id2545"]); } }
    public string ProductionPerHour { get{  return (Language.listId["id2529"]); } }
    public string IncreaseOfSilverProduction { get{  return (Language.listId["id2539"]); } }
    public string Win_Name { get{  return (Language.listId["id2543"]); } }
    public string Level { get{  return (Language.listId["id2535"]); } }
    public string TypeOfWarriors { get{  return (Language.listId["id2542"]); } }
    public string IncreaseOfStoneProduction { get{  return (Language.listId["id2538"]); } }
    public string IncreaseOfWoodProduction { get{  return (Language.listId["id2537"]); } }
    public string Number { get{  return (Language.listId["id2546"]); } }
    public string Bonuses { get{  return (Language.listId["id2531"]); } }
    public string VipStatus { get{  return (Language.listId["id2532"]); } }
    public string ProductionPerHourIncludingConsumption { get{  return (Language.listId["id6114"]); } }
    public string ProductionPerHourStatistics { get{  return (Language.listId["id7712"]); } }
    public string FoodConsumption { get{  return (Language.listId["id2544"]); } }
}
