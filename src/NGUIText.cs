/*
 * Turns a list of styled symbols into positioned lines and then into mesh data, using the public
 * settings fields as shared state. Update derives finalSize, finalSpacingX and finalLineHeight,
 * and Prepare loads the characters into the dynamic font texture and sets baseline, so both must
 * run before the other methods. WrapText fetches each glyph through GetGlyph, gives every symbol a
 * pen position and inserts line breaks, and Align then shifts each line sideways. Print, PrintUV,
 * PrintCaretAndSelection, CalculatePrintedSize and the two hit-test methods all read those stored
 * positions. Positions grow right in x and down in y, and y is negated when vertices are built.
 */
using UnityEngine;

/// <summary>
/// Helper class containing functionality related to using dynamic fonts.
/// </summary>

public class NGUIText
{
    /// <summary>
    /// Scale for sub- and superscript glyphs and their advance, also used for the height of a
    /// struck sub/superscript bar and as the alpha factor on the lower edge of underline and strike
    /// bars.
    /// </summary>
    const float sizeShrinkage = 0.75f;

	/// <summary>
	/// Used by AlignLine and caret placement; AlignLine has no case for Automatic or Left, so those
	/// keep the positions WrapText gave.
	/// </summary>
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}

	/// <summary>
	/// Class used to retrieve information about the necessary glyphs.
	/// </summary>

	public class GlyphInfo
	{
		/// <summary>
		/// v0 and v1 are the lower-left and upper-right quad corners relative to the pen position,
		/// with y measured from baseline; u0 and u1 are the matching texture corners.
		/// </summary>
		public Vector2 v0, v1, u0, u1;
		/// <summary>
		/// Already multiplied by fontScale * pixelDensity and rounded to whole units when GetGlyph
		/// returns it.
		/// </summary>
		public float advance;
		public int channel;
        /// <summary>
        /// Copied from the font's flipped flag; it only changes which two mixed corners are emitted
        /// second and fourth when UVs are written.
        /// </summary>
        public bool rotatedUVs;
        /// <summary>
        /// An emoji glyph goes to the emoji lists, always gets white vertex colours, and never gets
        /// bold, italic or gradient.
        /// </summary>
        public bool isEmoji;
	}

    /// <summary>
    /// Base size in display units; Update divides it by pixelDensity for the size requested from
    /// the font, and GetGlyph scales metrics back by fontScale * pixelDensity.
    /// </summary>
    public int fontSize = 16;
	public float fontScale = 1f;
    public float pixelDensity = 1f;
	public Alignment alignment = Alignment.Left;
	public Color32 tint = Color.white;
    public Font dynamicFont;

    /// <summary>
    /// rectWidth and rectHeight bound wrapping, caret clamping and printed width; areaWidth and
    /// areaHeight bound which glyphs, highlights and carets are emitted. The large defaults leave
    /// text practically unbounded.
    /// </summary>
    public int rectWidth = 1000000;
    public int rectHeight = 1000000;
    public int areaWidth = 1000000;
    public int areaHeight = 1000000;

    public EmojiConfig EmojiSet;
    
    public FontStyle fontStyle;

    /// <summary>
    /// Zero or below means WrapText applies no line limit of its own and only rectHeight caps the
    /// line count.
    /// </summary>
    public int maxLines;
	public bool gradient = false;
	public Color gradientBottom = Color.white;
	public Color gradientTop = Color.white;
    /// <summary>
    /// spacingX is added after every glyph advance once scaled by fontScale; spacingY is added to
    /// fontSize before scaling to give the line pitch.
    /// </summary>
    public float spacingX;
	public float spacingY;
    public bool premultiply;

    //precalculated values
    public int finalSize;
    /// <summary>
    /// finalSpacingX and finalLineHeight are written by Update and baseline by Prepare; after
    /// changing fontSize, spacing, fontScale or pixelDensity, call Update and then Prepare, or
    /// layout runs on the previous values.
    /// </summary>
    public float finalSpacingX;
    public float finalLineHeight;
    public float baseline;

    /// <summary>
    /// Read by WrapText: a selected single-line layout never wraps, and a selected layout that hits
    /// its line limit ends with an auto-wrap newline.
    /// </summary>
    public bool selected;
    /// <summary>
    /// Four (x, y) pairs, one for each extra copy of a bold glyph: x is added to the skew of the
    /// copy and y moves it half a unit down or up.
    /// </summary>
    static float[] mBoldOffset = new float[] { -0.5f, 0f, 0.5f, 0f, 0f, -0.5f, 0f, 0.5f };

    /// <summary>
    /// Scratch values reused on every call, so one instance must not lay out or print two texts at
    /// the same time.
    /// </summary>
    CharacterInfo mTempChar;
    Color32 s_c0, s_c1;

    //=============================================================================================================================================

    public void Update()
    {
        // Example: fontSize 16, pixelDensity 2, spacingY 4, fontScale 1.5 gives finalSize 8 and
        // finalLineHeight 30.
        finalSize = Mathf.RoundToInt(fontSize / pixelDensity);
        finalSpacingX = spacingX * fontScale;
        finalLineHeight = (fontSize + spacingY) * fontScale;
    }

    /// <summary>
    /// Prepare the specified set of characters.
    /// </summary>

    public void Prepare (string text)
    {
        if (dynamicFont == null) return;
        // '_' is requested along with the text because Print and PrintUV fetch it for underline
        // bars even when the text has none.
        dynamicFont.RequestCharactersInTexture(text + '_', finalSize, fontStyle);
        // GetGlyph subtracts this from each glyph's y bounds, so a glyph's quad lies mostly below
        // the top edge of its line.
        baseline = finalSize * 0.8f;
    }

    /// <summary>
    /// Retrieving actual glyph values.
    /// </summary>

    public GlyphInfo GetGlyph(int ch, int prev, EmojiConfig emoji)
    {
        // A new object is returned on every call because WrapText edits the corners and advance of
        // the glyph it receives for sub/superscript and spacing overrides.
        GlyphInfo glyph = new GlyphInfo();
        glyph.isEmoji = false;
        if (dynamicFont != null)
        {
            // Glyphs come from a texture rendered at finalSize = fontSize / pixelDensity, so this
            // factor brings them back to display units. Example: fontSize 16, density 2, scale 1
            // gives finalSize 8, and an 8-unit emoji becomes 16.
            float fontSKale = fontScale * pixelDensity;

            Rect emojiRect;
            // Emoji lookup comes first: when the set has a rect for the code, a square quad
            // finalSize wide is built from y = -finalSize to 0, with the rect as its UVs, and the
            // font is not asked.
            if (emoji != null && emoji.TryGetRect(ch, out emojiRect))
            {
                glyph.isEmoji = true;
                glyph.v0.x = 0;
                glyph.v1.x = finalSize;
                glyph.v0.y = -finalSize;
                glyph.v1.y = 0;

                glyph.u0.x = emojiRect.xMin;
                glyph.u0.y = emojiRect.yMin;
                glyph.u1.x = emojiRect.xMax;
                glyph.u1.y = emojiRect.yMax;
                glyph.advance = finalSize;

                glyph.channel = 0;
                glyph.rotatedUVs = false;

                if (fontSKale != 1f)
                {
                    glyph.v0 *= fontSKale;
                    glyph.v1 *= fontSKale;
                    glyph.advance *= fontSKale;
                }
                // Rounding here keeps the glyph's share of each pen step whole, so summed
                // positions in WrapText only pick up fractions from spacing or overrides.
                glyph.advance = Mathf.Round(glyph.advance);
                return glyph;

            }
            // The code is cast to char, so only values that fit in 16 bits are looked up in the
            // font.
            if (dynamicFont.GetCharacterInfo((char)ch, out mTempChar, finalSize, fontStyle))
            {
                glyph.v0.x = mTempChar.minX;
                glyph.v1.x = mTempChar.maxX;
                glyph.v0.y = mTempChar.minY - baseline;
                glyph.v1.y = mTempChar.maxY - baseline;    
                glyph.u0 = mTempChar.uvBottomLeft;
                glyph.u1 = mTempChar.uvTopRight;
                glyph.advance = mTempChar.advance;
                glyph.channel = 0;
                glyph.rotatedUVs = mTempChar.flipped;

                if (fontSKale != 1f)
                {
                    glyph.v0 *= fontSKale;
                    glyph.v1 *= fontSKale;
                    glyph.advance *= fontSKale;
                }
                glyph.advance = Mathf.Round(glyph.advance);
                return glyph;
            }
        }
        // Reached with no dynamic font or when neither the emoji set nor the font has the code;
        // WrapText then advances by spacing only, and Print treats the symbol like a line break.
        return null;
    }

    //=============================================================================================================================================
#region Print Functions
    public void Print(
        BetterList<UISymbolInfo> symbolsInfo,
        BetterList<Vector3> verts,
        BetterList<Vector2> uvs,
        BetterList<Color32> cols,
        BetterList<Vector3> emojiVerts, 
        BetterList<Vector2> emojiUVs, 
        BetterList<Color32> emojiCols, 
        Vector2 offset)
    {
        // Each visible glyph adds four vertices, four UVs and four colours (sixteen for bold), so
        // the three lists of each kind stay index-aligned; emoji go only to the emoji lists, and
        // bars always go to the text lists.
        Color32 WhiteColor32 = Color.white;

        float left, right, bottom, top;

        // Left and right x of the current glyph's underline or strike segment; both are reset at
        // every line break.
        float s_lastXOnLine = 0f;
        float s_lineStart = 0f;

        // Uses the unscaled fontSize for culling, gradient and italic skew, while glyph corners
        // are already scaled.
        float coordHeight = fontSize;
        bool isLineStarted = false;
        bool isOnStrike = false;
        bool isOnStack = false;

        for (int i = 0; i < symbolsInfo.size; i++)
        {
            UISymbolInfo uiSymbol = symbolsInfo[i];

            // A newline or a glyph-less symbol ends any underline or strike run, so bars never
            // join across lines.
            if (uiSymbol.Character == '\n' || uiSymbol.Glyph == null) // new line
            {
                s_lastXOnLine = 0f;
                s_lineStart = 0f;
                isLineStarted = false;
                isOnStrike = false;
                isOnStack = false;
                continue;
            }

            GlyphInfo glyph = uiSymbol.Glyph;

            // Symbols with a Coord are drawn white, TintColor symbols use tint, and the rest use
            // their own Color; an Alpha of 0 to 255 then replaces only the alpha, e.g. 128 gives
            // half opacity.
            Color32 color = uiSymbol.Coord != null ? (Color32)Color.white : uiSymbol.TintColor ? tint : uiSymbol.Color;
            if (uiSymbol.Alpha > -1)
            {
                color = new Color32(color.r, color.g, color.b, (byte)uiSymbol.Alpha);
            }
            Vector2 uiPosition = uiSymbol.Position + offset;

            // These flags still hold the previous glyph's state, so a bar continues from where
            // that glyph ended and closes any gap. Example: previous x 10 with advance 8 gives 18,
            // so the next bar runs from 18 to this glyph's right edge.
            s_lastXOnLine = (isLineStarted || isOnStrike) ? s_lineStart : uiPosition.x;
            s_lineStart = uiPosition.x + glyph.advance;
            
            float minTop = glyph.v0.y;
            float maxTop = glyph.v1.y;

            // Culls glyphs that end left of 0 or start past areaWidth, and glyphs below areaHeight
            // or more than one font size above the top; a culled glyph keeps the previous bar
            // flags.
            if (s_lineStart <= 0f || s_lastXOnLine > areaWidth) continue;
            if (-uiPosition.y < -areaHeight || (-coordHeight - uiPosition.y) > 0f) continue;

            // Symbols with a Coord are underlined as well.
            isLineStarted = uiSymbol.HasOption(UISymbolOptions.Underline) || uiSymbol.Coord != null;
            isOnStrike = uiSymbol.HasOption(UISymbolOptions.Strike);
            isOnStack = uiSymbol.HasOption(UISymbolOptions.Sub | UISymbolOptions.Sup);

            bool bold;
            bool skewing;
            // A space (32) gets no glyph quad but can still carry an underline or strike bar
            // below.
            if (uiSymbol.Character != 32)
            {
                bold = !glyph.isEmoji && uiSymbol.HasOption(UISymbolOptions.Bold);
                skewing = !glyph.isEmoji && uiSymbol.HasOption(UISymbolOptions.Italic);

                left = glyph.v0.x + uiPosition.x;
                bottom = (glyph.v0.y) - uiPosition.y;
                right = glyph.v1.x + uiPosition.x;
                top = (glyph.v1.y) - uiPosition.y;

                // Vertices are written lower-left, upper-left, upper-right, lower-right; the UV
                // order here must match that, once per copy (four copies for bold).
                BetterList<Vector2> listUV = glyph.isEmoji ? emojiUVs : uvs;
                for (int u = 0, end = bold ? 4 : 1; u < end; u++)
                {
                    if (glyph.rotatedUVs)
                    {
                        listUV.Add(glyph.u0);
                        listUV.Add(new Vector2(glyph.u1.x, glyph.u0.y));
                        listUV.Add(glyph.u1);
                        listUV.Add(new Vector2(glyph.u0.x, glyph.u1.y));
                    }
                    else
                    {
                        listUV.Add(glyph.u0);
                        listUV.Add(new Vector2(glyph.u0.x, glyph.u1.y));
                        listUV.Add(glyph.u1);
                        listUV.Add(new Vector2(glyph.u1.x, glyph.u0.y));
                    }
                }

                BetterList<Color32> listCol = glyph.isEmoji ? emojiCols : cols;
                // The glyph's bottom and top are mapped to 0..1 up the line to blend from
                // gradientBottom to gradientTop. Example: coordHeight 16, fontScale 1, v0.y -12
                // and v1.y -2 give 4/16 = 0.25 and 14/16 = 0.875.
                if (gradient && !glyph.isEmoji)
                {
                    Color col = color * gradientBottom;
                    Color gradColor = color * gradientTop;

                    float min = (coordHeight + (minTop / fontScale));
                    float max = (coordHeight + (maxTop / fontScale));
                    min /= coordHeight;
                    max /= coordHeight;
                    s_c0 = Color.Lerp(col, gradColor, min);
                    s_c1 = Color.Lerp(col, gradColor, max);

                    for (int u = 0, end = bold ? 4 : 1; u < end; u++)
                    {
                        // s_c0 goes on the two lower vertices and s_c1 on the two upper ones,
                        // matching the vertex order.
                        listCol.Add(s_c0);
                        listCol.Add(s_c1);
                        listCol.Add(s_c1);
                        listCol.Add(s_c0);
                    }
                }
                else if(glyph.isEmoji)
                {
                    for (int u = 0; u < 4; u++)
                    {
                        listCol.Add(WhiteColor32);
                    }
                }
                else
                {
                    // Sixteen colours for bold: four copies times four vertices.
                    for (int u = 0, end = bold ? 16 : 4; u < end; u++)
                    {
                        listCol.Add(color);
                    }
                }

                if (glyph.isEmoji)
                {
                    emojiVerts.Add(new Vector3(left, bottom));
                    emojiVerts.Add(new Vector3(left, top));
                    emojiVerts.Add(new Vector3(right, top));
                    emojiVerts.Add(new Vector3(right, bottom));
                }
                else if (!bold)
                {
                    if (!skewing)
                    {
                        verts.Add(new Vector3(left, bottom));
                        verts.Add(new Vector3(left, top));
                        verts.Add(new Vector3(right, top));
                        verts.Add(new Vector3(right, bottom));
                    }
                    else
                    {
                        // The skew reduces to 10% of the glyph's own height. Example: a 12-unit
                        // glyph gives 1.2, so the lower edge moves 1.2 left and the upper edge 1.2
                        // right.
                        float skewAmount = coordHeight * 0.1f * ((top - bottom) / coordHeight);
                        verts.Add(new Vector3(left - skewAmount, bottom));
                        verts.Add(new Vector3(left + skewAmount, top));
                        verts.Add(new Vector3(right + skewAmount, top));
                        verts.Add(new Vector3(right - skewAmount, bottom));
                    }
                }
                else
                {
                    // ox is folded into the skew, so it moves the lower and upper edges half a
                    // unit in opposite directions, while oy lifts or drops the whole copy.
                    for (int u = 0; u < 4; ++u)
                    {
                        float ox = mBoldOffset[u * 2];
                        float oy = mBoldOffset[u * 2 + 1];

                        float skewAmount = ox + (skewing ? coordHeight * 0.1f * ((top - bottom) / coordHeight) : 0f);
                        verts.Add(new Vector3(left - skewAmount, bottom + oy));
                        verts.Add(new Vector3(left + skewAmount, top + oy));
                        verts.Add(new Vector3(right + skewAmount, top + oy));
                        verts.Add(new Vector3(right - skewAmount, bottom + oy));
                    }
                }
            }

            if ((isLineStarted || isOnStrike))
            {
                // A bar samples the centre UV of the '-' glyph (strike) or the '_' glyph
                // (underline) at all four corners, and its height comes from that glyph's bounds
                // around the symbol's line position.
                GlyphInfo info = GetGlyph(isOnStrike ? '-' : '_', 0, null);
                if (info == null) continue;

                if (uvs != null)
                {
                    float centerUvX = ((info.u0.x + info.u1.x) * 0.5f);
                    float centerUvY = ((info.u0.y + info.u1.y) * 0.5f);
                    uvs.Add(new Vector2(centerUvX, centerUvY));
                    uvs.Add(new Vector2(centerUvX, centerUvY));
                    uvs.Add(new Vector2(centerUvX, centerUvY));
                    uvs.Add(new Vector2(centerUvX, centerUvY));
                }

                // A struck sub/superscript gets a bar scaled by sizeShrinkage. top and bottom here
                // grow downward and are negated when added.
                if (isOnStack && isOnStrike)
                {
                    top = uiPosition.y - (info.v0.y * sizeShrinkage);
                    bottom = uiPosition.y - (info.v1.y * sizeShrinkage);
                }
                else
                {
                    top = uiPosition.y - info.v0.y;
                    bottom = uiPosition.y - info.v1.y;
                }
                verts.Add(new Vector3(s_lastXOnLine, -top));
                verts.Add(new Vector3(s_lastXOnLine, -bottom));
                verts.Add(new Vector3(s_lineStart, -bottom));
                verts.Add(new Vector3(s_lineStart, -top));

                // The lower edge of the bar gets this colour, with alpha times 0.75 and, for
                // strike, RGB halved; the upper edge keeps the full glyph colour.
                Color col = color;
                if (isOnStrike)
                {
                    col.r *= 0.5f;
                    col.g *= 0.5f;
                    col.b *= 0.5f;
                }
                col.a *= sizeShrinkage;
                Color32 BaseGradColor = col;
                cols.Add(BaseGradColor);
                cols.Add(color);
                cols.Add(color);
                cols.Add(BaseGradColor);
            }
        }
    }

    /// <summary>
    /// Adds one highlight quad for each visible symbol between start and end, then a caret quad two
    /// units wide at start. start must be a valid index, because symbolsInfo[start] is read without
    /// a check.
    /// </summary>
    public void PrintCaretAndSelection(BetterList<UISymbolInfo> symbolsInfo, int start, int end, BetterList<Vector3> caret, BetterList<Vector3> highlight, Vector2 offset)
    {
        UISymbolInfo uiSymbol;
        float fw = 0f;
        float lastXOnLine = 0f;
        float caretW = 0f;
        float fh = fontSize;
        float topUV = 0f;
        bool justStarted = true;

        if (start != end)
        {
            // Reversed ranges are swapped and clamped; the range runs from lowEnd up to but not
            // including highEnd, which is capped at size - 1, so the last symbol never gets a
            // highlight. Example: start 5, end 2 covers 2, 3 and 4.
            int lowEnd = Mathf.Max(Mathf.Min(start, end), 0);
            int highEnd = Mathf.Min(Mathf.Max(start, end), symbolsInfo.size - 1);

            for (int i = lowEnd; i < highEnd; ++i)
            {
                uiSymbol = symbolsInfo[i];
                if (uiSymbol.Character == '\n' || uiSymbol.Glyph == null)
                {
                    justStarted = true;
                }
                else
                {
                    Vector2 uiPosition = uiSymbol.Position + offset;
                    // Each box starts where the previous one ended, so the highlight also covers
                    // spacing gaps; after a line break it starts at the glyph's own x.
                    fw = justStarted ? uiPosition.x : lastXOnLine;
                    lastXOnLine = uiPosition.x + uiSymbol.Glyph.advance;

                    // topUV and caretW are reused here to hold this symbol's x and y.
                    topUV = uiPosition.x;
                    caretW = uiPosition.y;

                    if (lastXOnLine < 0f || fw > areaWidth) continue;
                    if (-uiPosition.y < -areaHeight || (-fh - uiPosition.y) > 0f) continue;

                    // The box spans fontSize downward from the symbol's line y, in the same
                    // negated y as Print.
                    highlight.Add(new Vector3(fw, -caretW - fontSize));
                    highlight.Add(new Vector3(fw, -caretW));
                    highlight.Add(new Vector3(lastXOnLine, -caretW));
                    highlight.Add(new Vector3(lastXOnLine, -caretW - fontSize));
                    justStarted = false;
                }
            }
        }

        uiSymbol = symbolsInfo[start];

        topUV = -uiSymbol.Position.y;

        // The caret sits one unit left of the start symbol's x and ends one unit right of it.
        lastXOnLine = uiSymbol.Position.x - 1f;
        // With a single symbol, the caret moves one more unit left for Right, Center and Justified
        // and one unit right otherwise. Example: x 0 gives 0..2 for Left and -2..0 for Right,
        // before offset and clamping.
        if (symbolsInfo.size == 1)
        {
            switch (alignment)
            {
                case Alignment.Right: { lastXOnLine--; break; }
                case Alignment.Center: { lastXOnLine--; break; }
                case Alignment.Justified: { lastXOnLine--; break; }
                default: { lastXOnLine++; break; }
            }
            
        }

        fw = lastXOnLine + 2f;
        lastXOnLine += offset.x;
        fw += offset.x;
        topUV -= offset.y;

        // Keeps the two-unit caret inside 0..rectWidth: a negative left edge gives 0..2, and a
        // right edge past rectWidth gives rectWidth-2..rectWidth.
        if (lastXOnLine < 0f)
        {
            lastXOnLine = 0f;
            fw = 2f;
        }
        else if (fw > rectWidth)
        {
            lastXOnLine = rectWidth - 2f;
            fw = rectWidth;
        }
       
        if (fw < 0f || lastXOnLine > areaWidth) return;
        if (topUV < -areaHeight || (topUV - fh) > 0f) return;
       
        // The caret spans fontSize, raised two units above the highlight box of the same line.
        caret.Add(new Vector3(lastXOnLine, topUV - fontSize + 2f));
        caret.Add(new Vector3(lastXOnLine, topUV + 2f));
        caret.Add(new Vector3(fw, topUV + 2f));
        caret.Add(new Vector3(fw, topUV - fontSize + 2f));
       
    }

    /// <summary>
    /// Replaces each symbol's glyph with a new lookup. The loop stops before the last symbol and
    /// skips newlines and emoji. The new glyphs carry the font's plain corners and advance, without
    /// the sub/superscript or advance changes WrapText made, while positions stay as they were.
    /// </summary>
    public void UpdateGlyphs(BetterList<UISymbolInfo> symbolsInfo)
    {
        int prev = 0;
        for (int i = 0, imax = symbolsInfo.size - 1; i < imax; ++i)
        {
            UISymbolInfo uiSymbol = symbolsInfo[i];

            int ch = uiSymbol.Character;
            if (ch == '\n' || (uiSymbol.Glyph != null && uiSymbol.Glyph.isEmoji))
            {
                prev = 0;
                continue;
            }

            // prev is reset after newlines and emoji and otherwise holds the previous character.
            uiSymbol.Glyph = GetGlyph(ch, prev, EmojiSet);
            symbolsInfo[i] = uiSymbol;
            prev = ch;
        }
    }
    //=============================================================================================================================================
    public void PrintUV(BetterList<UISymbolInfo> symbolsInfo, BetterList<Vector2> uvs)
    {
        // Fetches the glyphs again, then writes only text UVs in Print's order: one set per glyph
        // (four for bold), plus centre UVs for each underline or strike bar. Emoji and glyph-less
        // symbols add nothing, and there is no culling against areaWidth or areaHeight.
        UpdateGlyphs(symbolsInfo);

        int prev = 0;

        bool isOnUnderline = false;
        bool isOnStrike = false;

        for (int i = 0; i < symbolsInfo.size; i++)
        {
            UISymbolInfo uiSymbol = symbolsInfo[i];
            GlyphInfo glyph = uiSymbol.Glyph;
            if (glyph == null)
            {
                prev = 0;
                isOnUnderline = false;
                isOnStrike = false;
                continue;
            }

            if (glyph.isEmoji) continue;

            isOnUnderline = uiSymbol.HasOption(UISymbolOptions.Underline) || uiSymbol.Coord != null;
            isOnStrike = uiSymbol.HasOption(UISymbolOptions.Strike);

            if (uiSymbol.Character != 32)
            {
                bool bold = !glyph.isEmoji && uiSymbol.HasOption(UISymbolOptions.Bold);

                BetterList<Vector2> listUV = uvs;
                for (int u = 0, end = bold ? 4 : 1; u < end; u++)
                {
                    if (glyph.rotatedUVs)
                    {
                        listUV.Add(glyph.u0);
                        listUV.Add(new Vector2(glyph.u1.x, glyph.u0.y));
                        listUV.Add(glyph.u1);
                        listUV.Add(new Vector2(glyph.u0.x, glyph.u1.y));
                    }
                    else
                    {
                        listUV.Add(glyph.u0);
                        listUV.Add(new Vector2(glyph.u0.x, glyph.u1.y));
                        listUV.Add(glyph.u1);
                        listUV.Add(new Vector2(glyph.u1.x, glyph.u0.y));
                    }
                }

            }

            if ((isOnUnderline || isOnStrike))
            {
                GlyphInfo info = GetGlyph(isOnStrike ? '-' : '_', prev, null);
                if (info == null) continue;

                if (uvs != null)
                {
                    float centerUvX = ((info.u0.x + info.u1.x) * 0.5f);
                    float centerUvY = ((info.u0.y + info.u1.y) * 0.5f);
                    uvs.Add(new Vector2(centerUvX, centerUvY));
                    uvs.Add(new Vector2(centerUvX, centerUvY));
                    uvs.Add(new Vector2(centerUvX, centerUvY));
                    uvs.Add(new Vector2(centerUvX, centerUvY));
                }
            }
            prev = uiSymbol.Character;
        }
    }

#endregion
    //=============================================================================================================================================

    public Vector2 CalculatePrintedSize(BetterList<UISymbolInfo> mPreparedText, Vector2 offset)
    {
        // Width is the furthest right edge (x + advance) of any symbol minus offset.x, capped at
        // rectWidth; height is the line count times finalLineHeight. Example: "ab\ncd" plus the
        // closing symbol, with finalLineHeight 20, gives 40.
        float maxX = 0f;

        int newLine = '\n';
        int lines = 1;
        int lastSymbolPos = mPreparedText.size - 1;

        if (mPreparedText.size > 0)
        {
            UISymbolInfo finalSymb;

            int count = mPreparedText.size;
            while (count > 0)
            {
                finalSymb = mPreparedText[--count];

                // A newline at the last index adds no line, so a trailing line break does not add
                // height.
                if (finalSymb.Character == newLine && count != lastSymbolPos)
                {
                    lines++;
                }

                float tempMaxX = finalSymb.Position.x;

                if (finalSymb.Glyph != null)
                    tempMaxX += finalSymb.Glyph.advance;

                if (tempMaxX > maxX)
                {
                    maxX = tempMaxX;
                }
            }
        }

        maxX -= offset.x;
        return new Vector2(Mathf.Min(rectWidth, maxX), lines * finalLineHeight);

        
    }
    //=============================================================================================================================================

    public bool WrapText(BetterList<UISymbolInfo> symbols, BetterList<UISymbolInfo> symbolsInfo)
    {
        // Copies symbols into symbolsInfo with positions, breaking at '\n', at the last CanWrap
        // symbol when width runs out, or mid-word when the line has no break point. Returns true
        // only when every input symbol was processed; empty input gives true and an empty output.
        symbolsInfo.Clear();

        if (symbols.size == 0) return true;

        // A box or line pitch under one unit cannot hold a line.
        if (rectWidth < 1 || rectHeight < 1 || finalLineHeight < 1f) return false;

        int finalMax = (maxLines > 0 ? maxLines : 1000000);
        bool isOneLine = finalMax == 1;

        // The line limit is the smaller of maxLines and rectHeight / finalLineHeight, floored with
        // 0.01 added to absorb float error. Example: rectHeight 100 and line pitch 30 give 3
        // lines, or 2 when maxLines is 2.
        float targetHeight = (maxLines > 0 ? Mathf.Min(rectHeight, finalLineHeight * maxLines) : rectHeight);
        finalMax = Mathf.FloorToInt(Mathf.Min(finalMax, targetHeight / finalLineHeight) + 0.01f);

        if (finalMax == 0)
        {
            return false;
        }

        int from = 0;

        // The last input symbol is never measured; it is appended after the loop at the final pen
        // position.
        int imax = symbols.size - 1;

        // rem is the width left on the current line; fw is the width of the symbol being placed.
        float rem = rectWidth;
        float fw = 0f;

        // uptoSpace is the input index of the last break point and curLineFirstSymb the output
        // count at that point, which is where the output is cut back to. from is the output index
        // where the current line began.
        int uptoSpace = 0;
        int curLineFirstSymb = 0;

        int lineCounter = 0;

        int prev = 0;

        // s_symbLastPosition is the pen x, s_spaceLastPosition the y of the current line, and
        // s_lastSpaceLastPosition the pen x at the last break point, which becomes the x of an
        // inserted newline.
        float s_lastPosition = 0f;
        float s_symbLastPosition = 0f;
        float s_lastSpaceLastPosition = 0f;
        float s_spaceLastPosition = 0f;

        int ch = 0;

        int i;
        for (i = from; i < imax; ++i)
        {
            UISymbolInfo symbInfo = symbols[i];

            prev = ch;
            ch = symbInfo.Character;

            // The break point is recorded before the symbol is placed, so cutting back to it
            // places that symbol again at the start of the next line.
            if (symbInfo.CanWrap)
            {
                uptoSpace = i;
                curLineFirstSymb = symbolsInfo.size;
                s_lastSpaceLastPosition = s_symbLastPosition;
            }

            // New line character -- start a new line
            if (ch == '\n')
            {
                // An explicit newline is kept in the output at the pen position; reaching the line
                // limit here stops early, and the method returns false.
                symbInfo.Position = new Vector2(s_symbLastPosition, s_spaceLastPosition);
                symbolsInfo.Add(symbInfo);

                if ((++lineCounter) == finalMax)
                {
                    break;
                }

                s_symbLastPosition = 0f;
                s_spaceLastPosition += finalLineHeight;
                rem = rectWidth;
                from = curLineFirstSymb = symbolsInfo.size;
                uptoSpace = i;

                // Zero makes prev 0 for the first symbol of the new line.
                ch = 0;

            }
            else
            {
                // Other regular characters -- just process them and move on
                if (ch == ' ')
                {
                    s_lastPosition = s_symbLastPosition;
                }

                GlyphInfo glyph = GetGlyph(ch, prev, EmojiSet);
                
                if (glyph != null)
                {
                    // AdvancedSpace uses the symbol's own Space; Monospaced uses a quarter of
                    // finalSize, e.g. 4 for finalSize 16.
                    if (symbInfo.AdvancedSpace)
                    {
                        glyph.advance = symbInfo.Space;
                    }
                    else if (symbInfo.HasOption(UISymbolOptions.Monospaced))
                    {
                        glyph.advance = 0.25f * finalSize;
                    }

                    // A sub/superscript shrinks to 75% and moves down by 0.4 × finalSize (sub) or
                    // up by 0.05 × finalSize (sup). Example: finalSize 20 moves a subscript 8 down
                    // and a superscript 1 up. Its advance shrinks unless it was overridden.
                    if (symbInfo.HasOption(UISymbolOptions.Sub | UISymbolOptions.Sup))
                    {
                        glyph.v0.x *= sizeShrinkage;
                        glyph.v0.y *= sizeShrinkage;
                        glyph.v1.x *= sizeShrinkage;
                        glyph.v1.y *= sizeShrinkage;
                        if (symbInfo.HasOption(UISymbolOptions.Sub))
                        {
                            glyph.v0.y -= finalSize * 0.4f;
                            glyph.v1.y -= finalSize * 0.4f;
                        }
                        else
                        {
                            glyph.v0.y += finalSize * 0.05f;
                            glyph.v1.y += finalSize * 0.05f;
                        }

                        if (!symbInfo.HasOption(UISymbolOptions.Monospaced) && !symbInfo.AdvancedSpace)
                        {
                            glyph.advance *= sizeShrinkage;
                        }
                    }

                    fw = glyph.advance + finalSpacingX;
                }
                else
                {
                    // A symbol with no glyph still takes spacingX.
                    fw = finalSpacingX;
                }

                rem -= fw;

                // Reached the maximum available width -- time to wrap
                if (rem < 0f && (from != symbolsInfo.size))
                {
                    // A selected single-line layout skips wrapping, so the symbol runs past
                    // rectWidth.
                    if (!isOneLine || !selected)
                    {
                        // When a selected layout reaches the limit, an auto-wrap newline closes
                        // the text and the loop stops, so the method returns false.
                        if ((++lineCounter) == finalMax && selected)
                        {
                            UISymbolInfo addInfo = new UISymbolInfo();
                            addInfo.Character = '\n';
                            addInfo.CanSelect = true;
                            addInfo.CanWrap = true;
                            addInfo.AutoWrap = true;
                            addInfo.Position = new Vector2(s_symbLastPosition, s_spaceLastPosition);
                            symbolsInfo.Add(addInfo);
                            break;
                        }

                        //Regular line wrapping
                        bool insertNewLine = true;

                        // An overflowing space itself becomes the line break, with no glyph and
                        // IsSpace set, so no trailing space is drawn.
                        if (symbInfo.Character == ' ')
                        {
                            insertNewLine = false;
                            symbInfo.Position = new Vector2(s_symbLastPosition, s_spaceLastPosition);
                            symbInfo.Character = '\n';
                            symbInfo.Glyph = null;
                            symbInfo.AdvancedSpace = false;
                            symbInfo.IsSpace = true;
                            symbInfo.CanWrap = true;
                            symbolsInfo.Add(symbInfo);
                        }
                        else if (curLineFirstSymb != from)
                        {
                            symbolsInfo.size = curLineFirstSymb;

                            if (symbolsInfo.size > 0)
                            {
                                symbInfo = symbolsInfo[symbolsInfo.size - 1];
                                if (symbInfo.Character == ' ')
                                {
                                    symbInfo.Character = '\n';
                                    symbInfo.Glyph = null;
                                    symbInfo.AdvancedSpace = false;
                                    symbInfo.IsSpace = true;
                                    symbInfo.CanWrap = true;
                                    symbolsInfo[symbolsInfo.size - 1] = symbInfo;
                                    insertNewLine = false;
                                }
                            }

                            // Revert back to the last breakable point
                            i = uptoSpace - 1;
                        }
                        else
                        {
                            // No break point on this line, so it breaks before the current symbol,
                            // which is retried on the next line. The newline's x is the width used
                            // before it. Example: rectWidth 100, fw 10, rem -5 gives 95.
                            i--;
                            uptoSpace = symbolsInfo.size;
                            s_lastSpaceLastPosition = rectWidth - fw - rem;
                        }

                        // Reaching the limit after a wrap stops without adding a newline; the
                        // method then returns false.
                        if (lineCounter == finalMax)
                            break;

                        if (insertNewLine)
                        {
                            UISymbolInfo addInfo = new UISymbolInfo();
                            addInfo.Character = '\n';
                            addInfo.CanSelect = true;
                            addInfo.CanWrap = true;
                            addInfo.AutoWrap = true;
                            addInfo.Position = new Vector2(s_lastSpaceLastPosition, s_spaceLastPosition);
                            symbolsInfo.Add(addInfo);
                        }

                        // Start a new line
                        curLineFirstSymb = from = symbolsInfo.size;
                        s_symbLastPosition = 0f;
                        s_spaceLastPosition += finalLineHeight;
                        rem = rectWidth;

                        // Don't ignore spaces after a newline
                        prev = 0;
                        ch = 0;
                        continue;
                    }
                }
                symbInfo.Position = new Vector2(s_symbLastPosition, s_spaceLastPosition);
                symbInfo.Glyph = glyph;
                symbolsInfo.Add(symbInfo);
                s_symbLastPosition += fw;
            }
        }
        // The final symbol is added even after an early stop, at the last pen position and with
        // its own glyph unchanged.
        UISymbolInfo lastSymb = symbols[symbols.size - 1];
        lastSymb.Position = new Vector2(s_symbLastPosition, s_spaceLastPosition);
        symbolsInfo.Add(lastSymb);

        symbolsInfo.CleanItems();
        return i == imax;
    }

    /// <summary>
    /// Splits at each '\n' and aligns each line together with its newline symbol; the last line
    /// ends at the closing symbol at size - 1.
    /// </summary>
    public void Align(BetterList<UISymbolInfo> symbolsInfo, float finalWidth)
    {
        int lineStart = 0;
        for (int i = 0; i < symbolsInfo.size; ++i)
        {
            if (symbolsInfo[i].Character == '\n')
            {
                AlignLine(symbolsInfo, lineStart, i, finalWidth);
                lineStart = i + 1;
            }
        }
        AlignLine(symbolsInfo, lineStart, symbolsInfo.size - 1, finalWidth);
    }
    //=============================================================================================================================================
#region Misc utils
    private void AlignLine(BetterList<UISymbolInfo> symbolsInfo, int lineStart, int lineEnd, float finalWidth)
    {
        float width = 0f;
        if (lineEnd < lineStart)
        {
            return;
        }

        // Spare width is finalWidth minus the right edge of the line's last symbol, which for a
        // newline is its x alone; an overflowing line gets nothing. Example: finalWidth 100, last
        // x 70, advance 10 gives 20, so Right shifts by 20 and Center by 10.
        UISymbolInfo tempInfo = symbolsInfo[lineEnd];
        width = finalWidth - tempInfo.Position.x - (((tempInfo.Glyph != null)) ? tempInfo.Glyph.advance : 0f);

        if (width < 0f) return;

        switch (alignment)
        {
            case Alignment.Right:
                {
                    for (int i = lineStart; i <= lineEnd && i < symbolsInfo.size; i++)
                    {
                        tempInfo = symbolsInfo[i];
                        tempInfo.Position.x += width;
                        symbolsInfo[i] = tempInfo;
                    }
                    break;
                }
            case Alignment.Center:
                {
                    width /= 2f;
                    for (int i = lineStart; i <= lineEnd && i < symbolsInfo.size; i++)
                    {
                        tempInfo = symbolsInfo[i];
                        tempInfo.Position.x += width;
                        symbolsInfo[i] = tempInfo;
                    }
                    break;
                }
            case Alignment.Justified:
                {
                    // Symbol n of the line moves by n × width / (count - 1), so the first stays
                    // put and the one before the end symbol reaches the right edge. Example: five
                    // symbols and width 20 move by 0, 5, 10, 15, 20; a line with one symbol is
                    // moved by half the width.
                    int lettersCount = lineEnd - lineStart;
                    if (lettersCount == 1)
                    {
                        tempInfo = symbolsInfo[lineEnd - 1];
                        tempInfo.Position.x += width / 2f;
                        symbolsInfo[lineEnd - 1] = tempInfo;
                        break;
                    }

                    width /= (lettersCount - 1);
                    int lastN = 0;
                    for (int i = lineStart; i <= lineEnd && i < symbolsInfo.size; i++, lastN++)
                    {
                        tempInfo = symbolsInfo[i];
                        tempInfo.Position.x += width * lastN;
                        symbolsInfo[i] = tempInfo;
                    }
                    break;
                }
        }      
    }
    #endregion

    #region Cursor Support

    /// <summary>
    /// Picks the selectable symbol whose line is nearest the pointer, where y is compared as
    /// localPos.y against -Position.y, and breaks ties by horizontal distance to its x. Scanning
    /// runs backward, so exact ties keep the later index, and 0 is returned when nothing is
    /// selectable.
    /// </summary>
    public int GetCharacterIndexAtPosition(BetterList<UISymbolInfo> mPreparedText, Vector2 localPos)
    {
        int curIndex = 0;
        float dx = float.MaxValue;
        float dy = float.MaxValue;
        
        int count = mPreparedText.size;
        while (count > 0)
        {
            UISymbolInfo uiSymbol = mPreparedText[--count];
            Vector2 uiPosition = uiSymbol.Position;
            if (!uiSymbol.CanSelect)
                continue;

            float yOffset = Mathf.Abs(localPos.y + uiPosition.y);
            if (yOffset > dy)
                continue;

            float xOffset = Mathf.Abs(uiPosition.x - localPos.x);
            if (yOffset < dy)
            {
                curIndex = count;
                dy = yOffset;
                dx = xOffset;
            }
            else if (xOffset < dx)
            {
                curIndex = count;
                dx = xOffset;
            }

        }
        return curIndex;
    }

    /// <summary>
    /// Same line choice as GetCharacterIndexAtPosition, but prefers a symbol starting left of the
    /// pointer, so a pointer inside a glyph picks that glyph. Example: pointer x 15, symbols at 10
    /// and 18 gives the one at 10, even though 18 is closer.
    /// </summary>
    public int GetCharacterIndexUnderPosition(BetterList<UISymbolInfo> mPreparedText, Vector2 localPos)
    {
        int curIndex = 0;
        float dx = float.MaxValue;
        float dy = float.MaxValue;

        UISymbolInfo uiSymbol;
        Vector2 uiPosition;
        bool sign = false;

        int count = mPreparedText.size;
        while (count > 0)
        {
            uiSymbol = mPreparedText[--count];
            uiPosition = uiSymbol.Position;
            if (!uiSymbol.CanSelect)
                continue;

            float yOffset = Mathf.Abs(localPos.y + uiPosition.y);
            if (yOffset > dy)
                continue;

            float xOffset = localPos.x - uiPosition.x;
            // Unity's Mathf.Sign returns 1 for zero, so a pointer exactly on a symbol's x counts
            // as left-side.
            bool currentSign = Mathf.Sign(xOffset) > 0;
            xOffset = Mathf.Abs(xOffset);
            if (yOffset < dy)
            {
                curIndex = count;
                dy = yOffset;
                dx = xOffset;
                sign = currentSign;
            }
            else if (xOffset < dx || (currentSign && !sign))
            {
                if (!currentSign && sign)
                    continue;

                curIndex = count;
                dx = xOffset;
                sign = currentSign;
            }

        }
        return curIndex;
    }
    #endregion
}
