/*
 * Base for location description panels, exposing bindable description, coordinates, level and
 * image. CreateControls fills only the coordinates and the image: monster resource locations use
 * LairPreview, and all others use the icon path from DataHelper. Description and level are not set
 * here. The constructor is protected, so only subclasses create instances, each passing its own
 * prefab.
 */
using UnityEngine;
using Data;
using EZData;

public class WorldLocationDescriptionBlock : DialogControl
{
	private readonly Property<string> _privateDescriptionProperty = new Property<string>();
	public Property<string> DescriptionProperty {get {return _privateDescriptionProperty;}}
	public string Description
	{
		get
		{
			return DescriptionProperty.GetValue();
		}
		set
		{
			DescriptionProperty.SetValue(value);
		}
	}

	private readonly Property<string> _privateCoordinatesProperty = new Property<string>();
	public Property<string> CoordinatesProperty {get {return _privateCoordinatesProperty;}}
	public string Coordinates
	{
		get
		{
			return CoordinatesProperty.GetValue();
		}
		set
		{
			CoordinatesProperty.SetValue(value);
		}
	}

	private readonly Property<string> _privateLevelProperty = new Property<string>();
	public Property<string> LevelProperty {get {return _privateLevelProperty;}}
	public string Level
	{
		get
		{
			return LevelProperty.GetValue();
		}
		set
		{
			LevelProperty.SetValue(value);
		}
	}

	private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
	public Property<Texture2D> ImageProperty {get {return _privateImageProperty;}}
	public Texture2D Image
	{
		get
		{
			return ImageProperty.GetValue();
		}
		set
		{
			ImageProperty.SetValue(value);
		}
	}

	protected WorldLocationDescriptionBlock(string prefabName)
		: base(prefabName)
	{
	}
	
	#region Overrides
	
	/// <summary>
	/// Filled once at creation, so a location change needs a new block.
	/// </summary>
	protected override void CreateControls()
	{
		base.CreateControls();
		Coordinates = Helper.CoordToUIString(Data.WorldLocationPoint);
		
		if (DataHelper.IsMonsterResourceLocation(Data.WorldLocation))
		{
			SetImage(ImageProperty, Data.WorldLocation.Data.LairPreview);
		}
		else
		{
			SetImage(ImageProperty, DataHelper.GetLocationIconPath(Data.WorldLocation));
		}
	}
	
	#endregion
	
	/// <summary>
	/// Empty by default; subclasses override it.
	/// </summary>
	public virtual void GoToPoint()
	{
	}
}
