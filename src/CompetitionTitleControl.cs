/*
 * Title label control. Its text is set in the constructor through a bound property, before the
 * prefab's controls are built.
 */
using EZData;

public class CompetitionTitleControl : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public CompetitionTitleControl(string text)
      : base("Competitions/CompetitionTitleControl")
    {
      Text = text;
    }

    public Property<string> TextProperty
    {
      get
      {
        return _privateTextProperty;
      }
    }

    public string Text
    {
      get
      {
        return TextProperty.GetValue();
      }
      set
      {
        TextProperty.SetValue(value);
      }
    }
}
