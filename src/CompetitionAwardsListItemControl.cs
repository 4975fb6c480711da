/*
 * Builds one reward row in a competition's award list. The row has a coloured title, a signed
 * count and an icon, and VisibleIcon says which kind of icon it uses. A row can be built from a
 * PresentData or from a raw value, present type, resource type and sign; in the raw case _noData
 * sends CreateControls to ApplyAlternativePresents instead. Both paths write through the TitleText
 * and CountValue setters, which wrap the text in a colour tag before storing it in the bindable
 * Title and Count properties. Icons are either a sprite name in NotURLImagePath or a texture that
 * SetImage loads into PresentIconProperty or PresentUnitIconProperty.
 */
using System;
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionAwardsListItemControl : DynamicControl
{
    /// <summary>
    /// Null when the raw-value constructor is used, so it is only read after the _noData check in
    /// CreateControls.
    /// </summary>
    private readonly PresentData _present;

    private bool _alternateTextColour;

    /// <summary>
    /// Raw-path inputs, read only by ApplyAlternativePresents; _resourceType matters only when
    /// _presentType is Resources.
    /// </summary>
    private int _presentValue;
    private PresentType _presentType;
    private ResourceType _resourceType;

    /// <summary>
    /// Chooses "+" or "-" as the sign of the raw-path count.
    /// </summary>
    private bool _increment;

    /// <summary>
    /// True only for rows built by the raw-value constructor; the PresentData constructor leaves it
    /// false, so CreateControls reads _present instead.
    /// </summary>
    private bool _noData;

    /// <summary>
    /// Stored as an int in VisibleIcon. NotURL means a sprite name in NotURLImagePath, Unit means
    /// the texture in PresentUnitIconProperty, and Other means the texture in PresentIconProperty.
    /// </summary>
    private enum VisibleIconType
    {
        NotURL,
        Unit,
        Other
    }

    /// <summary>
    /// Raw-value form used when no PresentData exists. resourceType defaults to the enum's zero
    /// value, and increment defaults to a "+" sign.
    /// </summary>
    public CompetitionAwardsListItemControl(int presentValue, PresentType presentType,
        ResourceType resourceType = default(ResourceType), bool increment = true, bool alternateTextColour = false)
        : base("Competitions/CompetitionAwardsListItemControl")
    {
        _noData = true;
        _presentValue = presentValue;
        _presentType = presentType;
        _resourceType = resourceType;
        _increment = increment;
        _alternateTextColour = alternateTextColour;
    }

    /// <summary>
    /// PresentData form: the type, resource, ids and value are all read from the present later, in
    /// CreateControls.
    /// </summary>
    public CompetitionAwardsListItemControl(PresentData present, bool alternateTextColour = false)
        : base("Competitions/CompetitionAwardsListItemControl")
    {
        _present = present;
        _alternateTextColour = alternateTextColour;
    }

    #region Properties

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }
    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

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

    private readonly Property<string> _privateNotURLImagePathProperty = new Property<string>();
    public Property<string> NotURLImagePathProperty
    {
        get { return _privateNotURLImagePathProperty; }
    }
    public string NotURLImagePath
    {
        get { return NotURLImagePathProperty.GetValue(); }
        set { NotURLImagePathProperty.SetValue(value); }
    }

    private readonly Property<Texture2D> _privatePresentIconProperty = new Property<Texture2D>();
    public Property<Texture2D> PresentIconProperty
    {
        get { return _privatePresentIconProperty; }
    }
    public Texture2D PresentIcon
    {
        get { return PresentIconProperty.GetValue(); }
        set { PresentIconProperty.SetValue(value); }
    }

    private readonly Property<Texture2D> _privatePresentUnitIconProperty = new Property<Texture2D>();
    public Property<Texture2D> PresentUnitIconProperty
    {
        get { return _privatePresentUnitIconProperty; }
    }
    public Texture2D PresentUnitIcon
    {
        get { return PresentUnitIconProperty.GetValue(); }
        set { PresentUnitIconProperty.SetValue(value); }
    }

    /// <summary>
    /// Holds a VisibleIconType cast to int. The default branch of CreateControls and the types
    /// ApplyAlternativePresents doesn't handle never assign it.
    /// </summary>
    private readonly Property<int> _privateVisibleIconProperty = new Property<int>();
    public Property<int> VisibleIconProperty
    {
        get { return _privateVisibleIconProperty; }
    }
    public int VisibleIcon
    {
        get { return VisibleIconProperty.GetValue(); }
        set { VisibleIconProperty.SetValue(value); }
    }

    #endregion

    #region Methods

    protected override void CreateControls()
    {
        base.CreateControls();

        // Raw rows return here, before any use of _present, which is null for them.
        if (_noData)
        {
            ApplyAlternativePresents();
            return;
        }

        // "+" is kept for amounts such as XP, gold or points. Item, Unit and Material switch it to
        // "x", so three of an item reads as "x" followed by 3.
        var countSign = "+";

        switch (_present.Type)
        {
            case PresentType.XP:
                TitleText = Language.Common.Experience;
                VisibleIcon = (int) VisibleIconType.NotURL;
                NotURLImagePath = "icon_01_xp";
                break;
            case PresentType.Gold:
                TitleText = Language.Common.Gold;
                VisibleIcon = (int) VisibleIconType.NotURL;
                NotURLImagePath = "resource_gold";
                break;
            case PresentType.Item:
                countSign = "x";
                // The item id indexes both the localized name table and the game dictionary entry
                // whose IconURL is loaded as the texture.
                TitleText = Language.Items.Name[_present.ItemId];
                SetImage(PresentIconProperty, CoreBase.Game.Dictionary.Items[_present.ItemId].IconURL);
                VisibleIcon = (int) VisibleIconType.Other;
                break;
            // The icon kind is set before the inner switch. A resource not listed there leaves the
            // title and image path unset, but the count is still written below.
            case PresentType.Resources:
                VisibleIcon = (int) VisibleIconType.NotURL;
                switch (_present.Resource)
                {
                    case ResourceType.Wood:
                        TitleText = Language.Common.Wood;
                        NotURLImagePath = "icon_18_wood_production";
                        break;
                    case ResourceType.Stone:
                        TitleText = Language.Common.Stone;
                        NotURLImagePath = "icon_19_stone_production";
                        break;
                    case ResourceType.Metal:
                        TitleText = Language.Common.Metal;
                        NotURLImagePath = "icon_20_metal_production";
                        break;
                    case ResourceType.Food:
                        TitleText = Language.Common.Food;
                        NotURLImagePath = "icon_17_food_production";
                        break;
                    case ResourceType.Silver:
                        TitleText = Language.Common.Silver;
                        NotURLImagePath = "icon_21_silver_production";
                        break;
                }
                break;
            case PresentType.Unit:
                countSign = "x";
                // The unit id is cast to int for the name table but passed as is to the
                // dictionary, whose entry DataHelper turns into the icon.
                TitleText = Language.Units.Name[(int) _present.UnitId].ToString();
                SetImage(PresentUnitIconProperty, DataHelper.GetUnitIcon(CoreBase.Game.Dictionary.Units[_present.UnitId]));
                VisibleIcon = (int) VisibleIconType.Unit;
                break;
            case PresentType.Material:
                countSign = "x";
                TitleText = Language.Materials.Name[_present.MaterialId].ToString();
                SetImage(PresentIconProperty, CoreBase.Game.Dictionary.Materials[_present.MaterialId].Icon);
                VisibleIcon = (int) VisibleIconType.Other;
                break;
            case PresentType.VIPPoints:
                TitleText = Language.Bank_Dialog.VipPoints;
                VisibleIcon = (int) VisibleIconType.NotURL;
                NotURLImagePath = "icon_75_vip_points";
                break;
            case PresentType.AlliancePointsLoyalty:
                TitleText = Language.Common.PointsOfLoyalty;
                VisibleIcon = (int)VisibleIconType.NotURL;
                NotURLImagePath = "loyalnost";
                break;
            case PresentType.AlliancePointsValour:
                TitleText = Language.Common.PointsOfValour;
                VisibleIcon = (int) VisibleIconType.NotURL;
                NotURLImagePath = "doblest";
                break;
            // Unhandled present types show the enum name as the title and set no icon.
            default:
                TitleText = _present.Type.ToString();
                break;
        }

        // Every PresentData row ends here. For example, a Gold present with Value 1500 becomes "+"
        // followed by 1500 as formatted by Helper.FormatNumberWithSeparator.
        CountValue = countSign + Helper.FormatNumberWithSeparator(_present.Value, countAfterZero: 0);
    }

    /// <summary>
    /// Handles only AlliancePointsValour and Resources. For any other _presentType, title and icon
    /// stay unset while the count is still written. Silver uses a different sprite name here than
    /// in CreateControls.
    /// </summary>
    private void ApplyAlternativePresents()
    {
        switch (_presentType)
        {
            case PresentType.AlliancePointsValour:
                TitleText = Language.Common.PointsOfValour;
                VisibleIcon = (int)VisibleIconType.NotURL;
                NotURLImagePath = "doblest";
                break;
            case PresentType.Resources:
                VisibleIcon = (int) VisibleIconType.NotURL;
                switch (_resourceType)
                {
                    case ResourceType.Wood:
                        TitleText = Language.Common.Wood;
                        NotURLImagePath = "icon_18_wood_production";
                        break;
                    case ResourceType.Stone:
                        TitleText = Language.Common.Stone;
                        NotURLImagePath = "icon_19_stone_production";
                        break;
                    case ResourceType.Metal:
                        TitleText = Language.Common.Metal;
                        NotURLImagePath = "icon_20_metal_production";
                        break;
                    case ResourceType.Food:
                        TitleText = Language.Common.Food;
                        NotURLImagePath = "icon_17_food_production";
                        break;
                    case ResourceType.Silver:
                        TitleText = Language.Common.Silver;
                        NotURLImagePath = "icon_21_silver_production_color";
                        break;
                }
                break;
        }

        // For example, _presentValue 200 with _increment false gives "-" followed by the formatted
        // 200.
        CountValue = (_increment ? "+" : "-") + Helper.FormatNumberWithSeparator(_presentValue, countAfterZero: 0);
    }

    /// <summary>
    /// Write-only and virtual. It wraps the text in an NGUI colour tag, one of two chosen by
    /// _alternateTextColour, and closes it with "[-]".
    /// </summary>
    protected virtual string TitleText
    {
        set { Title = (_alternateTextColour ? "[dca563]" : "[553615]") + value + "[-]"; }
    }

    /// <summary>
    /// Same wrapping as TitleText, with its own pair of colours for the count.
    /// </summary>
    protected virtual string CountValue
    {
        set { Count = (_alternateTextColour ? "[ffe49c]" : "[8E0802]") + value + "[-]"; }
    }

    #endregion
}
