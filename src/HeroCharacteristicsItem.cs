/*
 * One line of the hero's characteristics: the bonus's name and its value in percent.
 */
using System;
using EZData;

public class HeroCharacteristicsItem : DynamicControl
{
    /// <summary>
    /// The raw number is kept for subclasses, while Value holds the display string formatted in the
    /// constructor.
    /// </summary>
    protected readonly double _value;

    private readonly Property<string> _privateTextProperty = new Property<string>();
    private readonly Property<string> _privateValueProperty = new Property<string>();

    /// <summary>
    /// Callers or subclasses can pass another prefab to give the same line a different look.
    /// </summary>
    public HeroCharacteristicsItem(Enum keyEnum, string text, double value, string prefab = "Hero/HeroCharacteristicsItem")
        : base(prefab)
    {
        KeyEnum = keyEnum;
        _value = value;
        Text = text;
        // The value is formatted through FormatValue, with one fractional digit requested and a
        // percent sign appended.
        Value = FormatValue(value);
    }

    /// <summary>
    /// This identifies the bonus independently of the translated text; in HeroCharacteristicsPanel
    /// it is a HeroSkillsType or a CharacterType.
    /// </summary>
    public Enum KeyEnum { get; private set; }

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    public Property<string> ValueProperty
    {
        get { return _privateValueProperty; }
    }

    public string Value
    {
        get { return ValueProperty.GetValue(); }
        set { ValueProperty.SetValue(value); }
    }

    protected string FormatValue(double value)
    {
        return Helper.FormatNumberWithSeparator(value, 1) + "%";
    }
}
