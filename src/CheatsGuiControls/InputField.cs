/*
 * Text input control whose value lives in an EZData string property, so prefab bindings observe
 * TextProperty while code reads and writes Text.
 */
using EZData;

namespace CheatsGuiControls
{
  public class InputField : CheatsPanelControl
  {
    private readonly Property<string> _privateTextProperty = new Property<string>();
    public InputField(string prefabName = "InputField") : base(prefabName)
    {
      SizePolicy = ControlSizePolicy.Preferable;
    }

    public Property<string> TextProperty
    {
      get { return _privateTextProperty; }
    }

    public string Text
    {
      get { return TextProperty.GetValue(); }
      set { TextProperty.SetValue(value); }
    }
  }
}
