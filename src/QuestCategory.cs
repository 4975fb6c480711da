/// <summary>
/// Перечень категорий квестов
/// (для группировки по категориям)
/// </summary>
public enum QuestCategory
{
    Undefined,
    /// <summary>
    /// Тренировка юнитов
    /// </summary>
    Train,
    /// <summary>
    /// Строительство зданий
    /// </summary>
    Construct,
    /// <summary>
    /// Прочее
    /// </summary>
    Other,
    /// <summary>
    /// Сражения с участием юнитов
    /// </summary>
    Battle,
    /// <summary>
    /// Исследования рас
    /// </summary>
    Research,
    /// <summary>
    /// Производство ресурсов
    /// </summary>
    Production,
    /// <summary>
    /// Крафт
    /// </summary>
    Craft
}
