/*
 * The caption of a group of the hero's bonuses in the set's characteristics.
 */
using EZData;

public class HeroSetCharacteristicsCategoryItem : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public HeroSetCharacteristicsCategoryItem(string text) : base("Hero/HeroSets/HeroSetCharacteristicsCategoryItem")
    {
        Text = text;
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
