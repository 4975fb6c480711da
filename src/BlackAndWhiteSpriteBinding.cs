/*
 * Switches a sprite to a black-and-white shader when the bound boolean is true and to the normal
 * colored shader when it is false.
 */
using UnityEngine;

class BlackAndWhiteSpriteBinding : NguiBooleanBinding
{
    public UISprite icon;

    public UISprite Icon
    {
        get
        {
            var icon = this.icon ?? GetComponent<UISprite>();
            this.icon = icon;
            return icon;
        }
    }

    protected override void ApplyNewValue(bool value)
    {
        Shader shader = value ? Shader.Find("Unlit/BW") : Shader.Find("Unlit/Transparent Colored");
        Icon.GetComponent<UISprite>().shader = shader;
        // Toggling enabled twice leaves it as it was but runs the widget's OnDisable and OnEnable,
        // so the changed shader is picked up.
        Icon.enabled = !Icon.enabled;
        Icon.enabled = !Icon.enabled;
    }
}
