/*
 * Backs a dialog where the player types X and Y map coordinates and jumps to that point. Each
 * value the view shows lives in an EZData Property, and a plain property wraps its GetValue and
 * SetValue. UpdateControls fills the texts, resets the error flags and subscribes to keyboard
 * visibility, and Clean undoes that subscription. The keyboard handler and the two ClearInput
 * methods decide which input's selection frame is shown. RightBtnClick checks both entries and
 * shows one message on failure; otherwise it hands a Point to the kingdom manager to navigate.
 */
using EZData;
using System;

public class GoToPositionBlock : DialogControl
{
	#region Controls

	public GoToPositionBlock()
		: base("World/GoToPositionBlock")
	{
	}

	#endregion

	#region TitleProperty

	private readonly Property<string> _privateTitleProperty = new Property<string>();

	public Property<string> TitleProperty
	{
		get { return _privateTitleProperty; }
	}

	public string Title
	{
		get { return TitleProperty.GetValue(); }
		set { TitleProperty.SetValue(value); }
	}

	#endregion

	#region WrongXProperty

	/// <summary>
	/// RightBtnClick resets this to true and sets it to false only when the X entry fails, so false
	/// marks the bad field.
	/// </summary>
	private readonly Property<bool> _privateWrongXProperty = new Property<bool>();

	public Property<bool> WrongXProperty
	{
		get { return _privateWrongXProperty; }
	}

	public bool WrongX
	{
		get { return WrongXProperty.GetValue(); }
		set { WrongXProperty.SetValue(value); }
	}

	#endregion

	#region WrongYProperty

	/// <summary>
	/// Same as WrongX, for the Y entry.
	/// </summary>
	private readonly Property<bool> _privateWrongYProperty = new Property<bool>();

	public Property<bool> WrongYProperty
	{
		get { return _privateWrongYProperty; }
	}

	public bool WrongY
	{
		get { return WrongYProperty.GetValue(); }
		set { WrongYProperty.SetValue(value); }
	}

	#endregion

	#region PositionXProperty

	/// <summary>
	/// Raw text from the X input. It stays a string so empty input and a lone minus sign can be
	/// checked before parsing.
	/// </summary>
	private readonly Property<string> _privatePositionXProperty = new Property<string>();

	public Property<string> PositionXProperty
	{
		get { return _privatePositionXProperty; }
	}

	public string PositionX
	{
		get { return PositionXProperty.GetValue(); }
		set { PositionXProperty.SetValue(value); }
	}

	#endregion

	#region PositionYProperty

	private readonly Property<string> _privatePositionYProperty = new Property<string>();

	public Property<string> PositionYProperty
	{
		get { return _privatePositionYProperty; }
	}

	public string PositionY
	{
		get { return PositionYProperty.GetValue(); }
		set { PositionYProperty.SetValue(value); }
	}

	#endregion

	#region MessageIsVisibleProperty

	private readonly Property<bool> _privateMessageIsVisibleProperty = new Property<bool>();

	public Property<bool> MessageIsVisibleProperty
	{
		get { return _privateMessageIsVisibleProperty; }
	}

	public bool MessageIsVisible
	{
		get { return MessageIsVisibleProperty.GetValue(); }
		set { MessageIsVisibleProperty.SetValue(value); }
	}

	#endregion

	#region MessageLabelProperty

	private readonly Property<string> _privateMessageLabelProperty = new Property<string>();

	public Property<string> MessageLabelProperty
	{
		get { return _privateMessageLabelProperty; }
	}

	public string MessageLabel
	{
		get { return MessageLabelProperty.GetValue(); }
		set { MessageLabelProperty.SetValue(value); }
	}

	#endregion

	#region LeftTextProperty

	private readonly Property<string> _privateLeftTextProperty = new Property<string>();

	public Property<string> LeftTextProperty
	{
		get { return _privateLeftTextProperty; }
	}

	public string LeftText
	{
		get { return LeftTextProperty.GetValue(); }
		set { LeftTextProperty.SetValue(value); }
	}

	#endregion

	#region RightTextProperty

	private readonly Property<string> _privateRightTextProperty = new Property<string>();

	public Property<string> RightTextProperty
	{
		get { return _privateRightTextProperty; }
	}

	public string RightText
	{
		get { return RightTextProperty.GetValue(); }
		set { RightTextProperty.SetValue(value); }
	}

	#endregion

	#region SelectionFrameVisibleXProperty

	/// <summary>
	/// ClearInputX or ClearInputY turns on one of the two selection frames and turns the other off;
	/// both go off when the keyboard hides.
	/// </summary>
	private readonly Property<bool> _privateSelectionFrameVisibleXProperty = new Property<bool>();

	public Property<bool> SelectionFrameVisibleXProperty
	{
		get { return _privateSelectionFrameVisibleXProperty; }
	}

	public bool SelectionFrameVisibleX
	{
		get { return SelectionFrameVisibleXProperty.GetValue(); }
		set { SelectionFrameVisibleXProperty.SetValue(value); }
	}

	#endregion

	#region SelectionFrameVisibleYProperty

	private readonly Property<bool> _privateSelectionFrameVisibleYProperty = new Property<bool>();

	public Property<bool> SelectionFrameVisibleYProperty
	{
		get { return _privateSelectionFrameVisibleYProperty; }
	}

	public bool SelectionFrameVisibleY
	{
		get { return SelectionFrameVisibleYProperty.GetValue(); }
		set { SelectionFrameVisibleYProperty.SetValue(value); }
	}

	#endregion

	/// <summary>
	/// Sets the localized title and button texts, and starts with both fields unflagged and the
	/// message hidden. This is the same state RightBtnClick resets to on each press.
	/// </summary>
	protected override void UpdateControls()
	{
		base.UpdateControls();
		Title = Language.Bookmarks_Dialog.EnterCoordinates;

		WrongX = true;
		WrongY = true;
		MessageIsVisible = false;

		LeftText = Language.Common.Cancel;
		RightText = Language.Common.GoTo;

		// Clean removes this same handler; without that, the singleton keeps a reference to a
		// closed dialog and keeps calling it.
		KeyboardWrapper.Instance.VisibleChanged += InstanceOnVisibleChanged;
	}

	public override void Clean()
	{
		base.Clean();
		KeyboardWrapper.Instance.VisibleChanged -= InstanceOnVisibleChanged;
	}

	void InstanceOnVisibleChanged(bool b)
	{
		// Only hiding matters: showing the keyboard leaves the frames as ClearInputX or
		// ClearInputY set them.
		if (!b)
		{
			SelectionFrameVisibleX = false;
			SelectionFrameVisibleY = false;
		}
	}

	/// <summary>
	/// Empties X and moves the highlight to the X field, switching the Y frame off.
	/// </summary>
	public void ClearInputX()
	{
		PositionX = string.Empty;
		SelectionFrameVisibleX = true;
		SelectionFrameVisibleY = false;
	}

	public void ClearInputY()
	{
		PositionY = string.Empty;
		SelectionFrameVisibleX = false;
		SelectionFrameVisibleY = true;
	}

	public void LeftBtnClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
		// Cancel closes every open panel, not just this dialog.
		PanelManager.CloseAll();
	}

	/// <summary>
	/// Both entries are checked on every press, so both can be flagged at once, and either check
	/// writes the same message text. Sound and navigation only happen after both pass.
	/// </summary>
	public virtual void RightBtnClick()
	{
		WrongX = true;
		WrongY = true;
		MessageIsVisible = false;
		bool hasErrors = false;

		// The empty check and the lone minus check come first, so Int32.Parse is reached only
		// after they pass. Example: if MAX_MAP_X_COORD were 1000, "1200" is rejected and "950"
		// accepted.
		if (String.IsNullOrEmpty(PositionX) || String.Equals(PositionX, "-") || Int32.Parse(PositionX) > CoreBase.Params.MAX_MAP_X_COORD)
		{
			MessageLabel = Language.Bookmarks_Dialog.EnteredWrongCoordinates;
			WrongX = false;
			hasErrors = true;
		}

		// Runs even if X failed, so both flags reflect this press.
		if (String.IsNullOrEmpty(PositionY) || String.Equals(PositionY, "-") || Int32.Parse(PositionY) > CoreBase.Params.MAX_MAP_Y_COORD)
		{
			MessageLabel = Language.Bookmarks_Dialog.EnteredWrongCoordinates;
			WrongY = false;
			hasErrors = true;
		}

		if (hasErrors)
		{
			MessageIsVisible = true;
			return;
		}

		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);

		// Both strings have already passed the checks above; the third Point component is fixed at
		// 0.
		Point pt = new Point(Convert.ToInt32(PositionX), Convert.ToInt32(PositionY), 0);
		GoToPoint(pt);
	}

	void GoToPoint(Point pt)
	{
		CoreBase.Game.KingdomManager.NavigateToLocation(pt, false);
	}
}
