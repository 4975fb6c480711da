/// <summary>
/// Gives a color string for each quality tier from simple to legendary, plus white.
/// </summary>
public interface IColorsHelper
{
    string GetSimpleColor();
    string GetUsualColor();
    string GetUnusualColor();
    string GetMagicColor();
    string GetEpicColor();
    string GetLegendaryColor();
    string GetWhiteColor();
}
