/*
 * The tabs of the Jewelry's building panel, in the order BuildingContent creates them.
 */
public enum JewelryPanelTabType
{
    Info = 0,
    Combintion = 1,
    Inlay = 2,
    Safe = 3
}
