/*
 * Builds one reward row in a mail report: an icon, a signed amount and a click hint that names the
 * reward. A row is made either from a bare resource type and amount or from a PresentData record.
 * CreateControls turns the record into an icon, an optional background or tint and the final
 * count, then registers the row with the "hint" control found in its data. On click,
 * ItemClickHandler turns the same record into a localized, color-tagged description and pushes it
 * into that hint. Both constructors resolve a colors helper, which the description needs for
 * material and jewel rarity colors.
 */
using System;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class ReportPresentItem : DynamicControl
{
    /// <summary>
    /// Resource-only row: with no PresentData, CreateControls uses only the market icon switch and
    /// this count, and the hint shows the plain resource name.
    /// </summary>
    public ReportPresentItem(ResourceType resourceType, int count) : base("Mail/Report/Block/ReportResourceItem")
    {
        _resourceType = resourceType;
        _count = count;
        colorsHelper = IoCSetup.Resolve<IColorsHelper>(new object[0]);
    }

    /// <summary>
    /// Row driven by a reward record. The caller may pick another prefab, and the type, ids and
    /// value are all read from the record when the controls are built.
    /// </summary>
    public ReportPresentItem(PresentData presentData, string prefabName = "Mail/Report/Block/ReportMonsterResourceItem")
        : base(prefabName)
    {
        _presentData = presentData;
        colorsHelper = IoCSetup.Resolve<IColorsHelper>(new object[0]);
    }

    public EZData.Property<UnityEngine.Texture2D> IconProperty
    {
        get { return _privateIconProperty; }
    }

    public UnityEngine.Texture2D Icon
    {
        get { return IconProperty.GetValue(); }
        set { IconProperty.SetValue(value); }
    }

    public EZData.Property<UnityEngine.Texture2D> ImageBackgroundProperty
    {
        get { return _privateImageBackgroundProperty; }
    }

    public UnityEngine.Texture2D ImageBackground
    {
        get { return ImageBackgroundProperty.GetValue(); }
        set { ImageBackgroundProperty.SetValue(value); }
    }

    public EZData.Property<string> CountProperty
    {
        get { return _privateCountProperty; }
    }

    public string Count
    {
        get { return CountProperty.GetValue(); }
        set { CountProperty.SetValue(value); }
    }

    public EZData.Property<bool> IsMaterialProperty
    {
        get { return _privateIsMaterialProperty; }
    }

    public bool IsMaterial
    {
        get { return IsMaterialProperty.GetValue(); }
        set { IsMaterialProperty.SetValue(value); }
    }

    public EZData.Property<bool> IsJewelProperty
    {
        get { return _privateIsJewelProperty; }
    }

    public bool IsJewel
    {
        get { return IsJewelProperty.GetValue(); }
        set { IsJewelProperty.SetValue(value); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Turned on for every row, whatever the reward type.
        IsMaterial = true;

        // "+" stays for gold, experience, VIP and resources; counted things (items, units,
        // materials, jewels) switch it to "x".
        var formatSymbol = "+";

        if (_presentData != null)
        {
            switch (_presentData.Type)
            {
                case PresentType.Gold:
                    SetImageFromResource(IconProperty, "bonuses/gold");
                    break;
                case PresentType.Experience:
                    SetImageFromResource(IconProperty, "bonuses/xp");
                    break;
                case PresentType.Vip:
                    SetImageFromResource(IconProperty, "bonuses/vip");
                    break;
                // Item, unit, material and jewel icons come from dictionary entries looked up by
                // id, so every id must exist in the game dictionary.
                case PresentType.Item:
                    formatSymbol = "x";
                    SetImage(IconProperty, CoreBase.Game.Dictionary.Items[_presentData.ItemId].IconURL);
                    break;
                case PresentType.Unit:
                    formatSymbol = "x";
                    SetImage(IconProperty, DataHelper.GetUnitIcon(CoreBase.Game.Dictionary.Units[_presentData.UnitId]));
                    break;
                case PresentType.Material:
                    formatSymbol = "x";
                    SetImage(IconProperty, CoreBase.Game.Dictionary.Materials[_presentData.MaterialId].Icon);
                    // Picks the material background sprite by appending the integer value of the
                    // class type to the path.
                    SetImageFromResource(ImageBackgroundProperty, "materialClassBackground/material_background" + (int)_presentData.MaterialClassType);
                    break;
                case PresentType.Jewellery:
                    IsJewel = true;
                    formatSymbol = "x";
                    // Chooses the jewel icon by level, using the class type's integer value as
                    // that level.
                    SetImage(IconProperty, CoreBase.Game.Dictionary.Jewels[_presentData.JewelryId].GetIconByLevel((int)_presentData.MaterialClassType));

                    // Tints the MaterialClass sprite inside the prefab with the rarity color,
                    // parsed from a hex string into a Unity color.
                    var back = Instance.transform.Find("Tile/IconContainer/MaterialClass").GetComponent<UISprite>();
                    UnityEngine.Color color;
                    NguiColorBinding.HexToColor(DataHelper.GetMaterialClassTypeColor(_presentData.MaterialClassType), out color);
                    back.color = color;
                    break;
                // Copies the resource type so that the resource switch below sets the market icon
                // for this present.
                case PresentType.Resource:
                    _resourceType = _presentData.Resource;
                    break;
            }

            // When a record is present, its value always supplies the count, replacing anything
            // from the constructor.
            _count = _presentData.Value;
        }

        // Sets the market icon for a resource-only row or for a Resource present copied above.
        switch (_resourceType)
        {
            case ResourceType.Food:
                SetImageFromResource(IconProperty, "market/market_food");
                break;
            case ResourceType.Wood:
                SetImageFromResource(IconProperty, "market/market_wood");
                break;
            case ResourceType.Metal:
                SetImageFromResource(IconProperty, "market/market_metal");
                break;
            case ResourceType.Stone:
                SetImageFromResource(IconProperty, "market/market_stone");
                break;
            case ResourceType.Silver:
                SetImageFromResource(IconProperty, "market/market_silver");
                break;
        }

        // Example: an item present with Value 1500 gives "x" followed by 1500 formatted with
        // separators and no decimals.
        Count = formatSymbol + Helper.FormatNumberWithSeparator(_count, 0);

        // The hint control is looked up from the data by key; without one the row shows no
        // description on click.
        _hint = Data.Get<HintControl>("hint");

        if (_hint != null)
        {
            // Registers this row's instance as the hint target, with ItemClickHandler supplying
            // the text.
            _hint.RegisterTarget(Instance, Instance, Parent, ItemClickHandler);
        }
    }

    /// <summary>
    /// Builds the hint text for each reward type. Material and jewel names are followed by "[-]",
    /// which closes the color tag the caller opens, then a rarity color code from colorsHelper and
    /// the localized class name in parentheses. An unknown class type falls through to an empty
    /// string, and types without a case return the enum name.
    /// </summary>
    private string GetPresentDescription(PresentData present)
    {
        switch (present.Type)
        {
            case PresentType.Experience:
                return Language.Common.Experience;
            case PresentType.Gold:
                return Language.Common.Gold;
            case PresentType.Item:
                return Language.Items.Name[present.ItemId];
            case PresentType.Resource:
                return GetResourcePresentDescription(present.Resource);
            case PresentType.Unit:
                // Uses the localized unit name when one is present, otherwise the dictionary
                // unit's own name.
                return Language.Units.Name.ContainsKey(present.UnitId.ToString()) ? Language.Units.Name[(int)present.UnitId].ToString() : CoreBase.Game.Dictionary.Units[present.UnitId].Name.ToString();
            case PresentType.Material:
                switch (present.MaterialClassType)
                {
                    case MaterialClassType.Legendary:
                        return Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetLegendaryColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Epic:
                        return Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetEpicColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Magic:
                        return Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetMagicColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Unusual:
                        return Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetUnusualColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Usual:
                        return Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetUsualColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Simple:
                        return Language.Materials.Name[present.MaterialId] + "[-] " + colorsHelper.GetSimpleColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                }
                break;
            case PresentType.Vip:
                return Language.Bank_Dialog.VipPoints;
            case PresentType.Valour:
                return Language.Common.PointsOfValour;
            case PresentType.Loyalty:
                return Language.Common.PointsOfLoyalty;
            case PresentType.Jewellery:
                switch (present.MaterialClassType)
                {
                    case MaterialClassType.Legendary:
                        return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] " + colorsHelper.GetLegendaryColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Epic:
                        return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] " + colorsHelper.GetEpicColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Magic:
                        return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] " + colorsHelper.GetMagicColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Unusual:
                        return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] " + colorsHelper.GetUnusualColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Usual:
                        return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] " + colorsHelper.GetUsualColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Simple:
                        return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] " + colorsHelper.GetSimpleColor() + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                }
                break;
            default:
                return present.Type.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the localized resource name; any other resource type gives an empty string.
    /// </summary>
    private string GetResourcePresentDescription(ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Food:
                return Language.Common.Food;
            case ResourceType.Wood:
                return Language.Common.Wood;
            case ResourceType.Metal:
                return Language.Common.Metal;
            case ResourceType.Stone:
                return Language.Common.Stone;
            case ResourceType.Silver:
                return Language.Common.Silver;
        }

        return string.Empty;
    }

    /// <summary>
    /// Called by the hint when the row is clicked; does nothing before the game core exists.
    /// </summary>
    private void ItemClickHandler()
    {
        if (CoreBase.Game == null)
        {
            return;
        }

        var presentHint = new PanelData();
        // Rows built from a record describe the record; resource-only rows describe the resource
        // type.
        string desc = _presentData != null ? GetPresentDescription(_presentData) : GetResourcePresentDescription(_resourceType);

        // Wraps the description in an NGUI color tag. The inner "[-]" in material and jewel names
        // ends this color early, so the rarity color applies to the class label.
        presentHint.Set("text", "[FFE49C]" + desc + "[-]");

        _hint.SetData(presentHint);
    }

    /// <summary>
    /// Set by the constructor or copied from a Resource present in CreateControls.
    /// </summary>
    private ResourceType _resourceType;
    /// <summary>
    /// Replaced by the present's value when a record is given.
    /// </summary>
    private int _count;
    private readonly PresentData _presentData;
    private HintControl _hint;

    private readonly EZData.Property<UnityEngine.Texture2D> _privateIconProperty = new EZData.Property<UnityEngine.Texture2D>();
    private readonly EZData.Property<UnityEngine.Texture2D> _privateImageBackgroundProperty = new EZData.Property<UnityEngine.Texture2D>();
    private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();

    private readonly EZData.Property<bool> _privateIsMaterialProperty = new EZData.Property<bool>();
    private readonly EZData.Property<bool> _privateIsJewelProperty = new EZData.Property<bool>();
    protected IColorsHelper colorsHelper;
}
