/*
 * Integer input field that empties its value whenever it is selected.
 */
using UnityEngine;
using Braredex.Vikings.Server.API;

[UnityEngine.AddComponentMenu("NGUI/UI/Input Field Integer")]
[UnityEngine.RequireComponent(typeof(UILabelBase))]
public class UIInputInteger : UIInputBase
{
    /// <summary>
    /// Cleared again after base selection, because ShowKeyboard reassigns value from the label
    /// text.
    /// </summary>
    protected override void OnSelect(bool select)
    {
        if (select) value = string.Empty;
        base.OnSelect(select);
        if (select) value = string.Empty;
    }
}
