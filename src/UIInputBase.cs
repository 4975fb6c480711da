/*
 * Keeps a text value in step with a label and feeds on-screen keyboard events into that label. The
 * static selection acts as a one-holder lock. ShowKeyboard claims it, shows the platform keyboard
 * and subscribes the handlers. OnDeselectEvent or OnDestroy releases it. Key, backspace, delete,
 * arrow, composing and paste events from KeyboardWrapper become label inserts or control-key
 * calls. Update polls the label text each frame and raises onChange and Changed when it differs
 * from the stored value. Deselecting is deferred ten frames under a named wait so that a later
 * select can cancel it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[RequireComponent(typeof(UILabelBase))]
[AddComponentMenu("NGUI/UI/Input Field")]
public class UIInputBase : MonoBehaviour
{
    public bool HideMobileKeyboardInput;
    /// <summary>
    /// Placeholder text. Awake sets it from the serialized value, select clears the label if it
    /// still shows it, and deselect restores it when the label is blank.
    /// </summary>
    public string defaultText
    {
        get
        {
            return this.mDefaultText;
        }
        set
        {
            this.mDefaultText = value;
        }
    }

    /// <summary>
    /// Raised with null sender and args by the value setter and by Update polling.
    /// </summary>
    public event EventHandler Changed;

    /// <summary>
    /// Only one input holds the keyboard at a time, and ShowKeyboard returns early while any
    /// instance is stored here.
    /// </summary>
    public static UIInputBase selection { get; protected set; }

    public string value
    {
        get
        {
            return this.mValue;
        }
        set
        {
            // Assigning the same string writes nothing and fires no events. Since the label then
            // matches, Update does not fire them a second time either.
            if (this.mValue != value)
            {
                this.mValue = value;
                this.label.text = this.mValue;
                this.ExecuteOnChange();
                this.FireChanged();
            }
        }
    }

    public event EventHandler InputSelected;

    public event EventHandler InputDeselected;

    /// <summary>
    /// With select false, a composition in progress is committed through StopComposing first.
    /// ComposingTextHandler passes true, so the composition stays open.
    /// </summary>
    public void Insert(string value, bool select = false)
    {
        if (!select && this.isComposing)
        {
            this.StopComposing();
        }

        this.isComposing = false;
        if (this.label != null)
        {
            this.label.Insert(value, select);
        }
    }

    public void InsertWithSpacing(string value, bool spaceAtBegin = true, bool spaceAtEnd = true)
    {
        if (this.isComposing)
        {
            this.StopComposing();
        }

        this.isComposing = false;
        if (this.label != null)
        {
            this.label.InsertWithSpacing(value, spaceAtBegin, spaceAtEnd);
        }
    }

    /// <summary>
    /// Runs the onSubmit delegates only while the component is active.
    /// </summary>
    public void Submit()
    {
        if (NGUITools.GetActive(this))
        {
            this.mValue = this.value;
            EventDelegate.Execute(this.onSubmit);
        }
    }

    protected void ExecuteOnChange()
    {
        EventDelegate.Execute(this.onChange);
    }

    /// <summary>
    /// Serialized value. Awake copies its initial content into defaultText.
    /// </summary>
    [SerializeField, HideInInspector]
    protected string mValue;

    private string mComposingText;
    protected string mDefaultText = string.Empty;
    protected Color mDefaultColor = Color.white;
    protected bool mDoInit = true;
    public UILabelBase label;
    public InputType inputType;
    public KeyboardType keyboardType;
    public bool forceDisableSuggestion;
    private bool isSelected;
    private bool isComposing;
    private int composingPos;

    public Color activeTextColor = Color.white;

    public Color caretColor = new Color(1f, 1f, 1f, 0.8f);

    public Color selectionColor = new Color(1f, 0.8745098f, 0.5529412f, 0.5f);
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    public List<EventDelegate> onChange = new List<EventDelegate>();

    public UILabelBase.Validation validation;

    public int characterLimit;

    /// <summary>
    /// Without a label the component logs and destroys itself. Otherwise limit, validation and
    /// colours are pushed to the label here only, so later changes to these fields are not copied.
    /// </summary>
    private void Awake()
    {
        if (this.label == null)
        {
            Debug.LogError("Label must be assigned");
            Destroy(this);
            return;
        }

        this.defaultText = this.mValue;
        this.label.characterLimit = this.characterLimit;
        this.label.validation = this.validation;

        this.label.highlightColor = this.selectionColor;
        this.label.carnageColor = this.caretColor;
    }

    /// <summary>
    /// Releases the static selection so that a destroyed field cannot keep every other field from
    /// showing the keyboard.
    /// </summary>
    private void OnDestroy()
    {
        if (UIInputBase.selection == this)
        {
            HideKeyboard();
            UIInputBase.selection = null;
            this.isSelected = false;
        }
    }

    /// <summary>
    /// Selecting cancels any pending deferred deselect and weakly deselects the previous holder.
    /// That unsubscribes it without hiding the keyboard. Deselecting is scheduled 10 frames later
    /// under the same key.
    /// </summary>
    protected virtual void OnSelect(bool select)
    {
        if (this.label == null)
        {
            return;
        }

        if (select)
        {
            Helper.StopWait("UIInputExDeselect");
            if (UIInputBase.selection != null && UIInputBase.selection != this)
            {
                UIInputBase.selection.OnDeselectEvent(true);
            }

            OnSelectEvent();
        }
        else
        {
            Helper.WaitFrame(10, () => OnDeselectEvent(), "UIInputExDeselect");
        }
    }

    public void OnSelectEvent()
    {
        if (label.text == this.defaultText)
        {
            label.text = string.Empty;
        }

        // On Android, iPhone and the Windows editor the keyboard is shown and the label selected
        // without a position. Other platforms place the caret at the touch point.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            ShowKeyboard();
            label.Select();
        }
        else label.Select(GetTouchPosition());

        if (this.InputSelected != null)
        {
            this.InputSelected(null, null);
        }
    }

    /// <summary>
    /// A weak deselect only detaches the handlers and leaves the keyboard visible. A field that is
    /// not the holder still deselects its label and may restore the default text.
    /// </summary>
    public void OnDeselectEvent(bool weak = false)
    {
        CoreBase.LogWarning("UIInputBase.OnDeselectEvent=" + (UIInputBase.selection == this));
        if (UIInputBase.selection == this)
        {
            if (weak)
            {
                UnsubscribeKeyboard();
            }
            else
            {
                HideKeyboard();
            }

            UIInputBase.selection = null;
        }

        this.label.Deselect();

        // set default text if the field has no user text
        if (string.IsNullOrEmpty(this.label.text.Trim()))
        {
            this.label.text = this.defaultText;
        }

        if (this.InputDeselected != null)
        {
            this.InputDeselected(null, null);
        }
    }

    /// <summary>
    /// Arrow keys commit any composition before the caret moves. Backspace and delete pass through
    /// unchanged. Every key is forwarded to the label and its result returned.
    /// </summary>
    private bool ProcessControlKey(KeyCode key, bool shift, bool ctrl)
    {
        switch (key)
        {
            case KeyCode.Backspace:
            case KeyCode.Delete:
                break;
            case KeyCode.UpArrow:
            case KeyCode.DownArrow:
            case KeyCode.RightArrow:
            case KeyCode.LeftArrow:
                if (this.isComposing)
                {
                    this.StopComposing();
                }

                break;
        }

        return this.label.ProcessControlKey(key, shift, ctrl);
    }

    public void OnScroll(float delta)
    {
        this.label.Scroll(delta);
    }

    public void OnDrag(Vector2 delta)
    {
        OnScroll(-delta.y);
    }

    /// <summary>
    /// Acts only for the current holder on press-down. A held Return key ignores the press.
    /// Otherwise composing ends, the wrapper is told the selection changed, and the caret moves to
    /// the touch point.
    /// </summary>
    public void OnPress(bool isPress)
    {
        CoreBase.LogWarning("UIInputBase.OnPress=" + isPress + ". isSelected=" + (UIInputBase.selection == this));
        if (UIInputBase.selection != this)
        {
            return;
        }

        if (isPress == false || this.label == null) return;
        ShowKeyboard();
        if (!this.isSelected)
        {
            return;
        }

        if (Input.GetKey(KeyCode.Return)) return;
        if (this.isComposing)
        {
            this.isComposing = false;
            KeyboardWrapper.Instance.SelectionChanged();
        }

        this.label.Select(GetTouchPosition());
    }

    /// <summary>
    /// Polling picks up edits that the keyboard handlers made directly on the label. Their onChange
    /// and Changed events fire on the next Update, not at insert time.
    /// </summary>
    private void Update()
    {
        if (this.label.Selected && !string.IsNullOrEmpty(this.mLastFrameString))
        {
            this.mLastFrameString = string.Empty;
        }

        if (this.mValue != label.text)
        {
            this.mValue = this.label.text;
            this.ExecuteOnChange();
            this.FireChanged();
        }
    }

    /// <summary>
    /// Returns Vector3.zero when the current touch id has no touch. Otherwise it converts the
    /// touch's screen position through the current UI camera.
    /// </summary>
    private Vector3 GetTouchPosition()
    {
        UICamera.MouseOrTouch touch = UICamera.GetTouch(UICamera.currentTouchID);
        if (touch == null) return Vector3.zero;
        return UICamera.currentCamera.ScreenToWorldPoint(touch.pos);
    }

    private void FireChanged()
    {
        if (this.Changed != null)
        {
            this.Changed(null, null);
        }
    }

    public bool IsSelectionAtEnd()
    {
        return this.label.IsSelectionAtEnd();
    }

    public Vector2 GetSelectionPosition()
    {
        return this.label.GetCurrentCaretPosition();
    }

    /// <summary>
    /// NumberPad shows a number pad and every other type shows a text keyboard, using the
    /// suggestion-free variants when forceDisableSuggestion is set. The final assignment syncs
    /// value to the label and fires change events if they differed.
    /// </summary>
    public void ShowKeyboard()
    {
        CoreBase.LogWarning("UIInputBase.ShowKeyboard=" + (UIInputBase.selection != null) + ". isSelected=" + (UIInputBase.selection == this));
        if (UIInputBase.selection != null)
        {
            return;
        }

        UIInputBase.selection = this;
        this.isSelected = true;
        switch (this.keyboardType)
        {
            case UIInputBase.KeyboardType.NumberPad:
                KeyboardWrapper.Instance.Show(
                    this.forceDisableSuggestion
                        ? global::KeyboardType.NumberPadDisableSuggestion
                        : global::KeyboardType.NumberPad);
                break;
            default:
                KeyboardWrapper.Instance.Show(this.forceDisableSuggestion
                    ? global::KeyboardType.TextDisableSuggestion
                    : global::KeyboardType.Text);
                break;
        }

        SubscribeKeyboard();
        this.value = label.text;
    }

    private void HideKeyboard()
    {
        CoreBase.LogWarning("UIInputBase.HideKeyboard");
        UnsubscribeKeyboard();
        KeyboardWrapper.Instance.Hide();
    }

    /// <summary>
    /// Every call adds the handlers again, and C# events invoke a delegate once per addition. Calls
    /// must therefore alternate with UnsubscribeKeyboard or each key is handled twice.
    /// </summary>
    private void SubscribeKeyboard()
    {
        KeyboardWrapper.Instance.KeyPressed += this.KeyPressedHandler;
        KeyboardWrapper.Instance.BackspacePressed += this.BackspacePressedHandler;
        KeyboardWrapper.Instance.DeletePressed += this.DeletePressedHandler;
        KeyboardWrapper.Instance.DPadPressed += this.DPadPressedHandler;
        KeyboardWrapper.Instance.VisibleChanged += this.VisibleChangedHandler;
        KeyboardWrapper.Instance.ComposingText += this.ComposingTextHandler;
    }

    private void UnsubscribeKeyboard()
    {
        KeyboardWrapper.Instance.KeyPressed -= this.KeyPressedHandler;
        KeyboardWrapper.Instance.BackspacePressed -= this.BackspacePressedHandler;
        KeyboardWrapper.Instance.DeletePressed -= this.DeletePressedHandler;
        KeyboardWrapper.Instance.DPadPressed -= this.DPadPressedHandler;
        KeyboardWrapper.Instance.VisibleChanged -= this.VisibleChangedHandler;
        KeyboardWrapper.Instance.ComposingText -= this.ComposingTextHandler;
    }

    private void KeyPressedHandler(int keyCode, string chars)
    {
        // The whole chunk is rejected, not truncated. For example, with limit 10, a 9-char value
        // and chars "ab", 9 + 2 = 11 > 10 and nothing is inserted.
        if (this.characterLimit > 0 && this.mValue.Length + chars.Length > this.characterLimit)
        {
            return;
        }

       var cfg = label.EmojiSet;
        _keyPressetStringBuilder.Remove(0, _keyPressetStringBuilder.Length);
        for (int i = 0; i < chars.Length; i++)
        {
            var charCode = chars[i];

            // Variation selectors U+FE00 to U+FE0F are dropped.
            if (0xFE00 <= charCode && charCode <= 0xFE0F)
            {
                //variation selector, just ignore
                continue;
            }
            else if (0xD800 <= charCode && charCode <= 0xDBFF)
            {
                // An unpaired high surrogate is dropped. A pair is kept only if an emoji set
                // exists and maps its code point to something other than -1.
                if (i + 1 == chars.Length || !char.IsLowSurrogate(chars[i + 1])) continue;
                //two char emoji
                i++;
                if (cfg == null ) continue;
                int emojiIndex = char.ConvertToUtf32((char) charCode, chars[i]);
                if ( cfg[emojiIndex] == -1) continue;

                _keyPressetStringBuilder.Append((char) charCode);
                _keyPressetStringBuilder.Append(chars[i]);
            }
            else
            {
                //common emoji, skip emojis if it isn't supported
                var isOneCharEmoji = IsOneCharEmoji (charCode);
                // Single-char emoji ranges are dropped unless the emoji set maps the char. All
                // other chars pass through.
                if (isOneCharEmoji && (cfg == null || cfg[charCode] == -1))
                {
                    continue;
                }

                _keyPressetStringBuilder.Append((char) charCode);
            } 
        }
        // insert just once. if we insert char by char, emojis will be 'glitchy'
        Insert(_keyPressetStringBuilder.ToString(), false);
    }

    /// <summary>
    /// Treats three BMP ranges as emoji: 0x2000–0x27BF, 0x2900–0x29FF and 0x2B00–0x2BFF. Every char
    /// in them counts; for example U+2013 falls in the first.
    /// </summary>
    bool IsOneCharEmoji (int c)
    {
        if (0x2000 <= c && c <= 0x27BF) return true;
        if (0x2900 <= c && c <= 0x29FF) return true;
        if (0x2B00 <= c && c <= 0x2BFF) return true;
        return false;
    }

    private void BackspacePressedHandler()
    {
        this.ProcessControlKey(KeyCode.Backspace, false, false);
    }

    private void DeletePressedHandler()
    {
        this.ProcessControlKey(KeyCode.Delete, false, false);
    }

    /// <summary>
    /// Any direction other than Right is sent as LeftArrow.
    /// </summary>
    private void DPadPressedHandler(KeyboardWrapper.DPad dpad)
    {
        this.ProcessControlKey(
            dpad == KeyboardWrapper.DPad.Right ? KeyCode.RightArrow : KeyCode.LeftArrow, false, false);
    }

    /// <summary>
    /// When the keyboard is hidden from outside, the UI camera selection is cleared and the
    /// deferred deselect starts.
    /// </summary>
    private void VisibleChangedHandler(bool v)
    {
        if (!v)
        {
            UICamera.selectedObject = null;
            OnSelect(false);
        }
    }

    /// <summary>
    /// Non-empty text is inserted with select true. Empty text deletes the current selection if
    /// there is one. Composing remains set only for non-empty text.
    /// </summary>
    private void ComposingTextHandler(string text)
    {
        this.isComposing = true;
        this.composingPos = Math.Min(this.label.SelectionStart, this.label.SelectionEnd);
        var empty = string.IsNullOrEmpty(text);
        if (!empty)
        {
            Insert(text, true);
        }
        else if (!this.label.IsSelectionEmpty)
        {
            this.ProcessControlKey(KeyCode.Delete, false, false);
        }

        this.isComposing = !empty;
    }

    private void StopComposing()
    {
        this.isComposing = false;
        KeyboardWrapper.Instance.SelectionChanged();
    }

    /// <summary>
    /// The handler removes itself on first delivery, so each request inserts pasted data at most
    /// once.
    /// </summary>
    public void Paste()
    {
        KeyboardWrapper.Instance.Paste += this.PasteHandler;
        KeyboardWrapper.Instance.RequestPaste();
    }

    private void PasteHandler(string data)
    {
        KeyboardWrapper.Instance.Paste -= this.PasteHandler;
        Insert(data, false);
    }

    protected string mLastFrameString = string.Empty;

    /// <summary>
    /// Reused across key presses and cleared at the start of each one.
    /// </summary>
    private StringBuilder _keyPressetStringBuilder = new StringBuilder();

    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public enum InputType
     {
         Standard,
         AutoCorrect,
         Password
     }

    public enum KeyboardType
    {
        Default,
        ASCIICapable,
        NumbersAndPunctuation,
        URL,
        NumberPad,
        PhonePad,
        NamePhonePad,
        EmailAddress
    }
}
