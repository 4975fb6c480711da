/*
 * Panel shown by calling Open; its Showed override adds nothing to the base behavior.
 */
using EZData;
using UnityEngine;

public class ItemsPanel : PanelControl
{
    protected override void Showed()
	{
		 base.Showed();
    }

    public void Open()
    {
        Visible = true;
    }

}
