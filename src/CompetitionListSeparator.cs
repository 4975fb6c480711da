/*
 * Section header row for a competition list. It shows a caption whose color is chosen by an active
 * flag.
 */
using EZData;

public class CompetitionListSeparator : DynamicControl
{
    private string _caption;
    private readonly Property<string> _privateCaptionProperty = new Property<string>();
    private readonly Property<string> _privateCaptionColorProperty = new Property<string>();
    private readonly Property<bool> _privateIsActiveProperty = new Property<bool>();

    /// <summary>
    /// IsActive and CaptionColor are set at once, but the caption is kept in _caption and applied
    /// only when the controls are built.
    /// </summary>
    public CompetitionListSeparator(string caption, bool active = false)
      : base("Competitions/CompetitionListSeparator")
    {
      _caption = caption;

      IsActive = active;
      // An active header gets the first color and an inactive one the second. The color is chosen
      // only here, so changing IsActive later does not recolor the caption.
      CaptionColor = IsActive ? "#BB8063" : "#909bb0";
    }

    public Property<string> CaptionProperty
    {
      get
      {
        return _privateCaptionProperty;
      }
    }

    public string Caption
    {
      get
      {
        return CaptionProperty.GetValue();
      }
      set
      {
        CaptionProperty.SetValue(value);
      }
    }

    public Property<string> CaptionColorProperty
    {
      get
      {
        return _privateCaptionColorProperty;
      }
    }

    public string CaptionColor
    {
      get
      {
        return CaptionColorProperty.GetValue();
      }
      set
      {
        CaptionColorProperty.SetValue(value);
      }
    }

    public Property<bool> IsActiveProperty
    {
      get
      {
        return _privateIsActiveProperty;
      }
    }

    public bool IsActive
    {
      get
      {
        return IsActiveProperty.GetValue();
      }
      set
      {
        IsActiveProperty.SetValue(value);
      }
    }

    protected override void CreateControls()
    {
      base.CreateControls();
      // Copies the stored caption into the bound property once the prefab's controls exist.
      Caption = _caption;
    }
}
