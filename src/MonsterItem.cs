/*
 * Shows one reward as an icon, chosen in CreateControls by the reward type in PresentData. Items,
 * materials and jewels take their icon from the game dictionary, money uses a fixed resource
 * image, and other types leave the image unset. Materials with a known class also get a class
 * background, and jewels show a MaterialClass sprite tinted with the class colour.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class MonsterItem : DynamicControl
{
    public MonsterItem(PresentData presentData) :base("Quest/MonsterItem")
    {
        PresentData = presentData;
    }

    private readonly EZData.Property<Texture2D> _privateItemImageProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> ItemImageProperty { get { return _privateItemImageProperty; } }

    public Texture2D ItemImage
    {
        get { return ItemImageProperty.GetValue(); }
        set { ItemImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateMaterialClassProperty = new EZData.Property<Texture2D>();

    public EZData.Property<Texture2D> MaterialClassProperty { get { return _privateMaterialClassProperty; } }

    public Texture2D MaterialClass
    {
        get { return MaterialClassProperty.GetValue(); }
        set { MaterialClassProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsJewelProperty = new EZData.Property<bool>();

    public EZData.Property<bool> IsJewelProperty { get { return _privateIsJewelProperty; } }

    public bool IsJewel
    {
        get { return IsJewelProperty.GetValue(); }
        set { IsJewelProperty.SetValue(value); }
    }

    /// <summary>
    /// Set once in the constructor and dereferenced in CreateControls, so it must not be null when
    /// the controls are built.
    /// </summary>
    public PresentData PresentData { get; private set; }

    protected override void CreateControls()
    {
        base.CreateControls();
        switch (PresentData.Type)
        {
            case PresentType.Item:
                SetImage(ItemImageProperty, CoreBase.Game.Dictionary.Items[PresentData.ItemId].IconURL);
                break;
            case PresentType.Material:
                SetImage(ItemImageProperty, CoreBase.Game.Dictionary.Materials[PresentData.MaterialId].Icon);
                // Undefined class gets no background; otherwise the path ends in the class's
                // numeric value, so value 3 gives material_background3.
                if (PresentData.MaterialClassType != MaterialClassType.Undefined)
                    SetImageFromResource(MaterialClassProperty, string.Concat("materialClassBackground/material_background", (int)PresentData.MaterialClassType));
                break;
            case PresentType.Money:
                SetImageFromResource(ItemImageProperty, "market/market_money");
                break;
            case PresentType.Jewel:
                IsJewel = true;
                // The sprite is turned on directly and tinted from the class colour string; the
                // class value also serves as the level when picking the jewel icon.
                UISprite sprite = Instance.transform.Find("MaterialClass").GetComponent<UISprite>();
                sprite.gameObject.SetActive(true);
                Color c;
                NguiColorBinding.HexToColor(DataHelper.GetMaterialClassTypeColor(PresentData.MaterialClassType), out c);
                sprite.color = c;
                SetImage(ItemImageProperty, CoreBase.Game.Dictionary.Jewels[PresentData.JewelryId].GetIconByLevel((int)PresentData.MaterialClassType));
                break;
        }
    }
}
