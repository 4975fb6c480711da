/*
 * Switches a UITexture to the "Unlit/BW" shader when the bound value is true, and to
 * "Unlit/Transparent Colored" when it is false.
 */
using UnityEngine;

internal class UnitDescriptionIconBinding : NguiBooleanBinding
{
    public UITexture Icon;

    protected override void ApplyNewValue(bool value)
    {
        var shader = value ? Shader.Find("Unlit/BW") : Shader.Find("Unlit/Transparent Colored");

        Icon.shader = shader;
    }
}
