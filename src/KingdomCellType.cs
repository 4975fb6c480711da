/// <summary>
/// Тип ячейки на карте
/// </summary>
public static class KingdomCellType
{
    public const byte CantBuild = 0;
    public const byte Normal = 1;
    public const byte Wonder = 2;
}
