/// <summary>
/// Passes one fixed path string to the DynamicControl base constructor and adds no members.
/// </summary>
public class TownStartisticGroupBlock : DynamicControl
{
    /// <summary>
    /// Parameterless, so every instance uses this same path.
    /// </summary>
    public TownStartisticGroupBlock(): base("BuildingsPanel/Castle/TownStartisticGroupBlock")
    {
    }
}
