/*
 * Describes one text symbol: its character, source position, color, link, glyph and placement,
 * plus wrap and selection flags and a bit set of options.
 */
using UnityEngine;

public struct UISymbolInfo
{
	public int Character;
	public int OriginTextPosition;
	public bool TintColor;
	public int Alpha;
	public Color32 Color;
	public string Url;
	public Point Coord;
	public bool CanWrap;
	public bool AutoWrap;
	public bool CanSelect;
	public bool AdvancedSpace;
	public bool IsSpace;
	public int Space;
	public UISymbolOptions Options;
	public Vector2 Position;
	public NGUIText.GlyphInfo Glyph;

	public bool HasOption(UISymbolOptions option)
	{
		// True if any bit of the given mask is set in Options.
		return (Options & option) != 0;
	}
}
