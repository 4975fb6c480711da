/// <summary>
/// Интерфейс для контента закладки с прогрессом
/// </summary>
public interface ITabProgressContent
{
    /// <summary>
    /// Событие начала отображения прогресса
    /// </summary>
    event EmptyHandler ProgressStarted;
    /// <summary>
    /// Событие окончания отображения прогресса
    /// </summary>
    event EmptyHandler ProgressFinished;
    /// <summary>
    /// Данные прогресса отображаются
    /// </summary>
    bool IsProgressActive { get; }
}
