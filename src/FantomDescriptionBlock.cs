/*
 * A dialog body control with bindable text for its main message, title and close button. When its
 * controls are created, it fills the main message from two localized parts and sets the close
 * caption to the common Close text. Its preferred size takes its height from the laid-out main
 * text. Cancel goes back through the panel manager.
 */
using EZData;
using static Language;

internal class FantomDescriptionBlock : DynamicControl
{
    #region Members

    public Property<string> MainTextProperty { get { return _privateMainTextProperty; } }

    public string MainText
    {
        get { return MainTextProperty.GetValue(); }
        set { MainTextProperty.SetValue(value); }
    }


    public Property<string> TitleLabelProperty { get { return _privateTitleLabelProperty; } }

    public string TitleLabel
    {
        get { return TitleLabelProperty.GetValue(); }
        set { TitleLabelProperty.SetValue(value); }
    }

    public Property<string> CloseButtonTextProperty { get { return _privateCloseButtonTextProperty; } }

    public string CloseButtonText
    {
        get { return CloseButtonTextProperty.GetValue(); }
        set { CloseButtonTextProperty.SetValue(value); }
    }

    /// <summary>
    /// The height is measured from the MainText child's bounds relative to the content transform.
    /// It is rounded to whole units and handed to the size controller before the base getter runs,
    /// so the base result reflects the current text.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            var mainText = ContentTransform.Find("MainText");
            var preferredBounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform, mainText);
             _preferableSizeController.SetParameter("height", UnityEngine.Mathf.RoundToInt(preferredBounds.size.y));
             return base.PreferableSize;
        }
    }

    #endregion

    #region Private members
    private int _substate;

    private readonly Property<string> _privateMainTextProperty = new Property<string>();
    private readonly Property<string> _privateTitleLabelProperty = new Property<string>();
    private readonly Property<string> _privateCloseButtonTextProperty = new Property<string>();

    #endregion

    public FantomDescriptionBlock(int substate): base("Fantom/FantomDescriptionBlock")
	{
        _substate = substate;
	}

    public void Cancel()
    {
        PanelManager.Back();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The two description parts are separated by a blank line. This is set after
        // base.CreateControls so the bound label exists.
        MainText = Message.FantomItemDescriptionPart1 + "\n\n" + Message.FantomItemDescriptionPart2;
        CloseButtonText = Common.Close;
    }
}
