/*
 * A text block whose height follows its content. Each read of PreferableSize measures the rendered
 * "Text" widget with NGUI bounds, passes that height to the size controller as "messageHeight",
 * and only then lets the base class compute the size.
 */
using EZData;

public class AlliancePlayerMenuDialogInfoBlock : DynamicControl
{
    #region Константы и переменные

    /// <summary>
    /// Height from the last measurement. The cast truncates it, so 57.8 becomes 57.
    /// </summary>
    private int _messageHeight;

    #endregion

    #region Свойства

    #region Text

    private readonly Property<string> _privateTextProperty = new Property<string>();
    public Property<string> TextProperty { get { return _privateTextProperty; } }
    public string Text { get { return TextProperty.GetValue(); } set { TextProperty.SetValue(value); } }

    #endregion

    public override Point PreferableSize
    {
        get
        {
            // Measuring on every read keeps the size in step with the text even after Text
            // changes.
            var textTransform = Instance.transform.Find("Text");
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(textTransform);
            _messageHeight = (int)bounds.size.y;
            _preferableSizeController.SetParameter("messageHeight", _messageHeight);
            return base.PreferableSize;
        }
    }

    #endregion

    #region Конструкторы

    public AlliancePlayerMenuDialogInfoBlock(string text)
		: base("AlliancePanel/AlliancePlayerMenuDialogInfoBlock")
    {
        Text = text;
    }

    #endregion
}
