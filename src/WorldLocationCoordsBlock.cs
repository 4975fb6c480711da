/*
 * Shows the location's coordinates as text, set once when the controls are created and not
 * refreshed on later updates.
 */
using UnityEngine;

using EZData;

public class WorldLocationCoordsBlock : DialogControl
{
	private readonly Property<string> _privateTextProperty = new Property<string>();
	public Property<string> TextProperty {get {return _privateTextProperty;}}
	public string Text
	{
		get
		{
			return TextProperty.GetValue();
		}
		set
		{
			TextProperty.SetValue(value);
		}
	}

	public WorldLocationCoordsBlock()
		: base("World/LocationCoordsBlock")
	{
	}
	
	#region Overrides
	
	protected override void CreateControls()
	{
		base.CreateControls();
		SetLocationPosition();
	}
	
	#endregion
	
	/// <summary>
	/// Runs after the base controls exist; overriding it replaces how the coordinate text is
	/// produced.
	/// </summary>
	protected virtual void SetLocationPosition()
	{
		Text = Helper.CoordToUIString(Data.WorldLocationPoint);
	}
}
