/*
 * Header control with no logic of its own; it only loads its prefab path.
 */
using EZData;

public class EnemyStatisticHeaderBlock : DynamicControl
{
    public EnemyStatisticHeaderBlock() : base("EnemyPlayerPanel/BackgroundHeader")
    {}
}
