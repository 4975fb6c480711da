/*
 * A question with a warning under it, in a modal dialog.
 */
using EZData;

/// <summary>
/// Bindings reach the two texts as MessageCaption and WarningCaption, because the lookup in Context
/// adds the Property suffix to a path's name.
/// </summary>
public class WarningQuestionControl : DynamicControl
{
    /// <summary>
    /// Both properties are created once and are readonly, so a binding made on them stays valid for
    /// the control's life.
    /// </summary>
    private readonly Property<string> _privateMessageCaptionProperty = new Property<string>();
    private readonly Property<string> _privateWarningCaptionProperty = new Property<string>();

    public WarningQuestionControl() : base("EnemyPlayerPanel/Modal/WarningQuestionControl")
    {
        IsFlexibleWidth = true;
    }

    public Property<string> MessageCaptionProperty { get { return _privateMessageCaptionProperty; } }
    /// <summary>
    /// Setting the caption goes through SetValue on the property, so bound labels get the new text.
    /// </summary>
    public string MessageCaption { get { return MessageCaptionProperty.GetValue(); } set { MessageCaptionProperty.SetValue(value); } }

    public Property<string> WarningCaptionProperty { get { return _privateWarningCaptionProperty; } }
    public string WarningCaption { get { return WarningCaptionProperty.GetValue(); } set { WarningCaptionProperty.SetValue(value); } }
}
