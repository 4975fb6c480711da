/*
 * Fills the ready-to-combine info view from a PanelData holding the jewel type under "type" and
 * the input and result classes under "jewels" and "result". JewelryCombintionContent builds that
 * data in its ReadyToCompineEvent handler. CreateControls reads the values once, then sets icons,
 * class backgrounds and labels for the input and output jewel. The view's instance is hidden
 * during this setup and shown again at the end.
 */
using System.Collections.Generic;
using DictionaryInfo;
using EZData;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;

public class ReadyToCombineBlock : DynamicControl
{
	/// <summary>
	/// Read only in CreateControls, so later changes to it are not shown.
	/// </summary>
	private readonly PanelData _data;
	/// <summary>
	/// Six bindable values, three each for the input and output side: jewel icon, class background
	/// and name.
	/// </summary>
	private readonly EZData.Property<UnityEngine.Texture2D> _privateOutputMaterialImageProperty = new EZData.Property<UnityEngine.Texture2D>();
	private readonly EZData.Property<UnityEngine.Texture2D> _privateInputMaterialImageProperty = new EZData.Property<UnityEngine.Texture2D>();
	private readonly EZData.Property<string> _privateInputMaterialNameProperty = new EZData.Property<string>();
	private readonly EZData.Property<string> _privateOutputMaterialNameProperty = new EZData.Property<string>();
	private readonly EZData.Property<UnityEngine.Texture2D> _privateInputMaterialClassProperty = new EZData.Property<UnityEngine.Texture2D>();
	private readonly EZData.Property<UnityEngine.Texture2D> _privateOutputMaterialClassProperty = new EZData.Property<UnityEngine.Texture2D>();

	public EZData.Property<UnityEngine.Texture2D> OutputMaterialImageProperty
	{
		get
		{
			return _privateOutputMaterialImageProperty;
		}
	}

	public UnityEngine.Texture2D OutputMaterialImage
	{
		get
		{
			return OutputMaterialImageProperty.GetValue();
		}
		set
		{
			OutputMaterialImageProperty.SetValue(value);
		}
	}

	public EZData.Property<UnityEngine.Texture2D> InputMaterialImageProperty
	{
		get
		{
			return _privateInputMaterialImageProperty;
		}
	}

	public UnityEngine.Texture2D InputMaterialImage
	{
		get
		{
			return InputMaterialImageProperty.GetValue();
		}
		set
		{
			InputMaterialImageProperty.SetValue(value);
		}
	}

	public EZData.Property<string> InputMaterialNameProperty
	{
		get
		{
			return _privateInputMaterialNameProperty;
		}
	}

	public string InputMaterialName
	{
		get
		{
			return InputMaterialNameProperty.GetValue();
		}
		set
		{
			InputMaterialNameProperty.SetValue(value);
		}
	}

	public EZData.Property<string> OutputMaterialNameProperty
	{
		get
		{
			return _privateOutputMaterialNameProperty;
		}
	}

	public string OutputMaterialName
	{
		get
		{
			return OutputMaterialNameProperty.GetValue();
		}
		set
		{
			OutputMaterialNameProperty.SetValue(value);
		}
	}

	public EZData.Property<UnityEngine.Texture2D> InputMaterialClassProperty
	{
		get
		{
			return _privateInputMaterialClassProperty;
		}
	}

	public UnityEngine.Texture2D InputMaterialClass
	{
		get
		{
			return InputMaterialClassProperty.GetValue();
		}
		set
		{
			InputMaterialClassProperty.SetValue(value);
		}
	}

	public EZData.Property<UnityEngine.Texture2D> OutputMaterialClassProperty
	{
		get
		{
			return _privateOutputMaterialClassProperty;
		}
	}

	public UnityEngine.Texture2D OutputMaterialClass
	{
		get
		{
			return OutputMaterialClassProperty.GetValue();
		}
		set
		{
			OutputMaterialClassProperty.SetValue(value);
		}
	}

	public ReadyToCombineBlock(PanelData data)
		: base("BuildingsPanel/Jewelry/Combination/InfoControl/States/ReadyToCombine")
	{
		_data = data;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Deactivating first and reactivating after UpdateAnchors keeps a half-filled view from
		// being displayed.
		base.Instance.SetActive(false);
		int type = _data.Get<int>("type");
		MaterialClassType jewelsClass = _data.Get<MaterialClassType>("jewels");
		MaterialClassType resultClass = _data.Get<MaterialClassType>("result");
		// Input and output use the same jewel entry and differ only in level. The class enum value
		// is cast to int to pick the icon.
		DictionaryInfo.Jewel jewel = CoreBase.Game.Dictionary.Jewels[type];
		SetImage(InputMaterialImageProperty, jewel.GetIconByLevel((int)jewelsClass), false);
		SetImage(OutputMaterialImageProperty, jewel.GetIconByLevel((int)resultClass), false);
		// The background path ends with the numeric class value. For example, class value 2 gives
		// "materialClassBackground/material_background2".
		SetImageFromResource(InputMaterialClassProperty, "materialClassBackground/material_background" + (int)jewelsClass, false, false);
		SetImageFromResource(OutputMaterialClassProperty, "materialClassBackground/material_background" + (int)resultClass, false, false);
		// Label layout: a leading tag, the stone name, the same tag, a class-dependent tag, a line
		// break, then the localized class name in parentheses, indexed by the class value.
		InputMaterialName = "[FFF5BB]" + (string)Language.Jewellery_Dialog.StoneName[type] + "[FFF5BB]" + GetColorByMaterialClass(jewelsClass) + "\n(" + (string)Language.Forge_Dialog.Material_Types[(int)jewelsClass] + ")";
		OutputMaterialName = "[FFF5BB]" + (string)Language.Jewellery_Dialog.StoneName[type] + "[FFF5BB]" + GetColorByMaterialClass(resultClass) + "\n(" + (string)Language.Forge_Dialog.Material_Types[(int)resultClass] + ")";
		UpdateAnchors();
		base.Instance.SetActive(true);
	}

	/// <summary>
	/// Returns a bracketed tag for each of six classes and an empty string for any other value, so
	/// an unlisted class adds nothing to the label.
	/// </summary>
	private string GetColorByMaterialClass(MaterialClassType classType)
	{
		switch (classType)
		{
		case MaterialClassType.Epic:
			return "[84268f]";
		case MaterialClassType.Legendary:
			return "[efba00]";
		case MaterialClassType.Magic:
			return "[1860aa]";
		case MaterialClassType.Simple:
			return "[7d7d7d]";
		case MaterialClassType.Unusual:
			return "[46870d]";
		case MaterialClassType.Usual:
			return "[ffffff]";
		default:
			return string.Empty;
		}
	}
}
