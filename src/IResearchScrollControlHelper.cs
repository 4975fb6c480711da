/// <summary>
/// Интерфейс для класса-помощника ResearchScrollControl
/// </summary>
public interface IResearchScrollControlHelper
{
    /// <summary>
    /// Заменяет стандартную реализацию Awake
    /// </summary>
    void Awake(ResearchScrollControl control);

    /// <summary>
    /// Заменяет стандартную реализацию Start
    /// </summary>
    void Start(ResearchScrollControl control);
    
    /// <summary>
    /// Заменяет стандартную реализацию Update
    /// </summary>
    void Update(ResearchScrollControl control);
}
