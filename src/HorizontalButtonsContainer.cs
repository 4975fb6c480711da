/*
 * Sets a horizontal layout before base.CreateControls runs, so children added to it are laid out
 * in a row.
 */
using UnityEngine;

public class HorizontalButtonsContainer:DynamicControl
{
    public HorizontalButtonsContainer() : base("EnemyPlayerPanel/HorizontalButtonsContainer")
    {}

    protected override void CreateControls()
    {
        _layoutType = LayoutType.Horizontal;
        base.CreateControls();
    }
}
