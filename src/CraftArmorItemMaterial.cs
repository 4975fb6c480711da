/*
 * One material slot in an armor recipe. It exposes name, enabled state, icon, quality and class
 * texture as bindable EZData properties. It also keeps plain MaterialId and ClassType fields,
 * which the owning item reads to count how many slots already use each material class. The icon is
 * kept as a path and loaded into IconProperty when the controls are created and again on every
 * UpdateMaterial.
 */
using EZData;
using UnityEngine;

public class CraftArmorItemMaterial : DynamicControl
{
	private SimpleJson.JSONNode jSONNode;
	private MaterialClassType quality;

	private string _iconPath;
	/// <summary>
	/// Read by CraftArmorItem.GetMaxQualityMaterial together with ClassType when it counts slots
	/// already taken.
	/// </summary>
	public int MaterialId;
	public MaterialClassType ClassType;

	public CraftArmorItemMaterial(string materialName, bool enabled, string icon, int materialId, MaterialClassType classType)
		: base("BuildingsPanel/Blacksmith/Craft/CraftItemMaterial")
	{
		MaterialId = materialId;
		ClassType = classType;
		MaterialName = materialName;
		Enabled = enabled;
		// Only the path is stored here; the texture is loaded later in CreateControls.
		_iconPath = icon;	
	}

	private readonly Property<int> _privateMaterialQualityProperty = new Property<int>();

	public Property<int> MaterialQualityProperty
	{
		get { return _privateMaterialQualityProperty; }
	}

	public int MaterialQuality
	{
		get { return MaterialQualityProperty.GetValue(); }
		set { MaterialQualityProperty.SetValue(value); }
	}

	private readonly Property<bool> _privateEnabledProperty = new Property<bool>();

	public Property<bool> EnabledProperty
	{
		get { return _privateEnabledProperty; }
	}

	public bool Enabled
	{
		get { return EnabledProperty.GetValue(); }
		set { EnabledProperty.SetValue(value); }
	}

	private readonly Property<string> _privateMaterialNameProperty = new Property<string>();

	public Property<string> MaterialNameProperty
	{
		get { return _privateMaterialNameProperty; }
	}

	public string MaterialName
	{
		get { return MaterialNameProperty.GetValue(); }
		set { MaterialNameProperty.SetValue(value); }
	}

	private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();

	public Property<Texture2D> IconProperty
	{
		get { return _privateIconProperty; }
	}

	public Texture2D Icon
	{
		get { return IconProperty.GetValue(); }
		set { IconProperty.SetValue(value); }
	}


	private readonly Property<Texture2D> _privateMaterialClassProperty = new Property<Texture2D>();

	public Property<Texture2D> MaterialClassProperty
	{
		get { return _privateMaterialClassProperty; }
	}

	public Texture2D MaterialClass
	{
		get { return MaterialClassProperty.GetValue(); }
		set { MaterialClassProperty.SetValue(value); }
	}


	/// <summary>
	/// Reuses this control for another slot. The parameter named type becomes MaterialId, and the
	/// icon is loaded again at once.
	/// </summary>
	public void UpdateMaterial(string materialName, bool enabled, string icon, int type, MaterialClassType classType)
	{
		MaterialName = materialName;
		MaterialId = type;
		ClassType = classType;
		Enabled = enabled;
		_iconPath = icon;
		SetImage(IconProperty, _iconPath);
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Loads the icon from the path given to the constructor or to the last UpdateMaterial.
		SetImage(IconProperty, _iconPath);
	}
}
