/*
 * Shows the result of a combination. It reads the jewel type and resulting class from the
 * PanelData given to the constructor and fills three bindable properties: the jewel icon for that
 * class, a class background texture and a colored name line. The data is read only in
 * CreateControls, so the PanelData must hold both keys by the time the controls are built.
 */
using EZData;

using UnityEngine;

public class CombineResultBlock : DynamicControl
{
    private readonly PanelData _data;

    private readonly EZData.Property<Texture2D> _privateOutputMaterialImageProperty = new EZData.Property<Texture2D>();
    private readonly EZData.Property<string> _privateOutputMaterialNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<Texture2D> _privateOutputMaterialClassProperty = new EZData.Property<Texture2D>();

    public CombineResultBlock(PanelData data)
        : base("BuildingsPanel/Jewelry/Combination/InfoControl/States/CombineResult")
    {
        _data = data;
    }

    #region Properties

    public Property<Texture2D> OutputMaterialImageProperty
    {
        get { return _privateOutputMaterialImageProperty; }
    }

    public Texture2D OutputMaterialImage
    {
        get { return OutputMaterialImageProperty.GetValue(); }
        set { OutputMaterialImageProperty.SetValue(value); }
    }

    public Property<string> OutputMaterialNameProperty
    {
        get { return _privateOutputMaterialNameProperty; }
    }

    public string OutputMaterialName
    {
        get { return OutputMaterialNameProperty.GetValue(); }
        set { OutputMaterialNameProperty.SetValue(value); }
    }

    public Property<Texture2D> OutputMaterialClassProperty
    {
        get { return _privateOutputMaterialClassProperty; }
    }

    public Texture2D OutputMaterialClass
    {
        get { return OutputMaterialClassProperty.GetValue(); }
        set { OutputMaterialClassProperty.SetValue(value); }
    }

    #endregion

    protected override void CreateControls()
    {
        base.CreateControls();

        // The instance stays hidden while the images, text and anchors change, and is shown again
        // only after UpdateAnchors, so a half-filled layout is never drawn.
        Instance.SetActive(false);

        // Both keys must be present. "type" also indexes the jewel dictionary and the stone-name
        // list.
        int type = _data.Get<int>("type");
        MaterialClassType classType = _data.Get<MaterialClassType>("result");

        DictionaryInfo.Jewel jewel = CoreBase.Game.Dictionary.Jewels[type];
        // The class's integer value selects the icon level. For example, a class with value 3 gets
        // the jewel's level-3 icon.
        SetImage(OutputMaterialImageProperty, jewel.GetIconByLevel((int)classType), false);

        // The resource path ends in the class's integer value. For example, value 2 gives
        // "materialClassBackground/material_background2".
        SetImageFromResource(OutputMaterialClassProperty, "materialClassBackground/material_background" + (int)classType, false);

        // The line holds the stone name, then the class color tag, then on a new line the
        // localized class name in parentheses. The class value indexes the class-name list.
        OutputMaterialName = "[FFF5BB]" + (string)Language.Jewellery_Dialog.StoneName[type] + "[FFF5BB]" + GetColorByMaterialClass(classType) + "\n(" + (string)Language.Forge_Dialog.Material_Types[(int)classType] + ")";

        UpdateAnchors();
        
        Instance.SetActive(true);
    }

    /// <summary>
    /// Maps each material class to a color tag. Any other value yields an empty string, so the text
    /// keeps the color before it.
    /// </summary>
    private string GetColorByMaterialClass(MaterialClassType classType)
    {
        switch (classType)
        {
            case MaterialClassType.Legendary:
                return "[efba00]";
            case MaterialClassType.Epic:
                return "[84268f]";
            case MaterialClassType.Magic:
                return "[1860aa]";
            case MaterialClassType.Unusual:
                return "[46870d]";
            case MaterialClassType.Usual:
                return "[ffffff]";
            case MaterialClassType.Simple:
                return "[7d7d7d]";
            default:
                return string.Empty;
        }
    }
}
