namespace Data
{
  /// <summary>
  /// Источник получения подарка
  /// </summary>
  public enum AllianceGiftSource
  {
    Undefined,
    /// <summary>
    /// Монстр на карте
    /// </summary>
    Monster,
    /// <summary>
    /// Предложение из банка
    /// </summary>
    Bank,
    /// <summary>
    /// Соревнование
    /// </summary>
    Competition,
    /// <summary>
    /// Рейтинг игроков
    /// </summary>
    PlayerRating
  }
}
