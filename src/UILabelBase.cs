/*
 * Abstract NGUI widget that lays out a string as wrapped symbols, draws them as glyph quads, and
 * also works as an editable text field. ProcessText parses mText with UIString, configures the
 * NGUIText processor and wraps the symbols into mWrappedText, shrinking the font until the text
 * fits when the overflow mode asks for it. OnFill then prints those symbols, shifts them by the
 * pivot and adds effect copies. Editing keeps the caret and anchor as indices into mWrappedText,
 * maps them to mText through each symbol's OriginTextPosition, splices the text and rewraps, so
 * indices are only valid against the latest wrap. Validation delegates can rewrite or reject each
 * insertion.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Base class inherited by UILabel and UIText as well as their stroke variations. Handles printing, line breaking, and more.
/// </summary>

public abstract class UILabelBase : UIWidget
{
	/// <summary>
	/// Effect type -- outline or shadow.
	/// </summary>

	public enum Effect
	{
		/// <summary>
		/// OnFill adds one shifted copy of the glyph vertices for Shadow, four for Outline and
		/// eight for Glow, so it reserves 2, 5 or 9 times the plain vertex count; UpdateUV repeats
		/// the UVs the same number of times.
		/// </summary>
		None,
		Shadow,
		Outline,
		Glow,
	}

	/// <summary>
	/// Takes the whole label text and returns the replacement that ValidateValue assigns before
	/// wrapping and checking it.
	/// </summary>
	public delegate string Preprocess(string text);

	public enum Crispness
	{
		/// <summary>
		/// Read by keepCrisp: Never turns crisp shrinking off, OnDesktop allows it only when
		/// Application.isMobilePlatform is false, Always allows it everywhere; crisp shrinking
		/// lowers the real font size instead of scaling glyphs.
		/// </summary>
		Never,
		OnDesktop,
		Always,
	}

	/// <summary>
	/// Receives the freshly wrapped symbols; the built-in validators skip the last index and
	/// auto-wrap symbols, and a false result makes InsertInternal restore the previous text and
	/// selection.
	/// </summary>
	public delegate bool Validate(BetterList<UISymbolInfo> symbols);

	public enum Validation
	{
		/// <summary>
		/// Each value has an entry in defaultValidators; assigning the validation property copies
		/// that entry's two delegates into onPreprocess and onValidate.
		/// </summary>
		None,
		Integer,
		Float,
		Alphanumeric,
		Username,
		Name,
		NameSpecial,
		PlayerCityHeroName,
		SingleSpaces,
        IntegerPositive,
        Promocode,
    }

	public struct ValidatorStruct
	{
		/// <summary>
		/// Either delegate may be null, which means no preprocessing or no check for that
		/// validation mode.
		/// </summary>
		public Preprocess Preprocessor;
		public Validate Validator;

		public ValidatorStruct(Preprocess preprocessor, Validate validator)
		{
			this.Preprocessor = preprocessor;
			this.Validator = validator;
		}
	}

	/// <summary>
	/// Method used to wrap lines that exceed labels width
	/// </summary>

	public enum Overflow
	{
		ShrinkContent, // Text gets continuously smaller until it fits
		ClampContent,  // Text gets cut off and ...
		/// <summary>
		/// For ResizeFreely and ResizeHeight, ProcessText wraps against an unbounded size (1000000,
		/// or the set maximum) and then writes mWidth or mHeight from the measured text; the
		/// isAnchored properties report these modes as anchored.
		/// </summary>
		ResizeFreely,  // Label's width expands with newly added sentences.
		ResizeHeight,  // Label's height changes to fit the text after wrapping.
	}

	/// <summary>
	/// Repeats the field-initializer defaults and gives each label its own text processor and
	/// parser; the caret starts visible with a full blink interval ahead of it.
	/// </summary>
	protected UILabelBase ()
	{
		NGUITextProcessor = new NGUIText();
		mParsedText = new UIString();
		mText = string.Empty;
		mFinalString = string.Empty;
		mFontSize = 16;
		mEncoding = true;
		mEffectColor = Color.black;
		mEffectDistance = Vector2.one;
		mGradientTop = Color.white;
		mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
		mOverflowReplacement = string.Empty;
		mWordWrapReplacement = true;
		mGlowAlphaFactor = 0.5f;
		mDensity = 1f;
		mShouldBeProcessed = true;
		mWrappedText = new BetterList<UISymbolInfo>();
		mCalculatedSize = Vector2.zero;
		mScale = 1f;
		mEditingOffset = new Vector2(0f, 0f);
		processedText = string.Empty;

		highlightColor = new Color(0, 0, 1f, 0.3f);
		carnageColor = Color.white;

		isCaretBlinking = true;
		timeToCaretBlink = caretBlinkTime;
		showCaret = true;
	}

	public string processedText;

	#region Selection data

	/// <summary>
	/// Seconds between caret visibility toggles in LateUpdate.
	/// </summary>
	private const float caretBlinkTime = 0.5f;

	/// <summary>
	/// Both indices point into mWrappedText, not mText. mSelectionStart is the caret that movement
	/// keys move; mSelectionEnd is the anchor kept while Shift is held. Either may be the larger
	/// one, so consumers take Min and Max.
	/// </summary>
	int mSelectionStart;
	int mSelectionEnd;

	bool mSelected;

	/// <summary>
	/// Remember the caret's x from before a run of Up/Down presses, so repeated vertical moves aim
	/// at the same column instead of drifting toward the edge of shorter lines.
	/// </summary>
	bool mPrevWasArrowUpDown;
	float mPrevOriginPosition;
	public bool Selected { get { return mSelected; } }

	/// <summary>
	/// Once set, Select() keeps the earlier caret instead of moving it to the last index.
	/// </summary>
	bool wasSelected;

	/// <summary>
	/// Child object created by FillSelection on first use, holding the highlight helper (one depth
	/// below the label) and the caret helper named carnage (two depths above).
	/// </summary>
	GameObject selectionGameObject;
	UILabelBaseInputHelper highlightTexture;
	UILabelBaseInputHelper carnageTexture;
	public Color highlightColor;
	public Color carnageColor;

	/// <summary>
	/// Shared 2x2 white texture, created once for all labels, that the highlight and caret quads
	/// sample at its centre so only their vertex colour shows.
	/// </summary>
	static Texture2D blankTexture;

	[SerializeField, HideInInspector]
	public bool isCaretBlinking;

	float timeToCaretBlink;
	bool showCaret;

	#endregion Selection data


	#region Keyboard/mouse

	/// <summary>
	/// The last wrapped index, size - 1, is the position after the text: Select() puts the caret
	/// there, Ctrl+A ends the selection there and the validators stop before it.
	/// </summary>
	public bool IsSelectionAtEnd()
	{
		return mSelectionStart == mWrappedText.size - 1;
	}
		
	public bool IsSelectionEmpty { get { return mSelectionStart == mSelectionEnd; } }

	public int SelectionStart { get { return mSelectionStart; } }

	public int SelectionEnd { get { return mSelectionEnd; } }

	/// <summary>
	/// Handles one editing key while selected. Movement keys compute a new caret index and fall
	/// through to the shared clamping after the switch; Delete, Backspace and the clipboard keys
	/// act and return early. Returns false when the label is not selected or the key or combination
	/// is not handled, so the caller can deal with it.
	/// </summary>
	public bool ProcessControlKey(KeyCode key, bool shift, bool ctrl)
	{
		if (!mSelected)
			return false;

		int cursor = mSelectionStart;

		switch (key)
		{
		// Plain Left steps back one index and keeps going past symbols that cannot hold the caret;
		// Ctrl+Left jumps to the result of FindWordStart.
		case KeyCode.LeftArrow:
			if (ctrl)
			{
				cursor = FindWordStart(cursor);
			}
			else
			{
				if (cursor == 0)
					break;

				cursor--;
				while (cursor > 0 && !mWrappedText[cursor].CanSelect)
					cursor--;
			}
			break;

		case KeyCode.RightArrow:
			if (ctrl)
			{
				cursor = FindWordEnd(cursor);
			}
			else
			{
				// Right may step to size, one past the last index; the clamp after the switch
				// brings it back to size - 1.
				if (cursor == mWrappedText.size)
					break;

				cursor++;
				while (cursor < mWrappedText.size && !mWrappedText[cursor].CanSelect)
					cursor++;
			}
			break;

		case KeyCode.UpArrow:
			{
				if (ctrl)
					return false;

				// startLine is the break at or before the end of the previous line, endLine the
				// break before that, so the previous line lies between them. Example with "ab\ncd"
				// and the caret on 'd' (index 4): FindBreakLeft(3) stops on the '\n' at 2 and
				// FindBreakLeft(1) reaches 0, so indices 0..2 are searched for the x nearest the
				// remembered column. On the first line both are 0 and the caret goes to index 0.
				int startLine = Mathf.Max(FindBreakLeft(cursor - 1, false), 0);
				int endLine = Mathf.Max(FindBreakLeft(startLine - 1, false), 0);

				cursor = startLine;
				// When endLine lands on a '\n', the line above begins on the symbol after it.
				if (mWrappedText.size > endLine && mWrappedText[endLine].Character == '\n')
				{
					endLine = Mathf.Min(endLine + 1, mWrappedText.size - 1);
				}

				if (startLine > endLine)
				{
					// The origin x is captured only on the first of consecutive vertical moves, so
					// the column survives passing through short lines.
					if (!mPrevWasArrowUpDown)
						mPrevOriginPosition = mWrappedText[mSelectionStart].Position.x;

					float minDistance = float.MaxValue;
					for (int j = endLine; j <= startLine && j < mWrappedText.size; j++)
					{
						UISymbolInfo cur = mWrappedText[j];

						float distance = Mathf.Abs(cur.Position.x - mPrevOriginPosition);
						// Only strictly larger distances are skipped, so on a tie the later index
						// wins.
						if (distance > minDistance)
							continue;

						minDistance = distance;
						cursor = j;
					}
				}

				// Backs off symbols that cannot hold the caret.
				while (cursor > 0 && !mWrappedText[cursor].CanSelect)
					cursor--;
			}
			break;


		case KeyCode.DownArrow:
			{
				if (ctrl)
					return false;

				// startLine is the break ending the caret's line and endLine the break ending the
				// next line; startLine then moves one past its break to the next line's first
				// symbol. On the last line both clamp to size - 1 and the caret goes to the end.
				int startLine = Mathf.Min(FindBreakRight(cursor, false), mWrappedText.size - 1);
				int endLine = Mathf.Min(FindBreakRight(startLine + 1, false), mWrappedText.size - 1);

				startLine = Mathf.Min(startLine + 1, mWrappedText.size - 1);

				cursor = startLine;
				if (endLine > startLine)
				{
					if (!mPrevWasArrowUpDown)
						mPrevOriginPosition = mWrappedText[mSelectionStart].Position.x;

					float minDistance = float.MaxValue;
					for (int j = startLine; j <= endLine && j < mWrappedText.size; j++)
					{
						UISymbolInfo cur = mWrappedText[j];

						float distance = Mathf.Abs(cur.Position.x - mPrevOriginPosition);
						if (distance > minDistance)
							continue;

						minDistance = distance;
						cursor = j;
					}
				}
				else
				{
					cursor = startLine;
				}

				// Moves forward past symbols that cannot hold the caret.
				while (cursor < mWrappedText.size && !mWrappedText[cursor].CanSelect)
					cursor++;
			}
			break;


		// Home goes to the first symbol after the preceding '\n' (Ctrl+Home to index 0); End goes
		// to the next '\n' or the last index (Ctrl+End straight to the last index).
		case KeyCode.Home:
			cursor = ctrl ? 0 : FindBreakLeftOut(cursor, false);
			break;

		case KeyCode.End:
			cursor = ctrl ? mWrappedText.size - 1 : FindBreakRight(cursor, false);
			break;

		// With a selection, the selection is removed. Otherwise Shift+Ctrl removes to the end of
		// the line, Shift removes from the line start to the line end, Ctrl removes to the end of
		// the word and plain Delete removes the symbol after the caret. The true argument makes
		// the break searches pass over auto-wrap breaks, so these act on lines as written rather
		// than as displayed.
		case KeyCode.Delete:
			{
				if (mSelectionStart != mSelectionEnd)
				{
					Delete(mSelectionStart, mSelectionEnd);
					return true;
				}

				if (shift && ctrl)
				{
					Delete(mSelectionStart, FindBreakRight(mSelectionStart, true));
					return true;
				}

				if (shift)
				{
					Delete(FindBreakLeftOut(mSelectionStart, true), FindBreakRight(mSelectionStart, true));
					return true;
				}

				if (ctrl)
				{
					Delete(mSelectionStart, FindWordEnd(mSelectionStart));
					return true;
				}

				Delete(Mathf.Min(mSelectionStart + 1, mWrappedText.size - 1), mSelectionEnd);
				return true;
			}

		// Mirrors Delete: Shift+Ctrl removes back to the line start, Ctrl back to the
		// FindWordStart result and plain Backspace the symbol before the caret, with Max keeping
		// index 0 from going negative.
		case KeyCode.Backspace:
			{
				if (mSelectionStart != mSelectionEnd)
				{
					Delete(mSelectionStart, mSelectionEnd);
					return true;
				}

				if (shift && ctrl)
				{
					Delete(FindBreakLeftOut(mSelectionStart, true), mSelectionEnd);
					return true;
				}

				if (ctrl)
				{
					Delete(FindWordStart(mSelectionStart), mSelectionEnd);
					return true;
				}

				Delete(mSelectionStart, Mathf.Max(0, mSelectionEnd - 1));
				return true;
			}

		case KeyCode.A:
			if (!ctrl)
				return false;

			// Select All
			mSelectionStart = 0;
			// The caret goes to 0 and the anchor to the last index, so every symbol before the end
			// position is selected.
			mSelectionEnd = mWrappedText.size - 1;
			ProcessText();
			MakeCaretVisible();
			return true;

		case KeyCode.C:
			if (!ctrl)
				return false;

			// copy to clipboard
			Copy();
			return true;

		// Paste goes through Insert, so clipboard text is filtered by ProcessInsertingString and
		// has to pass validation like typed text.
		case KeyCode.V:
			if (!ctrl)
				return false;

			// paste from clipboard
			Insert(NGUITools.clipboard);
			return true;

		case KeyCode.X:
			if (!ctrl)
				return false;

			// cut to clipboard
			if (mSelectionStart != mSelectionEnd)
			{
				Copy();
				Delete(mSelectionStart, mSelectionEnd);
				ProcessText();
				MakeCaretVisible();
			}
			else
			{
				// Cutting with an empty selection clears the clipboard rather than leaving its old
				// contents.
				NGUITools.clipboard = string.Empty;
			}
			return true;

		default:
			return false;
		}

		// Shared tail for movement keys: the caret is clamped into the list; without Shift the
		// selection collapses onto the caret, with Shift the anchor stays put and is only clamped.
		mSelectionStart = Mathf.Clamp(cursor, 0, mWrappedText.size - 1);
		if (!shift) 
			mSelectionEnd = mSelectionStart;
		else
			mSelectionEnd = Mathf.Clamp(mSelectionEnd, 0, mWrappedText.size - 1);

		// Stays set only after Up/Down leaves the caret off index 0 and the anchor off the last
		// index; any other key clears it, so the next vertical move captures a fresh column.
		mPrevWasArrowUpDown = (key == KeyCode.DownArrow || key == KeyCode.UpArrow) && mSelectionStart != 0 && mSelectionEnd != mWrappedText.size - 1;

		ProcessText();
		MakeCaretVisible();
		return true;
	}

	/// <summary>
	/// Copies the symbols from the lower selection end up to, but not including, the higher one.
	/// Characters are stored as code points, so ConvertFromUtf32 restores surrogate pairs for
	/// characters beyond the basic plane.
	/// </summary>
	private void Copy()
	{
		int s = Mathf.Min(mSelectionStart, mSelectionEnd);
		int e = Mathf.Max(mSelectionStart, mSelectionEnd);

		StringBuilder sb = new StringBuilder();
		for (int i = s; i < e; i++)
		{
			UISymbolInfo symbol = mWrappedText[i];

			if (symbol.AutoWrap)
				continue;

			// Symbols added by automatic wrapping were skipped above; a '\n' symbol that is also
			// flagged as a space goes to the clipboard as a plain space.
			if (symbol.Character == '\n' && symbol.IsSpace)
				sb.Append(' ');
			else 
				sb.Append(Char.ConvertFromUtf32(symbol.Character));
		}

		NGUITools.clipboard = sb.ToString();
	}

	/// <summary>
	/// Walks right from the caret. hasCondition starts true, so leading wrap points are skipped
	/// first; the first ordinary character clears it, and the next wrap point after that ends the
	/// walk. Unselectable and auto-wrap symbols are passed over without changing state. If no wrap
	/// point follows, the result is the last index. Example, if spaces are wrap points: in "ab cd"
	/// from index 0 the walk reads 'b', then stops on the space at 2.
	/// </summary>
	int FindWordEnd(int newCaretPosition)
	{
		bool hasCondition = true;
		while (newCaretPosition < mWrappedText.size - 1)
		{
			UISymbolInfo symbol = mWrappedText[++newCaretPosition];

			if (!symbol.CanSelect || symbol.AutoWrap)
				continue;

			if (symbol.CanWrap)
			{
				if (hasCondition)
					continue;

				break;
			}

			hasCondition = false;
		}
		return newCaretPosition;
	}

	/// <summary>
	/// Walks left. If the caret itself sits on a wrap point, wrap points are skipped first; then
	/// the word's characters are passed and the walk stops on the wrap point before them, so the
	/// result is that break's index, or 0. The caret index must be a valid index into mWrappedText,
	/// since it is read before the loop.
	/// </summary>
	int FindWordStart(int newCaretPosition)
	{
		bool hasCondition = mWrappedText[newCaretPosition].CanWrap;
		while (newCaretPosition > 0)
		{
			UISymbolInfo symbol = mWrappedText[--newCaretPosition];

			if (!symbol.CanSelect || symbol.AutoWrap)
				continue;

			if (symbol.CanWrap)
			{
				if (hasCondition)
					continue;

				break;
			}

			hasCondition = false;
		}
		return newCaretPosition;
	}

	/// <summary>
	/// Deleting is inserting an empty string over the range; InsertInternal orders the two ends, so
	/// start may exceed end. Empty insertions skip validation there.
	/// </summary>
	void Delete(int start, int end)
	{
		mSelectionStart = start;
		mSelectionEnd = end;

		InsertInternal(string.Empty);
	}

	/// <summary>
	/// Scans left to the nearest '\n' at or before start, or to 0; negative input returns 0. With
	/// auto set, breaks flagged AutoWrap are passed over, so only breaks that exist in the text
	/// stop the scan.
	/// </summary>
	int FindBreakLeft(int start, bool auto = false)
    {
		if (start < 0)
			return 0;
		while (start > 0 && ((mWrappedText[start].Character != '\n') || (auto && mWrappedText[start].AutoWrap)))
		{
			start--;
		}
		return start;
	}

	/// <summary>
	/// Returns the first index of the line holding start: it scans from the index before start, and
	/// if the scan ends on a '\n' it steps one past it; otherwise the scan's result, 0, is
	/// returned.
	/// </summary>
	int FindBreakLeftOut(int start, bool auto = false)
	{
		start = FindBreakLeft(start - 1, auto);
		if (mWrappedText.size > start && mWrappedText[start].Character == '\n')
		{
			start = Mathf.Min(start + 1, mWrappedText.size - 1);
		}
		return start;
	}

	/// <summary>
	/// Scans right to the nearest '\n' at or after start, or to the last index; a start at or past
	/// size returns the last index. auto works as in FindBreakLeft.
	/// </summary>
	int FindBreakRight(int start, bool auto = false)
	{
		if (start >= mWrappedText.size)
			return mWrappedText.size - 1;
		while (start < mWrappedText.size - 1 && ((mWrappedText[start].Character != '\n') || (auto && mWrappedText[start].AutoWrap)))
		{
			start++;
		}
		return start;
	}

    /// <summary>
    /// Filters raw input before it reaches the text. DEL and every control character below 0x20
    /// except '\n', '\r' and 3 are dropped; '\r' and 3 become '\n', and a "\n\r" pair collapses to
    /// one '\n'. Variation selectors (FE00–FE0F) and the F800–F803 range are removed, and
    /// surrogates are kept only as complete pairs.
    /// </summary>
    protected string ProcessInsertingString(string str)
    {
        int length = str.Length;
        int ch;
        var sb = new StringBuilder(str.Length);
        for (var i = 0; i < length; i++)
            {
                ch = str[i];
                if (ch == 0x7F)
                    continue;

                if (ch < 0x20)
                    {
                        switch (ch)
                        {
                            case '\n':
                                if (i != length - 1 && str[i + 1] == '\r')
                                    i += 1;
                                break;

                            case '\r': // Convert \r to \n
                            case 3:      // 'end of text' in Linux terminals
                                ch = 10;
                                break;

                            default:
                                continue;
                        }
                    }

                if (ch >= 0xF800 && ch <= 0xF803) // Unity IconKit, '\xf801'
                    continue;

                if (ch >= 0xFE00 && ch <= 0xFE0F)
                    continue;

                // A high surrogate (D800–DBFF) followed by a low one is combined into a single
                // code point. Example: D83D then DE00 gives (0x3D × 0x400) + 0x200 + 0x10000 =
                // 0x1F600, which ConvertFromUtf32 writes back as the same pair.
                bool isDoubleChar =(ch >= 0xD800 && !(ch > 0xDBFF));
                if (isDoubleChar)
                    {
                        // A high surrogate as the last character ends the loop and is dropped; one
                        // followed by anything other than a low surrogate is skipped. A lone low
                        // surrogate is skipped further down.
                        if (i == length - 1)
                            break;
                        if (!char.IsLowSurrogate(str[i + 1]))
                            continue;
                        i += 1;
                        ch = Char.ConvertToUtf32((char)ch, str[i]);
                    }
                else if (ch >= 0xDC00 && ch <= 0xDFFF)
                    continue;
                
                sb.Append(char.ConvertFromUtf32(ch));
            }
        return sb.ToString();
    }

    /// <summary>
    /// Entry point for typed or pasted text: null or empty input is ignored, and the rest is
    /// filtered and replaces the current selection. With select set, the inserted text stays
    /// selected afterwards.
    /// </summary>
    public void Insert(string str, bool select = false)
	{
        if (string.IsNullOrEmpty(str))
            return;

        CoreBase.Log("UILabseBaseInput.Insert='" + str + "'");

        // Process the new input. This will clean up the input and filter out invalid characters.
        string newInput = ProcessInsertingString(str);
        InsertInternal(newInput, select);
	}

	/// <summary>
	/// Inserts str over the selection and pads it with spaces. A leading space is added when the
	/// symbol before the selection is not a space; a trailing one when the symbol at the selection
	/// end is not a space, or when the selection reaches the last index. Both scans first step over
	/// auto-wrap and unselectable symbols, as InsertInternal does. Example: inserting "yo" with the
	/// caret on the last index right after "hi" yields "hi yo ".
	/// </summary>
	public void InsertWithSpacing(string str, bool spaceAtBegin = true, bool spaceAtEnd = true)
	{
        if (string.IsNullOrEmpty(str))
            return;

        CoreBase.Log("UILabseBaseInput.InsertWithSpacing='" + str + "'");

		// Process the new input. This will clean up the input and filter out invalid characters.
		int selectionStart = Mathf.Max(0, Mathf.Min(mSelectionStart, mSelectionEnd));
		int selectionEnd = Mathf.Min(mWrappedText.size - 1, Mathf.Max(mSelectionStart, mSelectionEnd));
		UISymbolInfo symbol = mWrappedText[selectionStart];
		while (selectionStart > 0 && (symbol.AutoWrap || !symbol.CanSelect))
		{
			symbol = mWrappedText[--selectionStart];
		}
		if (selectionStart > 0)
		{
			symbol = mWrappedText[--selectionStart];
			if (spaceAtBegin && (!symbol.IsSpace && (symbol.Character != ' ')))
			{
				str = " " + str;
			}
		}
		symbol = mWrappedText[selectionEnd];
		while (selectionEnd < mWrappedText.size - 1 && (symbol.AutoWrap || !symbol.CanSelect))
		{
			symbol = mWrappedText[++selectionEnd];
		}
		if (selectionEnd < mWrappedText.size - 1)
		{
			if (spaceAtEnd && (!symbol.IsSpace && (symbol.Character != ' ')))
				str = str + " ";
		}
		else if (spaceAtEnd)
		{
			str = str + " ";
		}

		string newInput = ProcessInsertingString(str);
		InsertInternal(newInput);
	}

    /// <summary>
    /// Core edit. Both selection ends are moved off auto-wrap and unselectable symbols and mapped
    /// to mText positions through OriginTextPosition; str replaces the characters between them and
    /// the text setter rewraps at once. Once the edit is accepted, the caret is placed after the
    /// inserted text by matching source positions in the new wrap.
    /// </summary>
    private void InsertInternal(string str, bool select = false)
	{
		CoreBase.Log("UILabelBaseInput.InsertInternal: {1}:{2}, '{0}'", new object[]{ str, mSelectionStart, mSelectionEnd });

		int selectionStart = Mathf.Max(0, Mathf.Min(mSelectionStart, mSelectionEnd));
		int selectionEnd = Mathf.Min(mWrappedText.size - 1, Mathf.Max(mSelectionStart, mSelectionEnd));
		UISymbolInfo symbol = mWrappedText[selectionStart];
		while (selectionStart > 0 && (symbol.AutoWrap || !symbol.CanSelect))
		{
			symbol = mWrappedText[--selectionStart];
		}
		selectionStart = symbol.OriginTextPosition;

		symbol = mWrappedText[selectionEnd];
		while (selectionEnd < mWrappedText.size - 1 && (symbol.AutoWrap || !symbol.CanSelect))
		{
			symbol = mWrappedText[++selectionEnd];
		}
		selectionEnd = symbol.OriginTextPosition;
		
		// Counts the characters after the selection; after the edit, mText.Length minus this count
		// is the text position just past the inserted string. Example: "hello" with "ll" selected
		// (2..4) leaves 1; inserting "X" gives "heXo", length 4, so the caret aims at position 3,
		// right after the X.
		int leftCharacters = mText.Length - selectionEnd;

		string oldText = mText;
		int oldSelectionStart = mSelectionStart;
		int oldSelectionEnd = mSelectionEnd;

		string leftText = mText.Substring(0, selectionStart);
		string rightText = mText.Substring(selectionEnd);

		text = leftText + str + rightText;

		// Only non-empty insertions are validated, so deletions are never rejected. A rejected
		// edit restores the old text and selection indices and rewraps so the indices match the
		// list again.
		if (!string.IsNullOrEmpty(str) && !ValidateValue())
		{
			text = oldText;
			mSelectionStart = oldSelectionStart;
			mSelectionEnd = oldSelectionEnd;
			ProcessText();
			return;
		}

		// Scans from the end for the selectable symbol whose source position is closest to the
		// target, stopping at the first symbol that is no closer than the best so far.
		int caretIndex = mWrappedText.size;
		int minimalDistance = int.MaxValue;
		leftCharacters = mText.Length - leftCharacters;

		for (int i = mWrappedText.size; i > 0; )
		{
			symbol = mWrappedText[--i];

			if (symbol.AutoWrap || !symbol.CanSelect)
				continue;

			int symbolLeft = Mathf.Abs(symbol.OriginTextPosition - leftCharacters);
			if (symbolLeft >= minimalDistance)
				break;

			minimalDistance = symbolLeft;
			caretIndex = i;
		}

		mSelectionStart = mSelectionEnd = caretIndex;

		// With select, the anchor goes to the selectable symbol whose source position is closest
		// to where the insertion began, so the new text ends up highlighted. This loop does not
		// visit the last index.
		if (select)
		{
			minimalDistance = int.MaxValue;
			for (int i = 0; i < mWrappedText.size - 1; i++)
			{
				symbol = mWrappedText[i];

				if (symbol.AutoWrap || !symbol.CanSelect)
					continue;

				int symbolLeft = Mathf.Abs(symbol.OriginTextPosition - selectionStart);
				if (symbolLeft < minimalDistance)
				{
					minimalDistance = symbolLeft;
					caretIndex = i;
				}
			}

			mSelectionEnd = caretIndex;
		}
		ProcessText();
		MakeCaretVisible();
	}

	#endregion Keyboard

	#region Camera

	/// <summary>
	/// Moves the editing view vertically by delta and clamps it; mChanged makes the widget refill
	/// with the new offset.
	/// </summary>
	public void Scroll(float delta)
	{
		mEditingOffset.y += delta;
		mChanged = true;
		ClampOffset();
	}

	/// <summary>
	/// The vertical offset may range from mHeight minus the text height up to 0 when the text is
	/// taller than the label, and is held at 0 when it fits. Example: height 100 with text 250 tall
	/// allows -150 to 0.
	/// </summary>
	private void ClampOffset()
	{
		float minOffset = mHeight > mCalculatedSize.y ? 0f : mHeight - mCalculatedSize.y;
		mEditingOffset.y = Mathf.Clamp(mEditingOffset.y, minOffset, 0);
	}

	/// <summary>
	/// Returns the caret symbol's layout position plus the pivot-based input offset. A caret past
	/// the list uses the last symbol, and an empty list or a negative index yields the offset
	/// alone.
	/// </summary>
	public Vector2 GetCurrentCaretPosition()
	{
		Vector2 v = Vector2.zero;
		
		if (mSelectionStart >= mWrappedText.size)
		{
			v = mWrappedText.size > 0 ? mWrappedText[mWrappedText.size - 1].Position : Vector2.zero;
		}
		else if (mSelectionStart >= 0)
		{
			v = mWrappedText[mSelectionStart].Position;
		}

		v += GetInputOffset();

		return v;
	}

	/// <summary>
	/// Starts editing. ProcessText runs first because mSelected changes the wrapping bounds for
	/// ClampContent and ResizeHeight, and the caret must index the new wrap. The first time, the
	/// caret goes to the last index; later calls keep the earlier selection. Returns at once if
	/// already selected.
	/// </summary>
	public void Select()
	{
		if (mSelected)
			return;

		mSelected = true;

		ProcessText();

		if (!wasSelected)
			mSelectionStart = mSelectionEnd = mWrappedText.size - 1;

		wasSelected = true;

		if (selectionGameObject != null)
		{
			selectionGameObject.SetActive(true);
		}

		MakeCaretVisible();
	}

	/// <summary>
	/// Starts editing with the caret on the symbol at a world point; unlike Select(), it runs even
	/// when the label is already selected.
	/// </summary>
	public void Select(Vector3 pos)
	{
		mSelected = true;

		ProcessText();

		mSelectionStart = mSelectionEnd = FindCursorPosition(pos);
		
		wasSelected = true;

		if (selectionGameObject != null)
		{
			selectionGameObject.SetActive(true);
		}

		MakeCaretVisible();
	}

	/// <summary>
	/// Drops scrolling and rewraps with the unselected bounds, which may bring back the overflow
	/// replacement; the selection indices are left as they are for the next Select().
	/// </summary>
	public void Deselect()
	{
		mSelected = false;
		mEditingOffset = Vector2.zero;

		// Text processors clean up the unnecessary characters, so the selection area must be recalculated
		ProcessText();

		if (selectionGameObject != null)
		{
			selectionGameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Maps a world point to a caret index: index 0 is returned as is, indices past the list clamp
	/// to the last index, and others step back to the nearest selectable symbol, falling back to 0.
	/// </summary>
	private int FindCursorPosition(Vector3 pos)
	{
		int cursor = GetCharacterIndexAtPosition(pos);
		if (cursor == 0)
			return cursor;

		if (cursor >= mWrappedText.size)
			return Mathf.Max(mWrappedText.size - 1, 0);

		for ( ; cursor > 0; cursor--)
		{
			if (mWrappedText[cursor].CanSelect)
				return cursor;
		}

		return 0;
	}

	/// <summary>
	/// Same as FindCursorPosition but uses the index-under lookup; GetPointAtPosition relies on it.
	/// </summary>
	private int FindCursorPositionMiddle(Vector3 pos)
	{
		int cursor = GetCharacterIndexUnderPosition(pos);
		if (cursor == 0)
			return cursor;
		
		if (cursor >= mWrappedText.size)
			return Mathf.Max(mWrappedText.size - 1, 0);

		for ( ; cursor > 0; cursor--)
		{
			if (mWrappedText[cursor].CanSelect)
				return cursor;
		}

		return 0;
	}

	/// <summary>
	/// Scrolls the view so the caret is visible. Horizontally the offset starts at min(0, mWidth -
	/// caret x); a glyph then left partly clipped at the left edge is pushed fully past it.
	/// Example: width 100 and caret x 130 give -30; a glyph at x 25 with advance 10 would end at 5,
	/// so the offset becomes -35 and that glyph ends exactly at 0.
	/// </summary>
	void CalcEditingOffset()
	{
		Vector2 v = mWrappedText[mSelectionStart].Position;
		mEditingOffset.x = Mathf.Min(0, mWidth - v.x);
		for (int i = 0; i < mWrappedText.size; i++)
		{
			UISymbolInfo symbol = mWrappedText[i];
			if (symbol.Glyph == null)
				continue;

			// distance is the glyph's right edge after the offset: between 0 and the advance means
			// partly clipped; at least the advance means fully visible, which ends the loop.
			float distance = symbol.Position.x + mEditingOffset.x + symbol.Glyph.advance;

			if (distance > 0f && distance < symbol.Glyph.advance)
			{
				mEditingOffset.x -= distance;
			}
			if (distance > 0f && distance >= symbol.Glyph.advance)
				break;
		}

		v = mWrappedText[mSelectionStart].Position + mEditingOffset;

		// Vertically, a negative caret y after offset raises the offset by that amount; otherwise,
		// if y plus mPrintedSize exceeds mHeight, the offset drops by the excess.
		float scalef = v.y;
		if (scalef < 0f)
		{
			mEditingOffset.y -= scalef;
		}
		else
		{
			scalef += mPrintedSize;

			if (scalef > mHeight)
			{
				mEditingOffset.y -= scalef - mHeight;
			}
		}
	}

	/// <summary>
	/// Editing offsets exist only while selected with symbols to show; otherwise they are reset.
	/// After scrolling to the caret the result is clamped so the view does not run past the text.
	/// </summary>
	void MakeCaretVisible()
	{
		if (!mSelected)
		{
			mEditingOffset = Vector2.zero;
			return;
		}

		if (mWrappedText.size == 0)
		{
			mEditingOffset = Vector2.zero;
			return;
		}

		CalcEditingOffset();
		ClampOffset();
	}

	#endregion Camera

	/// <summary>
	/// Moves the caret to a world point and, with shift, keeps the anchor; without it the selection
	/// collapses onto the caret. Returns early when nothing changes, saving a rewrap.
	/// </summary>
	public void ExtendSelection(Vector3 pos, bool shift)
	{
		int newValue = FindCursorPosition(pos);
		int newEnd = shift ? mSelectionEnd : newValue;

		if (newValue == mSelectionStart && mSelectionEnd == newEnd)
			return;

		mSelectionEnd = newEnd;
		mSelectionStart = newValue;

		MakeCaretVisible();
		ProcessText();
	}

	/// <summary>
	/// Builds caret and highlight geometry into the two helper widgets, creating the shared texture
	/// and the child object on first use. Each helper is enabled only when it received vertices,
	/// and the caret is also hidden during the off phase of blinking.
	/// </summary>
	private void FillSelection()
	{
		// Texture used for highlighting/carnage
		if (blankTexture == null)
		{
			blankTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);

			for (int x = 0; x < 2; ++x)
				for (int y = 0; y < 2; ++y)
					blankTexture.SetPixel(x, y, Color.white);

			blankTexture.Apply();
		}

		if (selectionGameObject == null)
		{
			selectionGameObject = new GameObject("Selection");
			selectionGameObject.transform.parent = transform;
			selectionGameObject.transform.localPosition = Vector3.zero;
			selectionGameObject.transform.localScale = Vector3.one;
			selectionGameObject.layer = gameObject.layer;

			highlightTexture = NGUITools.AddWidget<UILabelBaseInputHelper>(selectionGameObject);
			highlightTexture.name = "Input Highlight";
			highlightTexture.mainTexture = blankTexture;
			highlightTexture.mIgnoreRect = true;
			highlightTexture.enabled = false;
			
			// Highlight sits just below the label text and the caret above it and above the emoji
			// helper at depth + 1; the depth setter keeps these offsets when depth changes.
			highlightTexture.depth = depth - 1;

			carnageTexture = NGUITools.AddWidget<UILabelBaseInputHelper>(selectionGameObject);
			carnageTexture.name = "Input Carnage";
			carnageTexture.mainTexture = blankTexture;
			carnageTexture.mIgnoreRect = true;
			carnageTexture.enabled = false;

			carnageTexture.depth = depth + 2;
		}

		carnageTexture.Geometry.Clear();
		highlightTexture.Geometry.Clear();

		PrintOverlay(mSelectionStart, mSelectionEnd, carnageTexture.Geometry, highlightTexture.Geometry, carnageColor, highlightColor);

		highlightTexture.enabled = (highlightTexture.Geometry.verts.size != 0);
		carnageTexture.enabled = (carnageTexture.Geometry.verts.size != 0) && showCaret;

		carnageTexture.MarkAsChanged();
		highlightTexture.MarkAsChanged();
	}

	/// <summary>
	/// Asks the text processor for caret and selection quads, gives each new vertex the centre UV
	/// and a flat colour whose alpha is multiplied by the widget alpha, and shifts both by the
	/// pivot offset the text uses. Indices are clamped into the list first, and nothing is drawn
	/// without a font.
	/// </summary>
	void PrintOverlay(int start, int end, UIGeometry caret, UIGeometry highlight, Color caretColor, Color highlightColor)
	{
		if (caret != null) caret.Clear();
		if (highlight != null) highlight.Clear();
		if (!isValid) return;

		start = Mathf.Clamp(start, 0, mWrappedText.size - 1);
		end = Mathf.Clamp(end, 0, mWrappedText.size - 1);

		int startingVertices = highlight != null ? highlight.verts.size : 0;
		int startingCaretVertices = caret.verts.size;

		BetterList<Vector2> uvs = null;
		BetterList<Color32> cols = null;

		NGUITextProcessor.PrintCaretAndSelection(mWrappedText, start, end, caret.verts, highlight.verts, mEditingOffset);
		// (0.5, 0.5) is the middle of the 2x2 white texture, so the vertex colour alone sets the
		// look.
		Vector2 oneSymbolUV = new Vector2(0.5f, 0.5f);
		float alpha = this.alpha;

		if (highlight != null)
		{
			Color32 colHighlight = new Color(highlightColor.r, highlightColor.g, highlightColor.b, highlightColor.a * alpha);
			cols = highlight.cols;
			uvs = highlight.uvs;
			for (int i = startingVertices; i < highlight.verts.size; ++i)
			{
				uvs.Add(oneSymbolUV);
				cols.Add(colHighlight);
			}
		}

		Color32 colCaret = new Color(caretColor.r, caretColor.g, caretColor.b, caretColor.a * alpha);
		cols = caret.cols;
		uvs = caret.uvs;

		for (int i = startingCaretVertices; i < caret.verts.size; ++i)
		{
			uvs.Add(oneSymbolUV);
			cols.Add(colCaret);
		}

		ApplyOffset(highlight.verts, 0);
		ApplyOffset(caret.verts, 0);
	}

	#region Caret blinking

	/// <summary>
	/// Flips caret visibility every caretBlinkTime seconds once the caret helper exists;
	/// MarkAsChanged leads to a refill, where FillSelection applies showCaret.
	/// </summary>
	public override void LateUpdate()
	{
		base.LateUpdate();

		if (!isCaretBlinking)
			return;

		if (carnageTexture == null)
			return;

		timeToCaretBlink -= Time.deltaTime;
		if (timeToCaretBlink < 0f)
		{
			showCaret = !showCaret;
			MarkAsChanged();
			timeToCaretBlink = caretBlinkTime;
		}
	}

	#endregion Caret blinking

	int mCharacterLimit;

	public Preprocess onPreprocess;
	public Validate onValidate;

	Validation mValidation;

	/// <summary>
	/// Symbol limit, 0 for unlimited.
	/// </summary>

	public int characterLimit { get { return mCharacterLimit; } set { mCharacterLimit = value; } }
	
	/// <summary>
	/// Setting a value replaces any custom onPreprocess and onValidate with that value's defaults;
	/// a value missing from the table would only change the stored enum.
	/// </summary>
	public Validation validation 
	{
		get
		{
			return mValidation;
		}

		set
		{
			mValidation = value;

			if (!defaultValidators.ContainsKey(mValidation))
				return;

			onPreprocess = defaultValidators[mValidation].Preprocessor;
			onValidate = defaultValidators[mValidation].Validator;
		}
	}

	/// <summary>
	/// Runs on the already spliced text: applies onPreprocess, rewraps, then checks the character
	/// limit, the line limit and onValidate in that order. On success the text is rebuilt from the
	/// wrapped symbols, wrapped again, and both selection indices are clamped to the new list.
	/// </summary>
	bool ValidateValue()
	{
		if (onPreprocess != null)
			text = onPreprocess(text);

		ProcessText();

		int count = 0;
		// Counts symbols that are neither auto-wrap nor zero and fails on the first one past the
		// limit. Example: limit 3 and "abcd" fail on 'd'. The loop runs only when the list is
		// longer than the limit.
		if (mCharacterLimit > 0 && mWrappedText.size > mCharacterLimit)
		{
			for (int i = 0; i < mWrappedText.size; )
			{
				UISymbolInfo symbol = mWrappedText[i++];

				if (symbol.AutoWrap || symbol.Character == 0)
					continue;

				if (count++ >= mCharacterLimit)
					return false;
			}
		}

		// Counts lines as '\n' symbols plus one, before the last index. Example: maxLineCount 2
		// fails on the second '\n', the start of a third line.
		if (mMaxLineCount > 0)
		{
			count = 1;
			for (int i = 0; i < mWrappedText.size - 1; )
			{
				if (mWrappedText[i++].Character != '\n')
					continue;

				if (count++ >= mMaxLineCount)
					return false;
			}
		}

		if (onValidate != null && !onValidate(mWrappedText))
			return false;

		// Text is written back from the wrapped symbols and rewrapped, so mText and mWrappedText
		// agree before the caret is placed.
		text = UIString.SymbolsToString(mWrappedText);
		ProcessText();

		mSelectionEnd = Mathf.Min(mSelectionEnd, mWrappedText.size - 1);
		mSelectionStart = Mathf.Min(mSelectionStart, mWrappedText.size - 1);

		return true;
	}

	/// <summary>
	/// Shared by all labels. Username, Name and SingleSpaces also rewrite the text before checking
	/// it; the other entries only check.
	/// </summary>
	static Dictionary<Validation, ValidatorStruct> defaultValidators = new Dictionary<Validation, ValidatorStruct>()
	{
		{ Validation.None,						new ValidatorStruct(null,					null) },
		{ Validation.Integer,					new ValidatorStruct(null,					ValidateInteger) },
		{ Validation.IntegerPositive,			new ValidatorStruct(null,					ValidateIntegerPositive) },
		{ Validation.Float,						new ValidatorStruct(null,					ValidateFloat) },
		{ Validation.Alphanumeric,				new ValidatorStruct(null,					ValidateAlphanumeric) },
        { Validation.Promocode,                 new ValidatorStruct(null,                   ValidatePromocode) },
		{ Validation.Username,					new ValidatorStruct(PreprocessUsername,		ValidateUsername) },
		{ Validation.Name,						new ValidatorStruct(PreprocessName,			ValidateName) },
        { Validation.NameSpecial,				new ValidatorStruct(null,			ValidateNameSpetial) },
		{ Validation.PlayerCityHeroName,		new ValidatorStruct(null,					ValidatePlayerCityHeroName) },
		{ Validation.SingleSpaces,				new ValidatorStruct(PreprocessSingleSpaces, ValidateSingleSpaces) },  
	};

	/// <summary>
	/// Lower-cases with the invariant culture so that typed capitals can still pass
	/// ValidateUsername's lowercase check.
	/// </summary>
	static string PreprocessUsername(string text)
	{ 
		return text.ToLowerInvariant();
	}

	/// <summary>
	/// previousSpace starts true, so leading spaces are dropped, and every space right after
	/// another is dropped. Example: "  a  b " becomes "a b ".
	/// </summary>
	static string PreprocessSingleSpaces(string text)
	{
		bool previousSpace = true;
		char symbol;

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			symbol = text[i];
			if (symbol == ' ')
			{
				if (!previousSpace)
					sb.Append(symbol);

				previousSpace = true;
				continue;
			}

			sb.Append(symbol);
			previousSpace = false;
		}

		return sb.ToString();
	}

	/// <summary>
	/// Upper-cases the first letter at the start and after each space or apostrophe, and
	/// lower-cases other letters; a non-letter also ends the first-letter state. Example: "o'NEIL
	/// smith" becomes "O'Neil Smith".
	/// </summary>
	static string PreprocessName(string text)
	{
		bool firstLetter = true;
		char symbol;

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			symbol = text[i];
			if (symbol == ' ' || symbol == '\'')
			{
				firstLetter = true;
				sb.Append(symbol);
				continue;
			}
			
			if (!char.IsLetter(symbol)) 
			{ 
				firstLetter = false;
				sb.Append(symbol);
				continue;
			}
			
			sb.Append(firstLetter ? char.ToUpper(symbol) : char.ToLower(symbol));
			firstLetter = false;
		}

		return sb.ToString();
	}

	/// <summary>
	/// Accepts char.IsDigit characters and a minus only on the first symbol; auto-wrap symbols and
	/// the last index are skipped. An empty text passes.
	/// </summary>
	static bool ValidateInteger(BetterList<UISymbolInfo> symbols)
	{
		int code = 0;
		for (int i = 0; i < symbols.size - 1; )
		{
			UISymbolInfo symbol = symbols[i++];

			if (symbol.AutoWrap)
				continue;

			code = symbol.Character;

			if (char.IsDigit((char)code))
				continue;

			// i was already incremented when the symbol was read, so i == 1 means index 0.
			if (code == '-' && (i == 1))
				continue;

			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Like ValidateInteger but without the leading minus.
	/// </summary>
	static bool ValidateIntegerPositive(BetterList<UISymbolInfo> symbols)
	{
		int code = 0;
		for (int i = 0; i < symbols.size - 1; )
		{
			UISymbolInfo symbol = symbols[i++];

			if (symbol.AutoWrap)
				continue;

			code = symbol.Character;

			if (char.IsDigit((char)code))
				continue;

			return false;
		}
		return true;
	}

	/// <summary>
	/// Accepts digits, a minus on the first symbol and one period; a second '.' fails because
	/// periodsCount is already 1. Example: "-1.5" passes, "1.2.3" fails at the second period.
	/// </summary>
	static bool ValidateFloat(BetterList<UISymbolInfo> symbols)
	{
		int code = 0;
		int periodsCount = 0;

		for (int i = 0; i < symbols.size - 1; )
		{
			UISymbolInfo symbol = symbols[i++];

			if (symbol.AutoWrap)
				continue;

			code = symbol.Character;

			if (!char.IsDigit((char)code)
				&& !(code == '-' && (i == 1))
				&& !(code == '.' && (periodsCount == 0)))
				return false;

			if (code == '.')
				periodsCount++;
		}

		return true;
	}

	/// <summary>
	/// Accepts whatever char.IsLetterOrDigit accepts, so letters and digits of any script pass.
	/// </summary>
	static bool ValidateAlphanumeric(BetterList<UISymbolInfo> symbols)
	{
		int code = 0;
		for (int i = 0; i < symbols.size - 1; )
		{
			UISymbolInfo symbol = symbols[i++];

			if (symbol.AutoWrap)
				continue;

			code = symbol.Character;

			if (!char.IsLetterOrDigit((char)code)) 
				return false;
		}
		return true;
	}

    /// <summary>
    /// Rebuilds a string from the symbols, casting each code point to char, and requires an ASCII
    /// letter or digit first, followed by ASCII letters, digits or hyphens. Empty text passes.
    /// Example: "AB-12" passes, "-AB" fails.
    /// </summary>
    static bool ValidatePromocode(BetterList<UISymbolInfo> symbols)
    {
        StringBuilder stringValue = new StringBuilder();
        for (int i = 0; i < symbols.size - 1; i++)
        {
            UISymbolInfo symbol = symbols[i];

            if (symbol.AutoWrap)
                continue;

            stringValue.Append((char)symbol.Character);
        }

        return stringValue.Length == 0 || new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9]+[a-zA-Z0-9-]*$").IsMatch(stringValue.ToString());
    }

	/// <summary>
	/// Accepts any character char.IsLower or char.IsDigit accepts, so the preprocessor's
	/// lower-casing lets typed capitals through.
	/// </summary>
	static bool ValidateUsername(BetterList<UISymbolInfo> symbols)
	{
		int code = 0;
		for (int i = 0; i < symbols.size - 1; )
		{
			UISymbolInfo symbol = symbols[i++];

			if (symbol.AutoWrap)
				continue;

			code = symbol.Character;

			if (char.IsLower((char)code) || char.IsDigit((char)code))
				continue; // latin symbols at lower case and digits

			return false;
		}
		return true;
	}

	/// <summary>
	/// Accepts letters, spaces that do not follow another space, and one apostrophe that does not
	/// follow a space. Example: "O'Neil Smith" passes, "A  B" fails on the second space, "A 'B"
	/// fails on the apostrophe.
	/// </summary>
	static bool ValidateName(BetterList<UISymbolInfo> symbols)
	{
		int code = 0;
		bool wasQuote = false;
		bool wasSpace = false;
		
		for (int i = 0; i < symbols.size - 1; )
		{
			UISymbolInfo symbol = symbols[i++];

			if (symbol.AutoWrap)
				continue;

			code = symbol.Character;

			if (!char.IsLetter((char)code)
				&& !(code == ' ' && !wasSpace)
				&& !(code == '\'' && !wasQuote && !wasSpace))
				return false;

			wasSpace = code == ' ';
			wasQuote |= code == '\'';
		}
		
		return true;
	}

    /// <summary>
    /// Same string rebuild and rules as ValidatePromocode, except that underscore instead of hyphen
    /// may follow the first ASCII letter or digit.
    /// </summary>
    static bool ValidateNameSpetial(BetterList<UISymbolInfo> symbols)
    {
        StringBuilder stringValue = new StringBuilder();
        for (int i = 0; i < symbols.size - 1; i++)
        {
            UISymbolInfo symbol = symbols[i];

            if (symbol.AutoWrap)
                continue;

            stringValue.Append((char)symbol.Character);
        }

        return stringValue.Length == 0 || new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9]+[a-zA-Z0-9_]*$").IsMatch(stringValue.ToString());
    }

	/// <summary>
	/// Accepts letters, digits, space and the listed punctuation, and rejects two spaces in a row.
	/// </summary>
	static bool ValidatePlayerCityHeroName(BetterList<UISymbolInfo> symbols)
	{
		int code = 0;
		bool wasSpace = false;
		for (var i = 0; i < symbols.size - 1; )
		{
			UISymbolInfo symbol = symbols[i++];
			if (symbol.AutoWrap)
				continue;

			code = symbol.Character;
			if (!char.IsLetterOrDigit((char)code) && code != ' ' && code != '-' && code != '_' && code != '!' && code != '?' && code != '@' && code != '<' && code != '>' && code != '/' && code != '|' && code != '\\')
				return false;

			if (code == ' ' && wasSpace)
				return false;

			wasSpace = code == ' ';
		}
		return true;
	}

	/// <summary>
	/// Fails only on two consecutive spaces; auto-wrap symbols are skipped without resetting
	/// wasSpace, so a wrap between two spaces still counts as consecutive.
	/// </summary>
	static bool ValidateSingleSpaces(BetterList<UISymbolInfo> symbols)
	{
		int code = 0;
		bool wasSpace = false;
		for (int i = 0; i < symbols.size - 1; )
		{
			UISymbolInfo symbol = symbols[i++];

			if (symbol.AutoWrap)
				continue;

			code = symbol.Character;

			if (code == ' ' && wasSpace)
				return false;

			wasSpace = code == ' ';
		}

		return true;
	}
    
    #region EmojiSet
    
    [SerializeField]
    EmojiConfig mEmojiSet;
    
    /// <summary>
    /// Changing the set marks the widget changed. ProcessText passes it to the parser, and OnFill
    /// creates or destroys the emoji helper child to match.
    /// </summary>
    public EmojiConfig EmojiSet
    { 
        get { return mEmojiSet; }
        set 
        { 
            if (mEmojiSet == value) return;

            mEmojiSet = value; 
            MarkAsChanged();
        }
    }
    
    #endregion
    
	#region UIWidget Overrides

	/// <summary>
	/// Obey the dimensions of the font's dynamic texture.
	/// </summary>

	public override bool isAnchoredHorizontally
	{
		// ProcessText writes mWidth itself in ResizeFreely mode, and this property reports that
		// mode as anchored horizontally.
		get
		{
			return base.isAnchoredHorizontally || mOverflow == Overflow.ResizeFreely;
		}
	}

	/// <summary>
	/// Prefers the font's texture, then the material's; the setter only forwards to the base.
	/// </summary>
	public override Texture mainTexture
	{
		get
		{
			if (trueTypeFont != null) return trueTypeFont.material.mainTexture;
			if (mMaterial != null) return mMaterial.mainTexture;
			return null;
		}
		set
		{
			base.mainTexture = value;
		}
	}

	public override bool isAnchoredVertically
	{
		get
		{
			return base.isAnchoredVertically 
				|| mOverflow == Overflow.ResizeFreely 
				|| mOverflow == Overflow.ResizeHeight;
		}
	}

	#endregion

	#region UIWidgetOverrides

	/// <summary>
	/// Sets the processing flag directly, without the MarkAsChanged the shouldBeProcessed setter
	/// adds, before the base invalidation.
	/// </summary>
	public override void InvalidateAlpha(bool includeChildren)
	{
		mShouldBeProcessed = true;
		base.InvalidateAlpha(includeChildren);
	}

	[HideInInspector][SerializeField] protected bool mEncodingVikings;
	
	/// <summary>
	/// Get the material used by the font or the font's atlas.
	/// </summary>
	
	public override Material material
	{ 
		get
		{
			// An explicitly set material wins over the font's own.
			if (mMaterial != null) return mMaterial;
			if (mTrueTypeFont != null) return mTrueTypeFont.material;
			return null;
		}
		set
		{
			// Only flags the change; ProcessText later copies the font texture into this material.
			if (mMaterial != value)
			{
				mMaterial = value;
				mMaterialChanged = true;
			}
		}
	}

	#endregion UIWidgetOverrides

    #region CodePlayground

	/// <summary>
	/// Setting it, even to false, also calls MarkAsChanged; ProcessText clears it this way, so each
	/// ProcessText that has a font marks the widget changed.
	/// </summary>
	bool shouldBeProcessed
	{
		get {
			return mShouldBeProcessed;
		}
		set {
			mShouldBeProcessed = value;
			MarkAsChanged();
		}
	}

	[HideInInspector][SerializeField] Font mTrueTypeFont;

	/// <summary>
	/// The TrueType font used by this label. It's like a font template, if you will.
	/// </summary>

	public Font trueTypeFont
	{
		get
		{
			return mTrueTypeFont;
		}
		set
		{
			// Detaches from the panel before switching fonts and flags a rewrap.
			if (mTrueTypeFont != value)
			{
				RemoveFromPanel();
				mTrueTypeFont = value;
				shouldBeProcessed = true;
			}
		}
	}

	/// <summary>
	/// Label's text. Fonts can get changed to add new necessary symbols.
	/// It's important to note that you should NEVER make direct changes to the label's text,
	/// as it's the preprocessed text array that is actually displayed on the screen.
	/// The label's text is an interface that lets you change the actual content of the label.
	/// Failure to do so will each time result in the label re-processing the text.
	/// </summary>

	public virtual string text
	{
		get
		{
			return mText;
		}
		// Unlike the style setters, this rewraps at once instead of deferring to OnUpdate. Equal
		// values return early; null or empty becomes string.Empty, rewrapping only if there was
		// text before.
		set
		{
			// if there's nothing on screen, then there's no chance to update nothing
			if (mText == value)
				return;

			// here text != value
			if (string.IsNullOrEmpty(value))
			{
				// here (string.IsNullOrEmpty(value)) and (mText != value) so no ( || string.IsNullOrEmpty(mText) )
				if (!string.IsNullOrEmpty(mText))
				{
					mText = string.Empty;
					ProcessText();
				}
			}
			else
			{
				// The stored text is the value after AddNonBreakingSpace, so it can differ from
				// what was assigned.
				mText = AddNonBreakingSpace(value);
				ProcessText();
			}
		}
	}

	public bool SupportEncodingVikings
	{
		get
		{
			return mEncodingVikings;
		}
		set
		{
			if (mEncodingVikings != value)
			{
				mEncodingVikings = value;
				shouldBeProcessed = true;
			}
		}
	}

	/// <summary>
	/// Enforces breaking lines not at punctuation when line widht exceeds its bounds.
	/// Example: “555 usd” will be displayed as [555] and [usd] in different ines.
	/// </summary>	

	static string AddNonBreakingSpace(string val)
    {
        // Replaces the space inside each listed pair with U+00A0, the no-break space. Example:
        // "Quoi ?" becomes "Quoi" + U+00A0 + "?".
        string[] wordedPunctMarks = { " ;", " :", " !", " ?", "« ", " »" };
        return wordedPunctMarks.Aggregate(val, (current, s) => current.Replace(s, s.Replace(" ", "\u00A0")));
    }

    /// <summary>
    /// The size of the label for layout purpose. Ignores scaling.
    /// Returns 16 instead of 0 when there is no font set so draggable panel content
    /// doesn't end up failing when the scroll bar is pressed when no font is present.
    /// </summary>

    public int defaultFontSize { get { return isValid ? mFontSize : 16; } }

	/// <summary>
	/// Font size -- basically the height of the characters.
	/// </summary>

	public int fontSize
	{
		get
		{
			return mFontSize;
		}
		set
		{
			// Clamped to 0..256; with 0, ProcessText skips the print loop and leaves an empty
			// symbol list.
			value = Mathf.Clamp(value, 0, 256);

			if (mFontSize != value)
			{
				mFontSize = value;
				shouldBeProcessed = true;
			}
		}
	}

	/// <summary>
	/// Font style used by the label.
	/// </summary>

	public FontStyle fontStyle
	{
		get
		{
			return mFontStyle;
		}
		set
		{
			if (mFontStyle != value)
			{
				mFontStyle = value;
				shouldBeProcessed = true;
			}
		}
	}

	/// <summary>
	/// Text string's alignment within the label's boundaries.
	/// </summary>

	public NGUIText.Alignment alignment
	{
		get
		{
			return mAlignment;
		}
		set
		{
			if (mAlignment != value)
			{
				mAlignment = value;
				shouldBeProcessed = true;
			}
		}
	}

	/// <summary>
	/// Whether the label will use a gradient when the text shader for the color
	/// </summary>

	public bool applyGradient
	{
		get
		{
			return mApplyGradient;
		}
		set
		{
			if (mApplyGradient != value)
			{
				mApplyGradient = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Top gradient color. White by default.
	/// </summary>

	public Color gradientTop
	{
		get
		{
			return mGradientTop;
		}
		set
		{
			// Gradient colours only force a redraw while the gradient is on.
			if (mGradientTop != value)
			{
				mGradientTop = value;
				if (mApplyGradient) MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Bottom gradient color. Gray by default.
	/// </summary>

	public Color gradientBottom
	{
		get
		{
			return mGradientBottom;
		}
		set
		{
			if (mGradientBottom != value)
			{
				mGradientBottom = value;
				if (mApplyGradient) MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Horizontal spacing between characters, in pixels.
	/// </summary>

	public int spacingX
	{
		get
		{
			return mSpacingX;
		}
		set
		{
			if (mSpacingX != value)
			{
				mSpacingX = value;
				shouldBeProcessed = true;
			}
		}
	}

	/// <summary>
	/// Vertical spacing between lines, in pixels.
	/// </summary>

	public int spacingY
	{
		get
		{
			return mSpacingY;
		}
		set
		{
			if (mSpacingY != value)
			{
				mSpacingY = value;
				shouldBeProcessed = true;
			}
		}
	}

	/// <summary>
	/// When keepCrisp holds, the shrink loop lowers the real font size; otherwise it keeps the size
	/// and lowers fontScale.
	/// </summary>
	public Crispness keepCrispWhenShrunk;

	bool keepCrisp
	{
		get
		{
			return (trueTypeFont != null && keepCrispWhenShrunk != Crispness.Never) && (keepCrispWhenShrunk == Crispness.Always || !Application.isMobilePlatform);
		}
	}

	/// <summary>
	/// Whether the label supports color encoding in text.
	/// </summary>

	public bool supportEncoding { get { return mEncoding; } set { if (mEncoding != value) { mEncoding = value; shouldBeProcessed = true; } } }

	/// <summary>
	/// Overflow methods can be used to make text wrapped within label's bounds properly.
	/// </summary>

	public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; shouldBeProcessed = true; } } }

	/// <summary>
	/// The height of the label in lines of text. Only available after the label has been fully printed.
	/// </summary>

	public float lineHeight { get; private set; }

	/// <summary>
	/// Whether the text label has multiple lines of text.
	/// </summary>

	public bool multiLine { get { return mMaxLineCount != 1; } set { if ((mMaxLineCount != 1) != value) { mMaxLineCount = value ? 0 : 1; shouldBeProcessed = true; } } }

	/// <summary>
	/// Returns the corners of the label after all the processing has been done.
	/// In the previous code, this would return the corners of the label before it has been processed.
	/// </summary>

	public override Vector3[] localCorners { get { if (shouldBeProcessed) ProcessText(); return base.localCorners; } }

	/// <summary>
	/// Returns the corners of the label after all the processing has been done.
	/// In the previous code, this would return the corners of the label before it has been processed.
	/// </summary>

	public override Vector3[] worldCorners { get { if (shouldBeProcessed) ProcessText(); return base.worldCorners; } }

	/// <summary>
	/// Returns the drawing dimensions of the label after all the processing has been done.
	/// In the previous code, this would return the corners of the label before it has been processed.
	/// </summary>

	public override Vector4 drawingDimensions { get { if (shouldBeProcessed) ProcessText(); return base.drawingDimensions; } }

	/// <summary>
	/// Set the maximum number of lines that will be displayed maximum
	/// </summary>

	public int maxLineCount { get { return mMaxLineCount; } set { if (mMaxLineCount != value) { mMaxLineCount = Mathf.Max(value, 0); shouldBeProcessed = true; } } }

	/// <summary>
	/// Controls the level of effect that the label will have.
	/// </summary>

	public Effect effectStyle { get { return mEffectStyle; } set { if (mEffectStyle != value) { mEffectStyle = value; shouldBeProcessed = true; } } }

	/// <summary>
	/// Color used for the effect.
	/// </summary>

	public Color effectColor { get { return mEffectColor; } set { if (mEffectColor != value) { mEffectColor = value; if (mEffectStyle != Effect.None) shouldBeProcessed = true; } } }

	/// <summary>
	/// Text effect distance in pixels.
	/// </summary>

	public Vector2 effectDistance { get { return mEffectDistance; } set { if (mEffectDistance != value) { mEffectDistance = value; shouldBeProcessed = true; } } }

	/// <summary>
	/// Actual printed size of the text, in pixels.
	/// </summary>

	public Vector2 printedSize { get { if (shouldBeProcessed) ProcessText(); return mCalculatedSize; } }

	/// <summary>
	/// Actual size of the widget's collider, in pixels.
	/// </summary>
	public override Vector2 localSize { get { if (shouldBeProcessed) ProcessText(); return base.localSize; } }

	/// <summary>
	/// Sets the width and height manually.
	/// </summary>

	public override void SetDimensions(int w, int h)
	{
		// The flag is set before the base resize, so size or corner reads that follow rewrap
		// against the new dimensions.
		shouldBeProcessed = true;
		base.SetDimensions(w, h);
	}

	/// <summary>
	/// Whether the label has a font to print with.
	/// </summary>

	protected bool isValid { get { return mTrueTypeFont != null; } }

	/// <summary>
	/// Keeps the emoji, highlight and caret helpers layered around the label.
	/// </summary>

	public override int depth
	{
		set
		{
			// Highlight goes to depth - 1, emoji to depth + 1 and caret to depth + 2, matching
			// what FillSelection and OnFill set on creation.
			base.depth = value;

			if (mEmojiHelper != null)
				mEmojiHelper.depth = value + 1;

			if (highlightTexture != null)
				highlightTexture.depth = value - 1;

			if (carnageTexture != null)
				carnageTexture.depth = value + 2;
		}
	}

	#endregion UIBaseLabelOverrides

	#region WorkingVariables

	/// <summary>
	/// Per-label text engine. UpdateNGUIText rewrites its settings on each ProcessText, and
	/// UpdateUV and PrintOverlay use it with those settings.
	/// </summary>
	public NGUIText NGUITextProcessor;

	/// <summary>
	/// Parser output for mText: PrintedString is what the processor prepares and Symbols are what
	/// WrapText lays out.
	/// </summary>
	protected UIString mParsedText;
	[HideInInspector][SerializeField][Multiline(6)] protected string mText = "";
	/// <summary>
	/// The string handed to the processor's Prepare; when an overflow replacement is appended it
	/// also holds the replacement's printed string.
	/// </summary>
	protected string mFinalString = "";

	[HideInInspector][SerializeField] int mFontSize = 16;
	[HideInInspector][SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[HideInInspector][SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

	[HideInInspector][SerializeField] bool mEncoding = true;
	[HideInInspector][SerializeField] int mMaxLineCount = 0;
	[HideInInspector][SerializeField] Effect mEffectStyle = Effect.None;
	[HideInInspector][SerializeField] Color mEffectColor = Color.black;
	[HideInInspector][SerializeField] Vector2 mEffectDistance = Vector2.one;
	[HideInInspector][SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	/// <summary>
	/// Text put in place of cut-off content when a non-resizing label does not fit and is not being
	/// edited; mWordWrapReplacement chooses whether cuts are made at wrap points or symbol by
	/// symbol.
	/// </summary>
	[HideInInspector][SerializeField] string mOverflowReplacement = string.Empty;
	[HideInInspector][SerializeField] bool mWordWrapReplacement = true;

	[HideInInspector][SerializeField] Material mMaterial;
	[HideInInspector][SerializeField] bool mApplyGradient = false;
	[HideInInspector][SerializeField] Color mGradientTop = Color.white;
	[HideInInspector][SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	[HideInInspector][SerializeField] int mSpacingX = 0;
	[HideInInspector][SerializeField] int mSpacingY = 0;

	[HideInInspector][SerializeField] float mGlowAlphaFactor = 0.5f;

	/// <summary>
	/// Upper bounds for the resizing overflow modes; 0 means no bound, which ProcessText represents
	/// as 1000000.
	/// </summary>
	[HideInInspector][SerializeField] int mMaxWidth;
	[HideInInspector][SerializeField] int mMaxHeight;

	/// <summary>
	/// Label's active TTF font. This is the the actual font, not the template it originated from.
	/// Normally you should never be setting this value yourself.
	/// </summary>
	Font mActiveTTF;

	/// <summary>
	/// This value is used to detect when some property of the label changes so it's recalculated.
	/// </summary>
	float mDensity;

	/// <summary>
	/// Whether the text should be processed on update and by visibility.
	/// </summary>
	bool mShouldBeProcessed = true;

	/// <summary>
	/// Symbols are defined by a starting letter and ending letter (excluded).
	/// </summary>
    BetterList<UISymbolInfo> mWrappedText = new BetterList<UISymbolInfo>();

	bool mPremultiply = false;

	/// <summary>
	/// Generated text's calculated size.
	/// </summary>
	Vector2 mCalculatedSize = Vector2.zero;

	/// <summary>
	/// Scaling factor used by the print function. Trimmed labels may require values above 1.
	/// </summary>
	float mScale = 1f;

	/// <summary>
	/// Actual printed size of the text, before scaling is applied.
	/// </summary>
	int mPrintedSize = 0;

	/// <summary>
	/// Used by dynamic fonts to properly save the size for later comparison (for trimming).
	/// </summary>
	int mLastWidth = 0;
	int mLastHeight = 0;

	/// <summary>
	/// Whether the geometry is being filled at the moment, and thus UVs fetching shouldn't be performed.
	/// </summary>
	bool mFilling;

	/// <summary>
	/// Scroll offset of the text while it is being edited.
	/// </summary>
	Vector2 mEditingOffset;

	/// <summary>
	/// Holds every enabled label; FontRebuiltCallback walks it when a font texture is rebuilt.
	/// </summary>
	static readonly BetterList<UILabelBase> mList = new BetterList<UILabelBase>();

	#endregion WorkingVariables

	#region InterfaceFunctions

	/// <summary>
	/// Visibility check. Can also update labels.
	/// </summary>

	protected override void OnInit ()
	{
		base.OnInit();

        // When LanguageInitializer.currentLang is "jp" the font style is forced to Normal and a
        // rewrap is flagged.
        if (LanguageInitializer.currentLang == "jp")
        {
            fontStyle = FontStyle.Normal;
            shouldBeProcessed = true;
        }
	}

	protected override void OnEnable()
	{
		// Registered before the base call and flagged, so the next update rewraps.
		mList.Add(this);
		base.OnEnable();
		shouldBeProcessed = true;
	}

	protected override void OnUpdate () 
	{
		base.OnUpdate();

		// Deferred processing: most property setters only set the flag, and the wrap happens here
		// or when size, corners or sides are read.
		if (shouldBeProcessed)
        {
			ProcessText();
        }
	}

	protected override void OnDisable()
	{
		// Clears the emoji helper's geometry so no emoji stay drawn while the label is off.
		if (mEmojiHelper != null)
		{
			mEmojiHelper.Geometry.Clear();
			mEmojiHelper.MarkAsChanged();
		}
		base.OnDisable();
		mList.Remove(this);
	}

	/// <summary>
	/// Subscribed to Font.textureRebuilt, so it runs for any font. Labels using that font first try
	/// to patch their UVs in the existing draw call; when that is not possible they are flagged for
	/// a full rewrap.
	/// </summary>
	static private void FontRebuiltCallback(Font font)
	{
		for (int i = 0; i < mList.size; ++i)
		{
			UILabelBase lbl = mList[i];

			if (lbl == null)
				continue;
			if (lbl.trueTypeFont != font)
				continue;

			// if update UV can't be updated discard all changes, not normally.
			if (!lbl.UpdateUV())
				lbl.shouldBeProcessed = true;
		}
	}
	
	/// <summary>
	/// Rewrites only this widget's slice of UVs in its draw call. Returns false if there is no draw
	/// call, one is dirty, a refill or rewrap is pending, the widget has no slice, or the new UV
	/// count differs from the slice length.
	/// </summary>
	private bool UpdateUV()
	{
		UIDrawCall dc = drawCall;
		if (dc == null || dc.isDirty || mChanged || mFilling || mShouldBeProcessed)
			return false;

		UIDrawCall.DrawCallWidgetInfo oldWidget = drawCall.GetWidgetInfo(this);
		if (oldWidget == null)
			return false;
		
		BetterList<Vector2> newUVs = new BetterList<Vector2>();

		NGUITextProcessor.Prepare(mFinalString);
		NGUITextProcessor.PrintUV(mWrappedText, newUVs);

		// One UV set for the text plus one per effect copy, matching OnFill's vertex layout.
		// Example: Outline gives count 5, so 40 UVs become 200.
		int count = 1;
		if (effectStyle != Effect.None)
		{
			switch (effectStyle)
			{
				case Effect.Glow:
					count += 8;
					break;

				case Effect.Outline:
					count += 4;
					break;

				default:
					++ count;
					break;
			}
		}

		geometry.uvs.Prepare(count * newUVs.size);
		for (int i = 0; i < count; ++i) 
			geometry.uvs.CopyRange(newUVs, 0, i * newUVs.size, newUVs.size);

		// A different length means the layout changed, so patching is refused and the caller flags
		// a rewrap.
		if (oldWidget.Length != geometry.uvs.size)
			return false;

		dc.DirtyGeometry = true;
		dc.uvs.CopyRange(geometry.uvs, 0, oldWidget.Offset, geometry.uvs.size);
		
		return true;
	}

	/// <summary>
	/// Coordinates of the control points in the corners of the widget.
	/// </summary>
	public override Vector3[] GetSides(Transform relativeTo)
	{
		if (shouldBeProcessed) ProcessText();
		return base.GetSides(relativeTo);
	}
	
	/// <summary>
	/// Raises the on anchor event.
	/// </summary>
	protected override void OnAnchor()
	{
		// Resizing modes give way to anchors: ResizeFreely becomes ShrinkContent under unified
		// anchoring, and ResizeHeight does so when both top and bottom are anchored.
		if (mOverflow == Overflow.ResizeFreely)
		{
			if (mAnchorType == AnchorType.Unified)
				mOverflow = Overflow.ShrinkContent;
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			if (topAnchor.target != null && bottomAnchor.target != null)
				mOverflow = Overflow.ShrinkContent;
		}

		int x = mWidth;
		int y = mHeight;

		base.OnAnchor();

		// Only a size change from the base anchoring flags a rewrap.
		if (x != mWidth || y != mHeight) shouldBeProcessed = true;
	}

	#endregion InterfaceFunctions

	#region UILabel

	/// <summary>
	/// The textureRebuilt subscription is made once, by the first label to wake, and serves all
	/// labels through mList.
	/// </summary>
	static bool needSubscribe = true;

	protected override void Awake()
	{
		if (needSubscribe)
		{
			Font.textureRebuilt += FontRebuiltCallback;
			needSubscribe = false;
		}
		base.Awake();
	}

	/// <summary>
	/// Rebuilds the layout: parses mText, configures the processor, picks wrapping bounds from the
	/// overflow mode and selection state, then wraps at sizes from mPrintedSize down until the text
	/// fits. Only ShrinkContent retries; other modes take the first attempt and then measure,
	/// resize or append the overflow replacement. The symbols are finally aligned to mWidth.
	/// Without a font nothing happens; a width below 1 or a negative height leaves an empty list.
	/// </summary>
	void ProcessText(bool markAsChanged = true)
	{
		if (!isValid) return;

		mParsedText.Text = mText;
		mParsedText.Encoding = mEncoding;
        mParsedText.EncodingVikings = mEncodingVikings;
        mParsedText.Emoji = EmojiSet;
		mFinalString = mParsedText.PrintedString;

		if (markAsChanged)
			mChanged = true;

		// Always start with no processing
		shouldBeProcessed = false;

		// Clear the symbols and vertices
		mWrappedText.Clear();

		// The label's own material is kept showing the font's current texture.
		if (mMaterial != null && mTrueTypeFont != null)
		{
			mMaterial.mainTexture = mTrueTypeFont.material.mainTexture;
		}

        NGUITextProcessor.rectWidth = width;
        NGUITextProcessor.rectHeight = height;

        mPrintedSize = defaultFontSize;
		mScale = 1f;

		// With no usable area there is nothing to wrap, so the list stays empty and sizes keep
		// their previous values.
		if (NGUITextProcessor.rectWidth < 1 || NGUITextProcessor.rectHeight < 0) 
		{
			mWrappedText.Clear();
			return;
		}

		bool mDynamic = trueTypeFont != null;

		// Estimate the number of characters that will be drawn and start with a half of it.
		// Always try to print at original size first for the sake of clarity
		// Dynamic fonts don't need to be trimmed as often
		mDensity = NGUITextProcessor.pixelDensity;

		UpdateNGUIText();

		// ResizeFreely wraps against mMaxWidth when set, otherwise against an effectively
		// unlimited width.
		if (mOverflow == Overflow.ResizeFreely)
        {
			if (mMaxWidth > 0)
            {
				NGUITextProcessor.rectWidth = mMaxWidth;
			}
            else 
            {
				NGUITextProcessor.rectWidth = 1000000;
			}
		}

		if (mOverflow == Overflow.ResizeFreely)
        {
			NGUITextProcessor.rectHeight = 1000000;
		}
        else if (mOverflow == Overflow.ResizeHeight)
        {
			// While editing, ResizeHeight lifts its height limit, and ClampContent lifts height
			// when multi-line or width when single-line, so typed text is laid out in full and
			// scrolled instead of cut.
			if (mSelected)
            {
				NGUITextProcessor.rectHeight = 1000000;
			}
            else if (mMaxHeight > 0)
            {
				NGUITextProcessor.rectHeight = mMaxHeight;
			}
            else 
            {
				NGUITextProcessor.rectHeight = 1000000;
			}
		}
        else if (mSelected && mOverflow == Overflow.ClampContent)
        {
            if (multiLine)
            {
                NGUITextProcessor.rectHeight = 1000000;
            }
            else 
            {
                NGUITextProcessor.rectWidth = 1000000;
            }
        }

		NGUITextProcessor.selected = mSelected;

		if (mPrintedSize > 0)
		{
			// charsFit is the keepCrisp choice: true sets the real font size to each printSize;
			// false keeps fontSize at mPrintedSize and scales by printSize / mPrintedSize.
			// Example: size 20, third attempt printSize 18 gives fontScale 0.9.
			bool charsFit = keepCrisp;
			
			// Shrink the text until it fits within the specified area
			int printLimit = mPrintedSize;
			for (int printSize = printLimit; printSize > 0; --printSize)
			{
				if (charsFit)
				{
					mPrintedSize = printSize;
					NGUITextProcessor.fontSize = mPrintedSize;
				}
				else
				{
					mScale = (float)printSize / mPrintedSize;
					NGUITextProcessor.fontScale = mScale;
				}

                NGUITextProcessor.Update();

                lineHeight = NGUITextProcessor.finalLineHeight;

                NGUITextProcessor.Prepare(mFinalString);
				bool fits = NGUITextProcessor.WrapText(mParsedText.Symbols, mWrappedText);

				// On failure ShrinkContent tries the next smaller size; at printSize 1 it gives up
				// and keeps the last attempt's wrap as it is.
				if (mOverflow == Overflow.ShrinkContent && !fits)
				{
					if (printSize > 1)
					{
						continue;
					}
					break;
				}

				if (mOverflow == Overflow.ResizeFreely)
				{
					mCalculatedSize = NGUITextProcessor.CalculatePrintedSize(mWrappedText, mEditingOffset);

					// Size follows the measured text, not below minWidth or minHeight nor above a
					// set maximum, and odd results are bumped to the next even number. Example:
					// 101.4 by 37 becomes 102 by 38.
					mWidth  = Mathf.Max(minWidth, Mathf.RoundToInt(mCalculatedSize.x));
					if (mMaxWidth > 0)
                    {
						mWidth = Mathf.Min(mMaxWidth, mWidth);
					}

					mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mCalculatedSize.y));
					if (mMaxHeight > 0)
                    {
						mHeight = Mathf.Min(mMaxHeight,  mHeight);
					}

					if ((mWidth & 1) == 1) ++mWidth;
					if ((mHeight & 1) == 1) ++mHeight;
				}
				else if (mOverflow == Overflow.ResizeHeight)
				{
					mCalculatedSize = NGUITextProcessor.CalculatePrintedSize(mWrappedText, mEditingOffset);

					mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mCalculatedSize.y));
					if (mMaxHeight > 0)
                    {
						mHeight = Mathf.Min(mMaxHeight, mHeight);
					}

					if ((mHeight & 1) == 1) ++mHeight;
				}
                else
				{   
					// The replacement is used only when not editing, the text did not fit, a
					// replacement is set and there is more than one symbol.
					bool segmentedOverflowReplacement = !mSelected && !fits && !string.IsNullOrEmpty(mOverflowReplacement) && mWrappedText.size > 1;
					if (segmentedOverflowReplacement)
					{
						UIString newOverflowString = new UIString(mOverflowReplacement, mEncoding, mEncodingVikings);
						BetterList<UISymbolInfo> extendedSymbols = new BetterList<UISymbolInfo>();

						// Word-wrap mode cuts the already wrapped symbols from the end: back over
						// trailing spaces and newlines, cut there, append the replacement and
						// rewrap; if that still overflows, back up to the previous wrap point and
						// try again. If this runs down to the start, a second pass shortens symbol
						// by symbol from the last cut tried.
						if (mWordWrapReplacement)
						{
							extendedSymbols.Prepare(mWrappedText.size + newOverflowString.Symbols.size);
							extendedSymbols.AddRange(mWrappedText);

							mFinalString = mParsedText.PrintedString + newOverflowString.PrintedString;
							NGUITextProcessor.Prepare(mFinalString);


							int startChar = extendedSymbols.size - 1;
							int fixStart = startChar;
							do {
								UISymbolInfo symbol;
								// Backs over spaces and newlines so the replacement follows the
								// last visible character, stopping near the start of the list.
								while ((symbol = extendedSymbols[--startChar]).Character == ' ' || symbol.Character == '\n')
								{
									if (startChar <= 1)
										break;
								}

								extendedSymbols.size = startChar + 1;
								extendedSymbols.AddRange(newOverflowString.Symbols);

								fits = NGUITextProcessor.WrapText(extendedSymbols, mWrappedText);

								fixStart = startChar + 1;

								// Moves the cut back to the nearest wrap point before trying
								// again.
								if (!fits)
								{
									while (!extendedSymbols[startChar].CanWrap)
                                    {
										if (--startChar <= 1)
                                        {
											break;
                                        }
                                    }
								}

							} while (!fits && startChar > 1);

							// Fallback when no wrap point gave a fit: rebuild from the latest wrap
							// and cut one symbol shorter on each try until it fits.
							if (!fits && startChar < 2)
							{
								extendedSymbols.size = 0;
								extendedSymbols.AddRange(mWrappedText);

								startChar = fixStart;
								do {
									extendedSymbols.size = startChar;
									extendedSymbols.AddRange(newOverflowString.Symbols);

									fits = NGUITextProcessor.WrapText(extendedSymbols, mWrappedText);

									if (fits)
										break;
								} while (startChar-- > 1);
							}
						}
						else 
						{
							// Without word wrapping the cut is made on the unwrapped parsed
							// symbols, one symbol shorter each try, until text plus replacement
							// fits or the start is reached.
							extendedSymbols.Prepare(mParsedText.Symbols.size + newOverflowString.Symbols.size);
							extendedSymbols.AddRange(mParsedText.Symbols);

							mFinalString = mParsedText.PrintedString + newOverflowString.PrintedString;
							NGUITextProcessor.Prepare(mFinalString);

							int startChar = extendedSymbols.size - 1;
							do {
								extendedSymbols.size = startChar;
								extendedSymbols.AddRange(newOverflowString.Symbols);

								fits = NGUITextProcessor.WrapText(extendedSymbols, mWrappedText);

								if (fits)
									break;
							} while (startChar-- > 1);
						}
					}

					// Measured after the final wrap, so any replacement is included.
					mCalculatedSize = NGUITextProcessor.CalculatePrintedSize(mWrappedText, mEditingOffset);
				}
				break;
			}

			// Alignment uses mWidth, which the resizing modes have just updated.
			NGUITextProcessor.Align(mWrappedText, mWidth);
		}
		else 
		{
			mWrappedText.Clear();
			mScale = 1f;
		}

		// Keeps a box collider in step with the new size when that option is on.
		if (autoResizeBoxCollider) ResizeCollider();
	}

	/// <summary>
	/// Returns the Coord of the symbol under a world point, rewrapping first if a change is
	/// pending.
	/// </summary>
	public Point GetPointAtPosition(Vector3 worldPos)
	{
		if (shouldBeProcessed) ProcessText();

		int cursor = FindCursorPositionMiddle(worldPos);

		return mWrappedText[cursor].Coord;
	}

	/// <summary>
	/// Make the label pixel-perfect on the listener's screen. It's not possible to do it
	/// in the editor as there is no way to know the exact pixel density, which depends on
	/// the aspect ratio of the device that will actually be displaying the text.
	/// </summary>

	public override void MakePixelPerfect()
	{
		// Rounds the position, resets scale, then sizes the label to its text. ResizeFreely takes
		// the natural size; other modes wrap once as ShrinkContent in a 100000 area (keeping the
		// width for ResizeHeight), take the larger of the old and measured size, and restore
		// mOverflow.
		if (trueTypeFont != null)
		{
			Vector3 pos = cachedTransform.localPosition;
			pos.x = Mathf.RoundToInt(pos.x);
			pos.y = Mathf.RoundToInt(pos.y);
			pos.z = Mathf.RoundToInt(pos.z);
			cachedTransform.localPosition = pos;
			cachedTransform.localScale = Vector3.one;

			if (mOverflow == Overflow.ResizeFreely)
			{
				AssumeNaturalSize();
			}
			else
			{
				int minx = width;
				int miny = height;

				// The mode is switched only for this one wrap, so the first attempt fits at full
				// size instead of shrinking.
				Overflow offs = mOverflow;

				if (mOverflow != Overflow.ResizeHeight)
					mWidth = 100000;
				
				mHeight = 100000;

				mOverflow = Overflow.ShrinkContent;
				ProcessText();
				mOverflow = offs;

				int nx = Mathf.RoundToInt(mCalculatedSize.x);
				int ny = Mathf.RoundToInt(mCalculatedSize.y);

				nx = Mathf.Max(nx, minWidth);
				ny = Mathf.Max(ny, minHeight);

				mWidth = Mathf.Max(minx, nx);
				mHeight = Mathf.Max(miny, ny);

				MarkAsChanged();
			}
		}
		else 
		{
			base.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Resize the widget's side
	/// </summary>
	public void AssumeNaturalSize()
	{
		// Wraps in a 100000 square so the label's bounds practically never force wrapping or
		// shrinking, then takes the measured size, bumped up to even numbers.
		if (trueTypeFont != null)
		{
			mWidth = 100000;
			mHeight = 100000;
			ProcessText();

			mWidth = Mathf.RoundToInt(mCalculatedSize.x);
			mHeight = Mathf.RoundToInt(mCalculatedSize.y);

			if ((mWidth & 1) == 1) ++mWidth;
			if ((mHeight & 1) == 1) ++mHeight;

			MarkAsChanged();
		}
	}

	/// <summary>
	/// Retrieves the index of the closest cursor location.
	/// </summary>
	/// <param name="worldPos">point in world coordinates that should belong to location space of current label</param>
	public int GetCharacterIndexAtPosition(Vector3 worldPos)
	{
		Vector2 localPos = (Vector2)cachedTransform.InverseTransformPoint(worldPos);
		return GetCharacterIndexAtPosition(localPos);
	}

	/// <summary>
	/// Converts widget space into the processor's layout space: removes the pivot offset, shifts y
	/// by half of mPrintedSize and adds the editing scroll, so hit tests match what OnFill drew.
	/// </summary>
	public virtual int GetCharacterIndexAtPosition (Vector2 localPos)
	{
		localPos -= GetInputOffset();
		localPos.y += mPrintedSize / 2f;
		
		return NGUITextProcessor.GetCharacterIndexAtPosition(mWrappedText, localPos + mEditingOffset);
	}

	public int GetCharacterUnderPosition (Vector3 worldPos)
	{
		Vector2 localPos = (Vector2)cachedTransform.InverseTransformPoint(worldPos);
		return GetCharacterUnderPosition(localPos);
	}

	/// <summary>
	/// Returns the code point of the symbol at the point, not its index; the list must not be
	/// empty.
	/// </summary>
	public virtual int GetCharacterUnderPosition (Vector2 localPos)
	{
		localPos -= GetInputOffset();
		localPos.y += mPrintedSize / 2f;

		int index = NGUITextProcessor.GetCharacterIndexUnderPosition(mWrappedText, localPos + mEditingOffset);

		return mWrappedText[index].Character;
	}

	/// <summary>
	/// Retrieves the index of the closest cursor location that comes after text.
	/// </summary>
	/// <param name="worldPos">point in world coordinates that should belong to location space of current label</param>
	public int GetCharacterIndexUnderPosition(Vector3 worldPos)
	{
		Vector2 localPos = (Vector2)cachedTransform.InverseTransformPoint(worldPos);
		return GetCharacterIndexUnderPosition(localPos);
	}
	
	public virtual int GetCharacterIndexUnderPosition(Vector2 localPos)
	{
		localPos -= GetInputOffset();
		localPos.y += mPrintedSize / 2f;

		return NGUITextProcessor.GetCharacterIndexUnderPosition(mWrappedText, localPos + mEditingOffset);
	}

	/// <summary>
	/// Same offset ApplyOffset adds to drawn vertices, so hit tests can undo it. x moves left by
	/// the pivot's fraction of mWidth; y is mHeight for pivotOffset.y 0 and 0 for 1, plus a share
	/// of the gap when the text is shorter. Example: centre pivot, width 200, height 100, text 40
	/// tall gives x = -100, y = 50 - 30 = 20.
	/// </summary>
	protected Vector2 GetInputOffset()
	{
		Vector2 v = pivotOffset;
		
		float x = Mathf.Lerp(0f, -mWidth, v.x);

		float y = 0;
		if (mCalculatedSize.y < mHeight)
		{
			y = Mathf.Lerp(mHeight, 0f, v.y) + Mathf.Lerp(mCalculatedSize.y - mHeight, 0f, v.y);
		}
		else
		{
			y = Mathf.Lerp(mHeight, 0f, v.y);
		}

		return new Vector2(Mathf.Round(x), Mathf.Round(y));
	}

	/// <summary>
	/// Final stage of the printing operation. Applies the offset, pivot, gradient and effects.
	/// </summary>
	
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		// Writes the label's glyph quads into the panel buffers: reserves 4 vertices per symbol
		// times the effect factor, prints (routing emoji into the helper's geometry when a set
		// exists), shifts new vertices by the pivot offset, adds effect copies and refreshes caret
		// and highlight. mFilling stops UpdateUV from patching meanwhile.
		if (!isValid) return;

		mChanged = false;
		
		if (shouldBeProcessed) ProcessText(false);

		// With nothing to print, an edited label still needs its caret, and leftover emoji
		// geometry is cleared.
		if (mWrappedText.size == 0)
        {
			if (mSelected)
            {
				FillSelection();
			}
			if (mEmojiHelper != null)
			{
				mEmojiHelper.Geometry.Clear();
			}
			return;
		}

		mFilling = true;

		int verticesCount = verts.size;

        NGUITextProcessor.areaWidth = mWidth;
        NGUITextProcessor.areaHeight = mHeight;

		// Four vertices per symbol. Example: 10 symbols with Outline reserve 40 × 5 = 200.
		int amount = mWrappedText.size * 4;
		if (effectStyle != Effect.None)
		{
			switch(effectStyle)
			{
				case Effect.Glow:
					amount *= 9;
					break;
					
				case Effect.Outline:
					amount *= 5;
					break;
					
				default:
					amount *= 2;
					break;
			}
		}

		verts.Prepare(amount);
		uvs.Prepare(amount);
		cols.Prepare(amount);

		// Without an emoji set, any existing helper is destroyed and no emoji buffers are passed
		// to Print.
		if (mEmojiSet == null)
		{ 
			if (mEmojiHelper != null)
			{
				Destroy(mEmojiHelper.gameObject);
			}
			NGUITextProcessor.Print(mWrappedText, verts, uvs, cols, null, null, null, mEditingOffset);
		}
		else
		{
			if (mEmojiHelper == null)
			{ 
				GameObject go = new GameObject("Emoji");
				mEmojiHelper = go.AddComponent<UILabelBaseEmojiHelper>();
				mEmojiHelper.mIgnoreRect = true;
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
				go.layer = gameObject.layer;
			}
			mEmojiHelper.depth = depth + 1;
			mEmojiHelper.EmojiSet = mEmojiSet;
			mEmojiHelper.color = color;
			mEmojiHelper.MarkAsChanged();
			mEmojiHelper.pivot = pivot;
			mEmojiHelper.cachedTransform.localPosition = Vector3.zero;

			UIGeometry geometry = mEmojiHelper.Geometry;
			geometry.Clear();

			// Emoji vertices go into the helper's own geometry and get the same pivot shift as the
			// text.
			NGUITextProcessor.Print(mWrappedText, verts, uvs, cols, geometry.verts, geometry.uvs, geometry.cols, mEditingOffset);
			ApplyOffset(geometry.verts, 0);
		}

		// Only vertices added by this fill are shifted; anything already in the buffers keeps its
		// place.
		ApplyOffset(verts, verticesCount);

		if (effectStyle != Effect.None)
		{
			int originSize = verts.size;
			Vector2 effect = new Vector2(mEffectDistance.x, mEffectDistance.y);

			// Glow uses four diagonal copies at full alpha and four axis-aligned copies one pixel
			// further out at mGlowAlphaFactor alpha. Outline uses the three diagonals here plus
			// (x, -y) below; Shadow uses only (x, -y). Example: distance (1, 1) puts the shadow at
			// (1, -1).
			if (effectStyle == Effect.Glow)
			{
				ApplyShadow(verts, uvs, cols, originSize, effect.x, -effect.y, -1f);
				ApplyShadow(verts, uvs, cols, originSize, -effect.x, effect.y, -1f);
				ApplyShadow(verts, uvs, cols, originSize, effect.x, effect.y, -1f);
				ApplyShadow(verts, uvs, cols, originSize, -effect.x, -effect.y, -1f);

				ApplyShadow(verts, uvs, cols, originSize, 0f, -effect.y - 1f, mGlowAlphaFactor);
				ApplyShadow(verts, uvs, cols, originSize, 0f, effect.y + 1f, mGlowAlphaFactor);
				ApplyShadow(verts, uvs, cols, originSize, -effect.x - 1f, 0f, mGlowAlphaFactor);
				ApplyShadow(verts, uvs, cols, originSize, effect.x + 1f, 0f, mGlowAlphaFactor);
			}
			else if (effectStyle == Effect.Outline)
			{
				ApplyShadow(verts, uvs, cols, originSize, -effect.x, effect.y, -1);
				ApplyShadow(verts, uvs, cols, originSize, effect.x, effect.y, -1);

				ApplyShadow(verts, uvs, cols, originSize, -effect.x, -effect.y, -1);
			}

			if (effectStyle != Effect.Glow)
				ApplyShadow(verts, uvs, cols, originSize, effect.x, -effect.y, -1);
		}

		// Caret and highlight are rebuilt on each fill while editing, so they follow the new
		// layout and the blink state.
		if (mSelected) FillSelection();

		mFilling = false;
	}

	/// <summary>
	/// Apply an offset to the vertices added since the specified start.
	/// </summary>

	protected void ApplyOffset (BetterList<Vector3> verts, int start)
	{
		// Must stay in step with GetInputOffset, which hit testing and caret placement use to undo
		// this shift.
		Vector2 po = pivotOffset;

		float x = Mathf.Lerp(0f, -mWidth, po.x);

		float y = 0;
		if (mCalculatedSize.y < mHeight)
		{
			y = Mathf.Lerp(mHeight, 0f, po.y) + Mathf.Lerp(mCalculatedSize.y - mHeight, 0f, po.y);
		}
		else
		{
			y = Mathf.Lerp(mHeight, 0f, po.y);
		}

		// Round the vertices
		x = Mathf.Round(x);
		y = Mathf.Round(y);

		for (int i = start; i < verts.size; ++i)
		{
			verts.buffer[i].x += x;
			verts.buffer[i].y += y;
		}
	}

	/// <summary>
	/// Like the ApplyOffset offset, but always adds the text-height term, even when the text is
	/// taller than the label.
	/// </summary>
	protected Vector2 GetOffset()
	{
		Vector2 po = pivotOffset;

		float x = Mathf.Lerp(0f, -mWidth, po.x);
		float y = Mathf.Lerp(mHeight, 0f, po.y) + Mathf.Lerp(mCalculatedSize.y - mHeight, 0f, po.y);

		return new Vector2(Mathf.Round(x), Mathf.Round(y));
	}

	/// <summary>
	/// Shadows are applied as shifted copies.
	/// </summary>

	void ApplyShadow (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, int originSize, float x, float y, float shadowAlpha = -1)
	{
		// shadowAlpha below 0 means use the widget alpha; the effect colour's alpha is multiplied
		// by it.
		Color c = mEffectColor;
		if (shadowAlpha < 0) shadowAlpha = alpha;
		c.a *= shadowAlpha;

		Color32 col = c;

		// Works on the last originSize vertices: each one is appended unchanged, then the original
		// slot is shifted and recoloured. The untouched text therefore always ends up last and is
		// drawn over every shadow, and the next call copies that same last block again.
		int fromIndex = verts.size - originSize;

        for (int i = verts.size, j = fromIndex; j < i; ++j)
		{
			verts.Add(verts.buffer[j]);
			uvs.Add(uvs.buffer[j]);
			cols.Add(cols.buffer[j]);
			
			Vector3 verticle = verts.buffer[j];

			verticle.x += x;
			verticle.y += y;

			verts.buffer[j] = verticle;
			cols.buffer[j] = col;
		}
	}

	[HideInInspector][SerializeField] UILabelBaseEmojiHelper mEmojiHelper;

    #endregion UILabel

    #region NGUIText

    /// <summary>
    /// Copies layout and style settings into the processor. fontSize and fontScale come from
    /// mPrintedSize and mScale, which ProcessText resets just before, and the rect comes from
    /// mWidth and mHeight, which ProcessText then overrides for the unbounded modes.
    /// </summary>
    void SetupNGUITextProcessor()
    {
        Font fnt = trueTypeFont;
        bool isDynamic = fnt != null;

        // Font size (height of the letters, in pixels)
        NGUIText textProcessor = NGUITextProcessor;

        textProcessor.EmojiSet = mEmojiSet;

        textProcessor.fontSize = mPrintedSize;

        // Used by the dynamic fonts
        textProcessor.fontStyle = mFontStyle;

        // Text that fits the area
        textProcessor.rectWidth = mWidth;
        textProcessor.rectHeight = mHeight;

        // Gradient mode
        textProcessor.gradient = mApplyGradient;
        textProcessor.gradientTop = mGradientTop;
        textProcessor.gradientBottom = mGradientBottom;

        // Encoding (the way the font texture is stored)
        textProcessor.premultiply = mPremultiply;

        // Max number of lines to fit within the label's area
        textProcessor.maxLines = mMaxLineCount;

        // Horizontal spacing adjustment
        textProcessor.spacingX = mSpacingX;

        // Vertical spacing adjustment
        textProcessor.spacingY = mSpacingY;

        // Sanity check
        textProcessor.fontScale = mScale;
    }

    /// <summary>
    /// The tint is the widget colour with alpha forced to 1; alpha is applied elsewhere, through
    /// the effect colours and overlays.
    /// </summary>
    void UpdateNGUIText ()
    {       
        // Set all the properties
        Color c = color;
        c.a = 1f;

        NGUITextProcessor.tint = c;

        Font fnt = trueTypeFont;
        bool isDynamic = fnt != null;

        SetupNGUITextProcessor();

        NGUIText textProcessor = NGUITextProcessor;

        textProcessor.dynamicFont = fnt;

        textProcessor.pixelDensity = 0.5f;

        // Print the text into the buffers
        if (alignment == NGUIText.Alignment.Automatic)
        {
            // Automatic alignment follows the pivot's horizontal side: left pivots align left,
            // right pivots align right, all others centre.
            Pivot p = pivot;

            if (p == Pivot.Left || p == Pivot.TopLeft || p == Pivot.BottomLeft)
            {
                textProcessor.alignment = NGUIText.Alignment.Left;
            }
            else if (p == Pivot.Right || p == Pivot.TopRight || p == Pivot.BottomRight)
            {
                textProcessor.alignment = NGUIText.Alignment.Right;
            }
            else
            {
                textProcessor.alignment = NGUIText.Alignment.Center;
            }
        }
        else
        {
            textProcessor.alignment = alignment;
        }
    }

    #endregion NGUIText

    /// <summary>
    /// Layout position of a wrapped symbol, without the pivot or editing offsets; returns zero when
    /// there is no font or the index is out of range.
    /// </summary>
    public Vector2 GetCharPosition(int index)
    {
        if (!isValid)
            return Vector2.zero;
        if (index < 0 || index >= mWrappedText.size)
        {
            return Vector2.zero;
        }

        return mWrappedText[index].Position;
    }
}
