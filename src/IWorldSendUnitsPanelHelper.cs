/// <summary>
/// Builds the send units panel with its background, borders, hero and unit separators and scroll
/// spacing, places the hero block on the background or in the scroll, and formats unit numbers.
/// </summary>
public interface IWorldSendUnitsPanelHelper
{
    DynamicControl AddBackground(DynamicControl layout);
    void AddBottomBorder(DynamicControl layout);
    void AddHeroSeparator(DynamicControl layout);
    void AddUnitSeparator(DynamicControl layout);
    void AddScrollTopBorder(DynamicControl layout);

    DynamicControl GetParentForHeroBlock(Scroll scroll, DynamicControl bg);
    void AddScrollSpacing(DynamicControl scroll);

    void AddHeroBlockToBackground(WorldSendUnitsPanel worldSendUnitsPanel);
    void AddHeroBlockToScroll(WorldSendUnitsPanel worldSendUnitsPanel);
    string FormatUnitsNumber(string num);
}
