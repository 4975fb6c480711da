/// <summary>
/// Gives the coordinate format string, by default as a link.
/// </summary>
public interface IWorldLocationDescriptionBlockHelper
{
    string GetCoordFormat(bool isLink = true);
}
