/*
 * Text label control bound to a caption property, with a switch that shows or hides its Panel
 * child.
 */
using EZData;
using UnityEngine;

namespace CheatsGuiControls
{
  public class Label : CheatsPanelControl
  {
    private Transform _panelTransform;

    public Label(string caption) : base("Label")
    {
      Caption = caption;
      SizePolicy = ControlSizePolicy.Preferable;
    }

    private readonly Property<string> _privateCaptionProperty = new Property<string>();
    public Property<string> CaptionProperty
    {
      get { return _privateCaptionProperty; }
    }

    public string Caption
    {
      get { return CaptionProperty.GetValue(); }
      set { CaptionProperty.SetValue(value); }
    }

    protected override void Reset()
    {
      base.Reset();
      // Assigning the caption to itself sets the current caption through the property again after
      // the base reset.
      Caption = Caption;
    }

    public void SetVisible(bool visible)
    {
      // The Panel child is looked up on first use and cached; Instance must exist by then.
      if (_panelTransform == null)
        _panelTransform = Instance.transform.Find("Panel");
      _panelTransform.gameObject.SetActive(visible);
    }
  }
}
