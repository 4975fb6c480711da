/*
 * The tabs of the PalaceWarrior's building panel, in the order BuildingContent creates them.
 */
public enum HeroBuildingTabs
{
    Info = 0,
    Hero = 1,
    Set = 2
}
