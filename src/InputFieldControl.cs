/*
 * Provides a chat-style text input with an add-mark button and a send button, and keeps its layout
 * in step with the text's height and the on-screen keyboard. CreateControls finds the background,
 * input, label and the two buttons under the prefab's "Tiles" node, then calls CheckState once to
 * record the starting sizes. After that, each FrameUpdate runs CheckState, which resizes the
 * background and re-anchors the buttons when the label height changes. When either that height or
 * the keyboard-inclusive preferred height changes, the parent is asked to lay out again. Sending
 * raises Clicked with the trimmed text and then clears the field.
 */
using EZData;
using Object = UnityEngine.Object;

public class InputFieldControl : DynamicControl {
	/// <summary>
	/// A null or empty prefab name falls back to "InputFieldEx".
	/// </summary>
	public InputFieldControl(string prefabName = null) : base(string.IsNullOrEmpty(prefabName) ? "InputFieldEx" : prefabName) {
		CurrentText = string.Empty;
	}

	public event ParameterHandler<string> Clicked;
	public event EmptyHandler AddMarkClicked;

	private readonly Property<string> _privateCurrentTextProperty = new Property<string>();
	public Property<string> CurrentTextProperty {
		get { return _privateCurrentTextProperty; }
	}

	public string CurrentText {
		get { return CurrentTextProperty.GetValue(); }
		set { CurrentTextProperty.SetValue(value); }
	}

	public void AddMarkClick() {
		if (AddMarkClicked != null) {
			AddMarkClicked.Invoke();
		}
	}

	/// <summary>
	/// The text is cleared even when nothing is subscribed, so a send always empties the field.
	/// </summary>
	public virtual void SendClicked() {
		if (Clicked != null) {
			Clicked.Invoke(CurrentText.Trim());
		}

		CurrentText = string.Empty;
	}

	private bool IsScrollRequired {
		get { return _label.height > _label.lineHeight * LineCount; }
	}

	protected UIWidget _background;

	private UIInputEx _input;
	private UILabelEx _label;
	private UIWidget _plusButton;
	private UIWidget _sendButton;

	private int _lastLabelHeight;
	private int _lastKeyboardHeight;

	/// <summary>
	/// Caps the label height at LineCount lines so the background stops growing. With lineHeight 20
	/// and LineCount 5 the cap is 100, so a 140-high label yields 100. A zero lineHeight would make
	/// the cap zero, so the raw height is returned instead.
	/// </summary>
	protected int LabelHeight {
		get {
			var labelHeight = _label.height;
			return UnityEngine.Mathf.Approximately(_label.lineHeight, 0f)
				? labelHeight
				: (int)UnityEngine.Mathf.Min(labelHeight, _label.lineHeight * LineCount);
		}
	}

	public virtual int LineCount {
		get { return 5; }
	}

	/// <summary>
	/// The background height plus the keyboard height divided by the panel scale, so the control
	/// grows to sit above the keyboard.
	/// </summary>
	public override Point PreferableSize {
		get {
			var height = _background.height + (int)(KeyboardWrapper.Instance.KeyboardHeight / PanelManager.Instance.Scale);
			return new Point(0, height, 0);
		}
	}

	public int CharacterLimit {
		get { return _input != null ? _input.characterLimit : 0; }
	}

	public override void Clean() {
		base.Clean();
		KeyboardWrapper.Instance.Hide();
	}

	/// <summary>
	/// Wraps the point's coordinates and its UI label as " [mp=X:Y:Z]label[/mp] ", padded with a
	/// space on each side, and inserts it into the input. Nothing happens before CreateControls has
	/// found the input.
	/// </summary>
	public void AddMark(Point p) {
		if (!_input) {
			return;
		}

		var markText = string.Format(" [mp={0}:{1}:{2}]{3}[/mp] ", p.X, p.Y, p.Z, Helper.CoordToUIString(p));
		_input.Insert(markText, false);
	}

	public void Deactivate() {
		if (_input) {
			_input.OnDeselectEvent(false);
		}
	}

	protected override void CreateControls() {
		base.CreateControls();

		// Takes the first UIWidget under Tiles/Background, inactive ones included, and the first
		// UIInputEx in the whole control. The label must sit on the same GameObject as the input.
		_background = UIWidget.transform.Find("Tiles/Background").GetComponentsInChildren<UIWidget>(true)[0];
		_input = UIWidget.GetComponentsInChildren<UIInputEx>(true)[0];
		_label = _input.GetComponent<UILabelEx>();

		_plusButton = UIWidget.transform.Find("Tiles/AddMark").GetComponent<UIWidget>();
		_sendButton = UIWidget.transform.Find("Tiles/Send").GetComponent<UIWidget>();

		// Records the starting keyboard and label heights, so later frames only react to real
		// changes.
		CheckState();
	}

	protected override void FrameUpdate() {
		base.FrameUpdate();

		var panel = ParentPanel;

		if (panel == null) {
			return;
		}

		if (!CheckState()) {
			return;
		}

		// A relayout of the parent happens only on frames where CheckState saw a change.
		Parent.Update();
	}

	protected virtual void UpdateBackgroundHeight() {
		// The 30 adds the background's extra height over the capped label height.
		_background.height = LabelHeight + 30;
	}

	/// <summary>
	/// PreferableSize is read before the background is resized here, so a label-driven resize shows
	/// up as a size change again on the next frame. That change triggers a second parent relayout.
	/// </summary>
	private bool CheckState() {
		var result = false;
		var size = PreferableSize;

		if (size.Y != _lastKeyboardHeight) {
			_lastKeyboardHeight = size.Y;

			result = true;
		}

		if (_label != null && _label.height != _lastLabelHeight) {
			CoreBase.Log("CheckState: last height {0}, height {1}, label height {2}", _lastLabelHeight, _label.height, LabelHeight);
			_lastLabelHeight = _label.height;
			UpdateBackgroundHeight();

			result = true;
			_plusButton.UpdateAnchors();
			_sendButton.UpdateAnchors();
		}

		return result;
	}

	protected override void SetWeakVisible(bool visible) {
		base.SetWeakVisible(visible);

		// Hiding the control drops input focus so typing does not go to an invisible field.
		if (visible == false) {
			Deactivate();
		}
	}
}
