/// <summary>
/// Вспомогательный класс для MarchInfoBase
/// </summary>
public interface IMarchInfoBaseHelper
{
    string DescriptionColor { get; set; }

    string LocationNameColor { get; set; }

    /// <summary>
    /// Делает поправки для позиции в зависимости от платформы
    /// </summary>
    int GetProgressSliderPosition(bool leftToRight, float x);
}
