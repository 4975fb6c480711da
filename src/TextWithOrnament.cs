/*
 * Shows text inside an ornament prefab, wrapped in a colour tag.
 */
using UnityEngine;

public class TextWithOrnament : DynamicControl
{
    public TextWithOrnament(string text, string textColor = "[dca563]", string prefab = "Common/TextWithOrnament") : base(prefab)
    {
        // Wraps the text in the colour code and a closing [-] tag: "Hi" with the default becomes
        // "[dca563]Hi[-]".
        Text = string.Format("{0}{1}[-]", textColor, text);
    }

    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
    public EZData.Property<string> TextProperty
    {
        get
        {
            return this._privateTextProperty;
        }
    }

    public string Text
    {
        get
        {
            return this.TextProperty.GetValue();
        }
        set
        {
            this.TextProperty.SetValue(value);
        }
    }

    public Color TextColor { get; set; }
}
