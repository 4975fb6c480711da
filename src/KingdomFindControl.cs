/*
 * Shows a dialog where the player types a kingdom number and, if it is a known kingdom id, moves
 * the kingdom view there. CreateControls takes the kingdom count once, shows the range prompt and
 * seeds the input with "0". It then subscribes TextChange to input edits and the selection frame
 * to keyboard visibility; Clean removes both handlers. TextChange rewrites each non-empty edit as
 * an integer clamped to 0..count. GoClick still checks the number against KingdomsById before
 * calling LookAtKingdom and closing every panel.
 */
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class KingdomFindControl : DialogControl
{
    /// <summary>
    /// Count of KingdomsById taken in CreateControls. It is the upper clamp bound and the number
    /// shown in the prompt, and it is not refreshed if the dictionary changes later.
    /// </summary>
    private int _maxKingdoms;
    private readonly Property<string> _privateInfoProperty = new Property<string>();
    public Property<string> InfoProperty
    {
        get
        {
            return _privateInfoProperty;
        }
    }
    public string Info
    {
        get
        {
            return InfoProperty.GetValue();
        }
        set
        {
            InfoProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateInputTextProperty = new Property<string>();
    public Property<string> InputTextProperty
    {
        get
        {
            return _privateInputTextProperty;
        }
    }
    public string InputText
    {
        get
        {
            return InputTextProperty.GetValue();
        }
        set
        {
            InputTextProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateWarningVisibleProperty = new Property<bool>();
    public Property<bool> WarningVisibleProperty
    {
        get
        {
            return _privateWarningVisibleProperty;
        }
    }
    public bool WarningVisible
    {
        get
        {
            return WarningVisibleProperty.GetValue();
        }
        set
        {
            WarningVisibleProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateWarningCaptionProperty = new Property<string>();
    public Property<string> WarningCaptionProperty
    {
        get
        {
            return _privateWarningCaptionProperty;
        }
    }
    public string WarningCaption
    {
        get
        {
            return WarningCaptionProperty.GetValue();
        }
        set
        {
            WarningCaptionProperty.SetValue(value);
        }
    }
    private readonly Property<bool> _privateSelectionFrameVisibleProperty = new Property<bool>();
    public Property<bool> SelectionFrameVisibleProperty
    {
        get
        {
            return _privateSelectionFrameVisibleProperty;
        }
    }
    public bool SelectionFrameVisible
    {
        get
        {
            return SelectionFrameVisibleProperty.GetValue();
        }
        set
        {
            SelectionFrameVisibleProperty.SetValue(value);
        }
    }

    public KingdomFindControl():base("Kingdoms/KingdomFind")
    {
    }

    public void ClearClick()
    {
        InputText = string.Empty;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _maxKingdoms = CoreBase.Game.KingdomManager.KingdomsById.Count;
        // The prompt is formatted with the live count as its argument, so the shown range follows
        // the kingdom dictionary rather than a fixed number.
        Info = string.Format(Language.Kingdom_Dialog.EnterNumberOfKingdomFrom1UpTo175, _maxKingdoms);
        InputText = "0";
        // Subscribed after the "0" seed, so the seed itself does not pass through TextChange.
        InputTextProperty.OnChange += TextChange;
        WarningVisible = false;
        // KeyboardWrapper.Instance is a shared singleton that outlives the dialog, so this handler
        // must be removed in Clean.
        KeyboardWrapper.Instance.VisibleChanged += InstanceOnVisibleChanged;
    }

    public override void Clean()
    {
        // Unsubscribe first so a keyboard event arriving during teardown cannot touch a cleaned
        // dialog.
        KeyboardWrapper.Instance.VisibleChanged -= InstanceOnVisibleChanged;
        InputTextProperty.OnChange -= TextChange;
        base.Clean();
    }

    private void InstanceOnVisibleChanged(bool visible)
    {
        SelectionFrameVisible = visible;
    }

    private void TextChange()
    {
        string text = InputText;
        // Empty text is left alone so the user can clear the field; GoClick then shows the range
        // prompt as a warning.
        if (string.IsNullOrEmpty(text))
            return;
        int kingdomNumber;
        // On a parse failure the out value is 0, so "abc" becomes "0". With 175 kingdoms, "999"
        // clamps to "175" and "-5" to "0".
        int.TryParse(text, out kingdomNumber);
        kingdomNumber = Helper.Clamp(kingdomNumber, 0, _maxKingdoms);
        // Writes the normalised text back, so "007" shows as "7".
        InputText = kingdomNumber.ToString();
    }

    public void GoClick()
    {
        if (string.IsNullOrEmpty(InputText))
        {
            ShowWarning(string.Format(Language.Kingdom_Dialog.EnterNumberOfKingdomFrom1UpTo175, _maxKingdoms));
            return;
        }
        int kingdomNumber;
        // The clamp allows "0", so 0 reaches this check and gets the wrong-number warning unless 0
        // is a key in KingdomsById.
        if (!int.TryParse(InputText, out kingdomNumber) || !CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(kingdomNumber))
        {
            ShowWarning(Language.Kingdom_Dialog.YouEnteredWrongKingdomNumber);
            return;
        }
        KingdomsView.Instance.LookAtKingdom(kingdomNumber);
        PanelManager.CloseAll();
    }

    /// <summary>
    /// Only shows the warning; nothing in this class hides it again once it is visible.
    /// </summary>
    private void ShowWarning(string msg)
    {
        WarningCaption = msg;
        WarningVisible = true;
    }

    public void CancelClick()
    {
        PanelManager.Back();
    }
}
