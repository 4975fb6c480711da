/// <summary>
/// Supplies five rating labels for a statistics screen, each read from Language.listId under keys
/// id2905 to id2909 on every access, with nothing stored.
/// </summary>
public class XStronghold_Statistics_Rating_Screen
{
    public string DestroyedForces { get{  return (Language.listId["id2906"]); } }
    public string RatioOfKillsLossesOfWarriors { get{  return (Language.listId["id2907"]); } }
    public string Power { get{  return (Language.listId["id2905"]); } }
    public string SuccessfullyAttackedCities { get{  return (Language.listId["id2908"]); } }
    public string CollectedResources { get{  return (Language.listId["id2909"]); } }
}
