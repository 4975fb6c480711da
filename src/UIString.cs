/*
 * A label's text parsed into symbols. With Encoding on, markup sets how the symbols that follow
 * look: [rrggbb] or [rrggbbaa] pushes a color and [-] pops it, [aa] (two hex digits) sets the
 * alpha, [b] [i] [u] [s] [sub] [sup] and their [/..] closers set and clear a style, and
 * [url=...]...[/url] tags the symbols with a link. With EncodingVikings on, [mp=x:y:z]...[/mp]
 * marks a map coordinate. Markup is not printed; everything else becomes one symbol a character
 * (a surrogate pair gives one symbol for its code point), and a closing symbol (character 0) ends
 * the list for the caret to sit after the last character. A symbol that starts a word (after a
 * space or line break), and each CJK character, is a point where a line may wrap.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Assets.Scripts.NGUIScripts.Helpers;
using UnityEngine;

/// <summary>
/// Parsing is lazy. Setters only mark the string dirty, and the next read of Symbols or
/// PrintedString rebuilds both results.
/// </summary>
public class UIString
{
    private string _text = string.Empty;
    private bool _encoding = true;
    private bool _encodingVikings;
    private EmojiConfig _emoji;
    private bool _dirty = true;
    /// <summary>
    /// The same list serves for the object's whole life. Each parse clears and refills it, so a
    /// reference taken from Symbols changes on the next reparse.
    /// </summary>
    private readonly BetterList<UISymbolInfo> _symbols = new BetterList<UISymbolInfo>();
    private string _printed = string.Empty;

    public UIString()
    {
    }

    /// <summary>
    /// Null text is stored as empty. _dirty keeps its initial true, so the first read parses.
    /// </summary>
    public UIString(string text, bool encoding, bool encodingVikings)
    {
        _text = text ?? string.Empty;
        _encoding = encoding;
        _encodingVikings = encodingVikings;
    }

    public string Text
    {
        get { return _text; }
        set { Set(ref _text, value ?? string.Empty); }
    }

    public bool Encoding
    {
        get { return _encoding; }
        set { Set(ref _encoding, value); }
    }

    public bool EncodingVikings
    {
        get { return _encodingVikings; }
        set { Set(ref _encodingVikings, value); }
    }

    public EmojiConfig Emoji
    {
        get { return _emoji; }
        set
        {
            // Assigning a different config marks the string dirty, so the next read reparses.
            if (_emoji == value)
                return;
            _emoji = value;
            _dirty = true;
        }
    }

    public BetterList<UISymbolInfo> Symbols
    {
        get
        {
            Parse();
            return _symbols;
        }
    }

    // The characters that are printed, markup left out.
    public string PrintedString
    {
        get
        {
            Parse();
            return _printed;
        }
    }

    /// <summary>
    /// Assigning an equal value leaves _dirty alone, so setting the same text again does not force
    /// a reparse.
    /// </summary>
    private void Set<T>(ref T field, T value)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;
        field = value;
        _dirty = true;
    }

    /// <summary>
    /// Holds the current markup state while parsing. Alpha -1 means no [aa] tag has been seen; a
    /// null Url or Coord means no link or map mark is open.
    /// </summary>
    private struct Style
    {
        public UISymbolOptions Options;
        public int Alpha;
        public string Url;
        public Point Coord;
    }

    private void Parse()
    {
        if (!_dirty)
            return;
        _dirty = false;
        _symbols.Clear();
        var printed = new StringBuilder();
        var colors = new Stack<Color32>();
        var style = new Style { Alpha = -1 };
        // Starting prev as a line break makes the first printed symbol a wrap point.
        int prev = '\n';

        int i = 0;
        while (i < _text.Length)
        {
            if (_text[i] == '[' && (_encoding || _encodingVikings))
            {
                // With no ']' after it, IndexOf returns -1 and the '[' is printed. A rejected tag
                // is printed as well: for "[x[b]" the content "x[b" fails, '[' and 'x' become
                // symbols, and scanning from the second '[' applies [b].
                int close = _text.IndexOf(']', i + 1);
                if (close > i && ApplyTag(_text.Substring(i + 1, close - i - 1), colors, ref style))
                {
                    i = close + 1;
                    continue;
                }
            }

            int start = i;
            int code = _text[i];
            // A valid high and low pair is read as one code point, and i moves past both chars. A
            // lone surrogate stays its own symbol.
            if (char.IsHighSurrogate(_text, i) && i + 1 < _text.Length && char.IsLowSurrogate(_text, i + 1))
            {
                code = char.ConvertToUtf32(_text[i], _text[i + 1]);
                i++;
            }
            i++;

            // Markup never updates prev, so in "a [b]c" the c still follows a space and can wrap.
            // In "a b", a can wrap because of the initial line break, the space cannot, and b can.
            var symbol = new UISymbolInfo
            {
                Character = code,
                OriginTextPosition = start,
                TintColor = colors.Count == 0,
                Color = colors.Count == 0 ? new Color32(255, 255, 255, 255) : colors.Peek(),
                Alpha = style.Alpha,
                Url = style.Url,
                Coord = style.Coord,
                Options = style.Options,
                CanSelect = true,
                CanWrap = code == '\n' || prev == ' ' || prev == '\n' || IsCjk(code) || IsCjk(prev),
                IsSpace = code == ' '
            };
            _symbols.Add(symbol);
            // Both UTF-16 chars of a pair are appended to the printed string.
            printed.Append(_text, start, i - start);
            prev = code;
        }

        // The closing symbol is added even for empty text, so Symbols always holds at least this
        // entry. Its position is the text length, so a caret after the last character maps to the
        // end of the text.
        _symbols.Add(new UISymbolInfo
        {
            Character = 0,
            OriginTextPosition = _text.Length,
            TintColor = true,
            Alpha = -1,
            CanSelect = true,
            CanWrap = true
        });
        _printed = printed.ToString();
    }

    // Applies one tag's content to the style; false when it is not markup this string reads.
    private bool ApplyTag(string tag, Stack<Color32> colors, ref Style style)
    {
        // Map tags are tried first and only when EncodingVikings is on. With EncodingVikings on
        // and Encoding off, the check below rejects every other tag, so "[b]" is printed.
        if (_encodingVikings)
        {
            if (tag.StartsWith("mp="))
            {
                var parts = tag.Substring(3).Split(':');
                int x, y, z = 0;
                // x and y must parse; z is parsed only if present and otherwise stays 0.
                // "mp=10:20" gives (10, 20, 0), "mp=10" is rejected and printed, and parts after
                // the third are not read.
                if (parts.Length < 2 || !int.TryParse(parts[0], out x) || !int.TryParse(parts[1], out y)
                    || (parts.Length > 2 && !int.TryParse(parts[2], out z)))
                    return false;
                style.Coord = new Point(x, y, z);
                return true;
            }
            if (tag == "/mp")
            {
                style.Coord = null;
                return true;
            }
        }
        if (!_encoding)
            return false;

        switch (tag)
        {
            case "-":
                // [-] on an empty stack is still consumed as markup.
                if (colors.Count > 0)
                    colors.Pop();
                return true;
            // Styles are flags, not counters: in "[b][b]a[/b]b" only the first a is bold, because
            // one [/b] clears both openers.
            case "b": style.Options |= UISymbolOptions.Bold; return true;
            case "/b": style.Options &= ~UISymbolOptions.Bold; return true;
            case "i": style.Options |= UISymbolOptions.Italic; return true;
            case "/i": style.Options &= ~UISymbolOptions.Italic; return true;
            case "u": style.Options |= UISymbolOptions.Underline; return true;
            case "/u": style.Options &= ~UISymbolOptions.Underline; return true;
            case "s": style.Options |= UISymbolOptions.Strike; return true;
            case "/s": style.Options &= ~UISymbolOptions.Strike; return true;
            case "sub": style.Options |= UISymbolOptions.Sub; return true;
            case "/sub": style.Options &= ~UISymbolOptions.Sub; return true;
            case "sup": style.Options |= UISymbolOptions.Sup; return true;
            case "/sup": style.Options &= ~UISymbolOptions.Sup; return true;
            case "/url": style.Url = null; return true;
        }
        if (tag.StartsWith("url="))
        {
            style.Url = tag.Substring(4);
            return true;
        }
        uint v;
        // Only 2, 6 or 8 hex digits are read. "80" sets alpha 128, which lasts until another [aa]
        // because [-] pops colors only. "ff8000" pushes (255, 128, 0, 255) and "ff800080" pushes
        // (255, 128, 0, 128).
        if ((tag.Length == 2 || tag.Length == 6 || tag.Length == 8)
            && uint.TryParse(tag, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
        {
            if (tag.Length == 2)
                style.Alpha = (int)v;
            else if (tag.Length == 6)
                colors.Push(new Color32((byte)(v >> 16), (byte)(v >> 8), (byte)v, 255));
            else
                colors.Push(new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Covers the BMP ranges from CJK radicals through unified ideographs, Hangul syllables,
    /// compatibility ideographs, and halfwidth and fullwidth forms. A code point above 0xFFFF never
    /// counts.
    /// </summary>
    private static bool IsCjk(int code)
    {
        return (code >= 0x2E80 && code <= 0x9FFF) || (code >= 0xAC00 && code <= 0xD7AF) || (code >= 0xF900 && code <= 0xFAFF) || (code >= 0xFF00 && code <= 0xFFEF);
    }

    // Writes symbols back as text with markup: line breaks added by wrapping and the closing
    // symbol are left out, and a space that wrapping turned into a line break is a space again.
    public static string SymbolsToString(BetterList<UISymbolInfo> symbols)
    {
        // Tracks which markup is open in the output, so a tag is written only where a symbol's
        // style differs from the one before.
        var sb = new StringBuilder();
        bool colored = false;
        Color32 color = new Color32(255, 255, 255, 255);
        int alpha = -1;
        UISymbolOptions options = UISymbolOptions.None;
        string url = null;
        Point coord = null;

        for (int i = 0; i < symbols.size; i++)
        {
            var s = symbols[i];
            // Skipping AutoWrap symbols keeps wrap breaks out of the text, so parsing the result
            // again does not bring them back.
            if (s.Character == 0 || s.AutoWrap)
                continue;

            // Closers come before openers, so a changed link, mark or color is closed and then
            // reopened. Red a, red b and untinted c give "[ff0000]ab[-]c".
            if (coord != null && !SamePoint(coord, s.Coord))
            {
                sb.Append("[/mp]");
                coord = null;
            }
            if (url != null && url != s.Url)
            {
                sb.Append("[/url]");
                url = null;
            }
            if (colored && (s.TintColor || !SameColor(color, s.Color)))
            {
                sb.Append("[-]");
                colored = false;
            }
            if (!s.TintColor && !colored)
            {
                color = s.Color;
                colored = true;
                sb.AppendFormat("[{0:x2}{1:x2}{2:x2}{3}]", color.r, color.g, color.b, color.a == 255 ? string.Empty : color.a.ToString("x2"));
            }
            // Alpha is written only when it changes to a value of 0 or more. No tag brings it back
            // to -1.
            if (s.Alpha != alpha && s.Alpha >= 0)
            {
                alpha = s.Alpha;
                sb.AppendFormat("[{0:x2}]", alpha);
            }
            AppendOptions(sb, options, s.Options);
            options = s.Options;
            if (s.Url != null && url == null)
            {
                url = s.Url;
                sb.Append("[url=").Append(url).Append(']');
            }
            if (s.Coord != null && coord == null)
            {
                coord = s.Coord;
                sb.AppendFormat("[mp={0}:{1}:{2}]", coord.X, coord.Y, coord.Z);
            }

            // A symbol holding a line-break character with IsSpace set is written as a space.
            if (s.Character == '\n' && s.IsSpace)
                sb.Append(' ');
            else
                sb.Append(char.ConvertFromUtf32(s.Character));
        }
        // All open markup is closed at the end: styles first, then the link, the map mark and the
        // color.
        AppendOptions(sb, options, UISymbolOptions.None);
        if (url != null)
            sb.Append("[/url]");
        if (coord != null)
            sb.Append("[/mp]");
        if (colored)
            sb.Append("[-]");
        return sb.ToString();
    }

    /// <summary>
    /// Sets the fixed order in which AppendOptions writes style tags.
    /// </summary>
    private static readonly KeyValuePair<UISymbolOptions, string>[] Tags =
    {
        new KeyValuePair<UISymbolOptions, string>(UISymbolOptions.Bold, "b"),
        new KeyValuePair<UISymbolOptions, string>(UISymbolOptions.Italic, "i"),
        new KeyValuePair<UISymbolOptions, string>(UISymbolOptions.Underline, "u"),
        new KeyValuePair<UISymbolOptions, string>(UISymbolOptions.Strike, "s"),
        new KeyValuePair<UISymbolOptions, string>(UISymbolOptions.Sub, "sub"),
        new KeyValuePair<UISymbolOptions, string>(UISymbolOptions.Sup, "sup")
    };

    /// <summary>
    /// Writes a closer for each flag set in from but not in to, and an opener for each flag in to
    /// but not in from, in Tags order. Going from Bold|Italic to Italic|Sup gives "[/b][sup]".
    /// </summary>
    private static void AppendOptions(StringBuilder sb, UISymbolOptions from, UISymbolOptions to)
    {
        foreach (var tag in Tags)
        {
            bool was = (from & tag.Key) != 0;
            bool now = (to & tag.Key) != 0;
            if (was && !now)
                sb.Append("[/").Append(tag.Value).Append(']');
            else if (!was && now)
                sb.Append('[').Append(tag.Value).Append(']');
        }
    }

    private static bool SameColor(Color32 a, Color32 b)
    {
        return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
    }

    private static bool SamePoint(Point a, Point b)
    {
        // A null b counts as a different point. The only caller passes a non-null a, because it
        // checks coord first.
        return b != null && a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    }
}
