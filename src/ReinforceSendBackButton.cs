/*
 * Click raises Clicked when a handler is attached, and does nothing otherwise.
 */
using EZData;
using UnityEngine;

public class ReinforceSendBackButton : DynamicControl
{
	public ReinforceSendBackButton() : base("BuildingsPanel/CommandCenter/Garrison/SendBackButton") { }

	public event EmptyHandler Clicked;

	public void Click()
	{
		if (Clicked != null) Clicked();
	}
}
