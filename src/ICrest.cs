/// <summary>
/// Общий интерфейс для герба альянса и герба игрока
/// </summary>
public interface ICrest
{
    /// <summary>
    /// Возвращает Id герба
    /// </summary>
    int Id { get;}

    string AssetId { get; }
}
