/*
 * The heading of one category of skills in a hero set's characteristics list.
 */
using EZData;

public class HeroSetCharacteristicsCategoryItem : DynamicControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public HeroSetCharacteristicsCategoryItem(string text, string prefab = "Hero/HeroSets/HeroSetCharacteristicsCategoryItem")
        : base(prefab)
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
