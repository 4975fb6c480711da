/*
 * Alert body control whose EZData properties feed the bound prefab. CreateControls reads the text,
 * button labels and actions from Data, fills the properties, and chooses which buttons show and
 * where they sit. YesClick and NoClick run the stored actions. When dynamic sizing was requested,
 * the prefab has a large label, and that label is taller than the regular text height,
 * IsDynamicSize turns on. That shows the large text and makes PreferableSize follow the label's
 * height. IsButtonClicked records that a button was pressed, and AlertDialog.Clean uses it to tell
 * a button close from any other close.
 */
using System;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;

public class AlertContentElements : DynamicControl
{
    /// <summary>
    /// Requested at construction; IsDynamicSize only honours it when the large label exists and is
    /// tall enough.
    /// </summary>
    private bool _isDynamicSize;
    /// <summary>
    /// Label on the child named text_large, looked up in CreateControls; it stays null when the
    /// prefab has no such child, which keeps IsDynamicSize false.
    /// </summary>
    private UILabel _largeLabel;

    /// <summary>
    /// Each EZData property here is exposed twice: as the Property object for binding, and as a
    /// plain typed wrapper that calls GetValue and SetValue on it.
    /// </summary>
    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<Vector3> _privateInformationTextLocalPositionProperty =
        new EZData.Property<Vector3>();

    private readonly EZData.Property<string> _privateYesButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateNoButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<bool> _privateYesButtonVisibleProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateNoButtonVisibleProperty = new EZData.Property<bool>();
    private readonly EZData.Property<Vector3> _privateYesButtonPositionProperty = new EZData.Property<Vector3>();
    private readonly EZData.Property<Vector3> _privateNoButtonPositionProperty = new EZData.Property<Vector3>();
    private readonly EZData.Property<bool> _privateLargeTextVisibleProperty = new EZData.Property<bool>();

    /// <summary>
    /// A null or empty prefab falls back to the AlertContentElements prefab; AlertDialog passes
    /// string.Empty to get that default.
    /// </summary>
    public AlertContentElements(string prefab = null, bool dynamicSize = false) :
        base(string.IsNullOrEmpty(prefab) ? "AlertContentElements" : prefab)
    {
        _isDynamicSize = dynamicSize;
        IsFlexibleWidth = IsFlexibleHeight = true;
    }

    public EZData.Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }


    public String InformationText
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public EZData.Property<Vector3> InformationTextLocalPositionProperty
    {
        get { return _privateInformationTextLocalPositionProperty; }
    }


    public Vector3 InformationTextLocalPosition
    {
        get { return InformationTextLocalPositionProperty.GetValue(); }
        set { InformationTextLocalPositionProperty.SetValue(value); }
    }

    public EZData.Property<string> YesButtonTextProperty
    {
        get { return _privateYesButtonTextProperty; }
    }


    public String YesButtonText
    {
        get { return YesButtonTextProperty.GetValue(); }
        set { YesButtonTextProperty.SetValue(value); }
    }

    public EZData.Property<string> NoButtonTextProperty
    {
        get { return _privateNoButtonTextProperty; }
    }


    public String NoButtonText
    {
        get { return NoButtonTextProperty.GetValue(); }
        set { NoButtonTextProperty.SetValue(value); }
    }

    public EZData.Property<bool> YesButtonVisibleProperty
    {
        get { return _privateYesButtonVisibleProperty; }
    }


    public Boolean YesButtonVisible
    {
        get { return YesButtonVisibleProperty.GetValue(); }
        set { YesButtonVisibleProperty.SetValue(value); }
    }

    public EZData.Property<bool> NoButtonVisibleProperty
    {
        get { return _privateNoButtonVisibleProperty; }
    }


    public Boolean NoButtonVisible
    {
        get { return NoButtonVisibleProperty.GetValue(); }
        set { NoButtonVisibleProperty.SetValue(value); }
    }

    public EZData.Property<Vector3> YesButtonPositionProperty
    {
        get { return _privateYesButtonPositionProperty; }
    }


    public Vector3 YesButtonPosition
    {
        get { return YesButtonPositionProperty.GetValue(); }
        set { YesButtonPositionProperty.SetValue(value); }
    }

    public EZData.Property<Vector3> NoButtonPositionProperty
    {
        get { return _privateNoButtonPositionProperty; }
    }


    public Vector3 NoButtonPosition
    {
        get { return NoButtonPositionProperty.GetValue(); }
        set { NoButtonPositionProperty.SetValue(value); }
    }

    public EZData.Property<bool> LargeTextVisibleProperty
    {
        get { return _privateLargeTextVisibleProperty; }
    }


    public Boolean LargeTextVisible
    {
        get { return LargeTextVisibleProperty.GetValue(); }
        set { LargeTextVisibleProperty.SetValue(value); }
    }

    /// <summary>
    /// Ignored when there is no Data or the panel is already cleaning. Otherwise the click is
    /// marked before yesAction runs, so a Clean that the action triggers already sees
    /// IsButtonClicked as true.
    /// </summary>
    public void YesClick()
    {
        if (Data == null || IsPanelCleaning)
        {
            return;
        }
        IsButtonClicked = true;
        var yesAction = Data.Get<Action>("yesAction");
        if (yesAction != null)
        {
            yesAction();
        }
    }

    /// <summary>
    /// Same guards and ordering as YesClick; IsButtonClicked is set even without a noAction, but
    /// the close sound plays only when one exists.
    /// </summary>
    public void NoClick()
    {
        if (Data == null || IsPanelCleaning)
        {
            return;
        }
        IsButtonClicked = true;
        var noAction = Data.Get<Action>("noAction");
        if (noAction != null)
        {
            SoundManager.Instance.PlaySoundByName("window_close");
            noAction();
        }
    }

    /// <summary>
    /// Set by either click handler and never reset; AlertDialog.Clean skips its closeAction while
    /// this is true.
    /// </summary>
    public bool IsButtonClicked { get; private set; }

    public bool IsDynamicSize
    {
        // Strictly greater than the regular height: if that constant were 100, a label 140 high
        // would enable dynamic size and one exactly 100 high would not.
        get { return _isDynamicSize && _largeLabel != null && _largeLabel.height > Veltelix.AlertContentElementsConst.RegularTextHeight; }
    }

    /// <summary>
    /// Everything is read from Data, so Data must be set before controls are created.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        var layoutTransform = ContentTransform.FindChild("text_large");
        if (layoutTransform != null) _largeLabel = layoutTransform.GetComponent<UILabel>();
        // Text without a dignity is wrapped as "[{1}]{0}[-]" with the fixed code DCA563, so "Hi"
        // becomes "[DCA563]Hi[-]"; text with a dignity is used unchanged.
        var inform = Data.Get<DignityId>("dignityId") != DignityId.None ? Data.Get<String>("text") : String.Format("[{1}]{0}[-]", Data.Get<String>("text"), "DCA563");
        if (_largeLabel != null)
        {
            // The large label gets the text directly, since its height is what IsDynamicSize
            // measures at the end of this method.
            _largeLabel.text = inform;
        }
        InformationText = inform;
        InformationTextLocalPosition = new Vector3(0f, 0f, 100f);
        YesButtonText = Data.Get<String>("yesText");
        var yAct = Data.Get<Action>("yesAction");
        // The No button exists only when a noAction is supplied; without one, only the Yes button
        // shows, centred at the origin.
        if (Data.Get<Action>("noAction") != null)
        {
            NoButtonVisible = true;
            NoButtonText = Data.Get<String>("noText");
            // A missing noText falls back to Language.Common.Bank when Language.Common is loaded;
            // otherwise the supplied value, possibly null, stays.
            if ((Data.Get<String>("noText") == null) && Language.Common != null)
            {
                NoButtonText = Language.Common.Bank;
            }
            else
            {
                NoButtonText = Data.Get<String>("noText");
            }
            var hideYButton = Data.Get<Boolean>("hideYesButton");
            // The Yes button is hidden only when there is no yesAction and hideYesButton is set,
            // and the lone No button then moves to the origin; in every other case both buttons
            // take the fixed paired positions.
            if (yAct == null && hideYButton)
            {
                YesButtonVisible = false;
                NoButtonPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                YesButtonVisible = true;
                YesButtonPosition = Veltelix.AlertContentElementsConst.YesButtonPosition;
                NoButtonPosition = Veltelix.AlertContentElementsConst.NoButtonPosition;
            }
        }
        else
        {
            NoButtonVisible = false;
            YesButtonVisible = true;
            YesButtonPosition = new Vector3(0f, 0f, 0f);
        }
        // Evaluated last, after the large label has received its text.
        LargeTextVisible = IsDynamicSize;
    }


    /// <summary>
    /// Keeps the base size unless dynamic. In that case the height becomes the label height plus
    /// LargeAlertHeightShift, so a label 300 high with a shift of 40 gives Y = 340.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            var result = base.PreferableSize;
            if (IsDynamicSize)
            {
                result.Y = _largeLabel.height + Veltelix.AlertContentElementsConst.LargeAlertHeightShift;
            }
            return result;
        }
    }
}
