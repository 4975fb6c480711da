/*
 * A tile showing one owned material in one class, with its icon, a class background, the count
 * with thousands separators and a name colored by class. Its input events go to the parent's game
 * object. MaterialClick plays a sound and passes the material id, class and count through
 * OnClickEvent.
 */
using System;
using System.Collections.Generic;
using Data;
using EZData;
using Ninject;
using UnityEngine;

public class MaterialTile : DynamicControl
{
    protected readonly string _name;
    private readonly int _materialId;
    protected readonly MaterialClassType _classType;
    private readonly int _count;

    public MaterialTile(MaterialClassType classType, int materialId, string name, int count)
        : base("BuildingsPanel/Blacksmith/Combination/Tile")
    {
        _materialId = materialId;
        _classType = classType;
        _name = name;
        _count = count;

        if (classType != MaterialClassType.Undefined)
        {
            // The background resource name ends with the class's numeric value, e.g. value 3 gives
            // "materialClassBackground/material_background3". Undefined gets no background.
            SetImageFromResource(MaterialClassProperty, "materialClassBackground/material_background" + (int)classType);
        }

        // No icon is set when the material id is missing from the dictionary.
        if (CoreBase.Game.Dictionary.Materials.ContainsKey(materialId))
        {
            SetImage(ImageProperty, CoreBase.Game.Dictionary.Materials[materialId].Icon);
        }
    }

    public event OnClick OnClickEvent;

    private readonly Property<string> _privateCountProperty = new Property<string>();

    public Property<string> CountProperty
    {
        get { return _privateCountProperty; }
    }

    public string Count
    {
        get { return CountProperty.GetValue(); }
        set { CountProperty.SetValue(value); }
    }

    private readonly Property<string> _privateNameProperty = new Property<string>();

    public Property<string> NameProperty
    {
        get { return _privateNameProperty; }
    }

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    private readonly Property<int> _privateQualityProperty = new Property<int>();

    public Property<int> QualityProperty
    {
        get { return _privateQualityProperty; }
    }

    public int Quality
    {
        get { return QualityProperty.GetValue(); }
        set { QualityProperty.SetValue(value); }
    }

    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();

    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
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

    private readonly Property<bool> _privateHighlightProperty = new Property<bool>();

    public Property<bool> HighlightProperty
    {
        get { return _privateHighlightProperty; }
    }

    public bool Highlight
    {
        get { return HighlightProperty.GetValue(); }
        set { HighlightProperty.SetValue(value); }
    }

    public void MaterialClick()
    {
        SoundManager.Instance.PlaySoundByName("tap_material", string.Empty);
        OnClickEvent(_materialId, _classType, _count);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
      // Points the forwarded input events at the parent's game object, so the tile must have a
      // parent by the time its controls are created.
      var uiFE = Instance.GetComponent(typeof(UIForwardEvents)as Type) as UIForwardEvents;
		uiFE.target = Parent.Instance.gameObject;
		Count = Helper.FormatNumberWithSeparator(_count, 0, ",");
        SetName();
    }

	protected virtual void SetName()
	{
		// Wraps the name in an NGUI color tag chosen by the material class.
		Name = string.Format("[{0}]{1}[-]", DataHelper.GetMaterialClassTypeColor(_classType), _name);
	}

	public delegate void OnClick(int type, MaterialClassType classType, int count);
}
