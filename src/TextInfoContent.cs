/*
 * Shows one bound text in a popup whose height follows the rendered text, and closes with
 * PanelManager.Back.
 */
using EZData;
using UnityEngine;


public class TextInfoContent : DynamicControl
{
    #region Fields

    private readonly Property<string> _privateDescriptionProperty = new Property<string>();

    #endregion

    #region Constructors & Destructors

    public TextInfoContent(string text)
        : base("World/TextInfoBlock")
    {
        Description = text;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The EZData Property is what bindings see; Description reads and writes through it.
    /// </summary>
    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    #endregion

    #region Public methods

    public void CloseClick()
    {
        PanelManager.Back();
    }

    #endregion

    #region Private methods

    protected override void UpdateControls()
    {
        base.UpdateControls();

        // The parent is updated after every update of this control.
        Parent.Update();
    }

    #endregion

    #region Network requests
    #endregion

    #region Outer events handling

    #endregion

    public override Point PreferableSize
    {
        // Measures the rendered "description" child's height with NGUIMath and rounds it to an
        // int. It hands that value to the size controller before the base class computes the size.
        get
        {
            var t = ContentTransform.Find("description");
            var textHeight = Mathf.RoundToInt(NGUIMath.CalculateRelativeWidgetBounds(t).size.y);

            _preferableSizeController.SetParameter("description", textHeight);

            return base.PreferableSize;
        }
    }
}
