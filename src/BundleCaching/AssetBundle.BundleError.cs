namespace BundleCaching
{
  /// <summary>
  /// Состояние бандла
  /// </summary>
  public enum BundleState
  {
    /// <summary>
    /// Бандл пуст, не загружается
    /// </summary>
    Empty,
    /// <summary>
    /// Загрузка
    /// </summary>
    Loading,
    /// <summary>
    /// Бандл загружен (но еще не создан)
    /// </summary>
    Loaded,
    /// <summary>
    /// Бандл создан (разархивирован из файла в движок)
    /// </summary>
    Created,
    /// <summary>
    /// Ошибка
    /// </summary>
    Error
  }

}
