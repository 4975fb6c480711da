/*
 * A text block bound to the prefab's Text property. The constructor makes it flexible in width and
 * height and fills it with the localized all-quests-done message.
 */
using EZData;
using Braredex.Vikings.Server.API;

[Dynamic("Common/TextMessageBlock")]
public class QuestsFinishedMessageBlock : DynamicControl
{
    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public QuestsFinishedMessageBlock()
        : base("Common/TextMessageBlock")
    {
        // Both flexible flags let the block stretch to fill its parent.
        IsFlexibleWidth = IsFlexibleHeight = true;
        Text = Language.Quests.TemporaryText_AllQuestsMade;
    }
}
