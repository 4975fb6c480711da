/*
 * The caption of a group in the quest list: its icon and name; the group of done quests is marked.
 */
using EZData;

public class QuestListCategory : DynamicControl
{
    /// <summary>
    /// Each backing Property is made once per control, and the public Property getters return this
    /// same object, so the prefab's bindings and the setters below work on one value.
    /// </summary>
    private readonly Property<string> _privateTextProperty = new Property<string>();
    private readonly Property<string> _privateIconProperty = new Property<string>();
    private readonly Property<bool> _privateIsCompletedProperty = new Property<bool>();

    /// <summary>
    /// The three values are set only here, once per caption; nothing in this class changes them
    /// later, though the public setters would let a caller do so.
    /// </summary>
    public QuestListCategory(string text, string iconName, bool isCompleted) : base("Quests/QuestListCategory")
    {
        Text = text;
        Icon = iconName;
        IsCompleted = isCompleted;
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

    public Property<string> IconProperty
    {
        get { return _privateIconProperty; }
    }

    public string Icon
    {
        get { return IconProperty.GetValue(); }
        set { IconProperty.SetValue(value); }
    }

    public Property<bool> IsCompletedProperty
    {
        get { return _privateIsCompletedProperty; }
    }

    public bool IsCompleted
    {
        get { return IsCompletedProperty.GetValue(); }
        set { IsCompletedProperty.SetValue(value); }
    }
}
