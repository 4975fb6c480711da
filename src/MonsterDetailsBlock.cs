/*
 * Fills a monster details view from the panel data and lets the player tap reward icons to see
 * what they are. CreateControls reads the localised names and descriptions, level, current and
 * maximum health and the hit rewards, creates a MonsterItem for at most five rewards and registers
 * each with a HintControl, remembering which item belongs to which hint target. On a click,
 * ItemClickHandler looks the item up by the active target's id and sets the hint text from
 * GetPresentDescription. Clean releases the hint after the base cleanup, after which clicks do
 * nothing.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using EZData;
using System;

internal class MonsterDetailsBlock : DialogControl
{
    int _skinItemsScroll;
    HintControl _hint;
    /// <summary>
    /// Maps a hint target id to the reward item registered for it; filled in CreateControls and
    /// read by ItemClickHandler.
    /// </summary>
    Dictionary<int, MonsterItem> _items;
    private readonly EZData.Collection<MonsterItem> _privateSkins = new EZData.Collection<MonsterItem>(false);

    private readonly EZData.Property<string> _privateMonsterNameProperty = new EZData.Property<string>();
    public EZData.Collection<MonsterItem> Skins { get { return _privateSkins; } }

    private readonly EZData.Property<string> _privateHealthTextProperty = new EZData.Property<string>();

    public EZData.Property<string> MonsterNameProperty { get { return _privateMonsterNameProperty; } }

    public string MonsterName
    {
        get { return MonsterNameProperty.GetValue(); }
        set { MonsterNameProperty.SetValue(value); }
    }


    public EZData.Property<string> HealthTextProperty { get { return _privateHealthTextProperty; } }

    public string HealthText
    {
        get { return HealthTextProperty.GetValue(); }
        set { HealthTextProperty.SetValue(value); }
    }
    private readonly EZData.Property<float> _privateProgressValueProperty = new EZData.Property<float>();

    public EZData.Property<float> ProgressValueProperty { get { return _privateProgressValueProperty; } }

    public float ProgressValue
    {
        get { return ProgressValueProperty.GetValue(); }
        set { ProgressValueProperty.SetValue(value); }
    }
    private readonly EZData.Property<string> _privateProgressStringProperty = new EZData.Property<string>();

    public EZData.Property<string> ProgressStringProperty { get { return _privateProgressStringProperty; } }

    public string ProgressString
    {
        get { return ProgressStringProperty.GetValue(); }
        set { ProgressStringProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateMonsterDetailsProperty = new EZData.Property<string>();

    public EZData.Property<string> MonsterDetailsProperty { get { return _privateMonsterDetailsProperty; } }

    public string MonsterDetails
    {
        get { return MonsterDetailsProperty.GetValue(); }
        set { MonsterDetailsProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateMonsterInfoTitleProperty = new EZData.Property<string>();

    public EZData.Property<string> MonsterInfoTitleProperty { get { return _privateMonsterInfoTitleProperty; } }

    public string MonsterInfoTitle
    {
        get { return MonsterInfoTitleProperty.GetValue(); }
        set { MonsterInfoTitleProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateMonsterInfoText1Property = new EZData.Property<string>();

    public EZData.Property<string> MonsterInfoText1Property { get { return _privateMonsterInfoText1Property; } }

    public string MonsterInfoText1
    {
        get { return MonsterInfoText1Property.GetValue(); }
        set { MonsterInfoText1Property.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateMonsterInfoText2Property = new EZData.Property<string>();

    public EZData.Property<string> MonsterInfoText2Property { get { return _privateMonsterInfoText2Property; } }

    public string MonsterInfoText2
    {
        get { return MonsterInfoText2Property.GetValue(); }
        set { MonsterInfoText2Property.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateMonsterInfoText3Property = new EZData.Property<string>();

    public EZData.Property<string> MonsterInfoText3Property { get { return _privateMonsterInfoText3Property; } }

    public string MonsterInfoText3
    {
        get { return MonsterInfoText3Property.GetValue(); }
        set { MonsterInfoText3Property.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateMaterialListTitleProperty = new EZData.Property<string>();

    public EZData.Property<string> MaterialListTitleProperty { get { return _privateMaterialListTitleProperty; } }

    public string MaterialListTitle
    {
        get { return MaterialListTitleProperty.GetValue(); }
        set { MaterialListTitleProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateBackButtonTextProperty = new EZData.Property<string>();

    public EZData.Property<string> BackButtonTextProperty { get { return _privateBackButtonTextProperty; } }

    public string BackButtonText
    {
        get { return BackButtonTextProperty.GetValue(); }
        set { BackButtonTextProperty.SetValue(value); }
    }

    public void BackClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
        PanelManager.Back();
    }

    public MonsterDetailsBlock()
        : base("Monsters/InfoControlWithoutClanText")
    {
    }

    public override Transform ContentTransform
    {
        get
        {
            // Content lives under the child named Container rather than directly under the
            // instance.
            var ContentTransform = this.Instance.transform.Find("Container");
            return ContentTransform;
        }
    }

    public override Point PreferableSize
    {
        get
        {
            // The preferred height is the sum of the bounds heights of three named text widgets
            // measured against the instance, rounded to an int and passed to the size controller
            // before the base size is returned; 120.4 + 48.2 + 36.1 = 204.7 gives 205.
            var description = Instance.transform.Find("Description");
            var description1 = Instance.transform.Find("MonsterDescription1");
            var description2 = Instance.transform.Find("MonsterDescription2");
            var boundsDescription = NGUIMath.CalculateRelativeWidgetBounds(Instance.transform, description);
            var boundsDescription1 = NGUIMath.CalculateRelativeWidgetBounds(Instance.transform, description1);
            var boundsDescription2 = NGUIMath.CalculateRelativeWidgetBounds(Instance.transform, description2);
            _preferableSizeController.SetParameter("height", Mathf.RoundToInt(boundsDescription.size.y + boundsDescription1.size.y + boundsDescription2.size.y));
            return base.PreferableSize;
        }
    }


    public override void Clean()
    {
        base.Clean();
        // The hint is cleaned after the base cleanup and the field cleared, which is what
        // ItemClickHandler checks to ignore later clicks.
        if (_hint != null)
        {
            _hint.Clean();
            _hint = null;
        }
    }

    private void ItemClickHandler()
    {
        if (_hint == null)
            return;

        // Indexing throws KeyNotFoundException if the active target's id was never stored in
        // _items.
        var item = _items[_hint.ActiveTarget.Id];
        var data = new PanelData();
        // The text is wrapped in an NGUI colour tag; its closing [-] also ends the class colour
        // that material descriptions open.
        data.Set("text", "[FFE49C]" + GetPresentDescription(item.PresentData) + "[-]");
        _hint.SetData(data);
    }

    private string GetPresentDescription(PresentData present)
    {
        // Maps a reward to a localised name; types not listed fall back to the enum name.
        switch (present.Type)
        {
            case PresentType.Experience:
                return Language.Common.Experience;
            case PresentType.Money:
                return Language.Common.Gold;
            case PresentType.Item:
                return (string)Language.Items.Name[present.ItemId];
            case PresentType.Unit:
                // Units use the localised name when the check finds one, otherwise the name from
                // the game dictionary.
                var str = Language.Units.Name.ContainsKey(present.UnitId.ToString())// get local translate for unit by id 
                    ? Language.Units.Name[(int)present.UnitId].ToString()
                    : CoreBase.Game.Dictionary.Units[present.UnitId].Name.ToString();
                return str;
            case PresentType.Material:
                // After the name, [-] closes the caller's colour and the class name follows in
                // parentheses in a per-class colour; name N and class name C give N[-] [efba00](C)
                // for Legendary. Unknown classes give an empty string.
                switch (present.MaterialClassType)
                {
                    case MaterialClassType.Legendary:
                        return Language.Materials.Name[present.MaterialId] + "[-] [efba00](" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Epic:
                        return Language.Materials.Name[present.MaterialId] + "[-] [84268f](" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Magic:
                        return Language.Materials.Name[present.MaterialId] + "[-] [1860aa](" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Unusual:
                        return Language.Materials.Name[present.MaterialId] + "[-] [46870d](" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Usual:
                        return Language.Materials.Name[present.MaterialId] + "[-] [ffffff](" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    case MaterialClassType.Simple:
                        return Language.Materials.Name[present.MaterialId] + "[-] [7d7d7d](" + (string)Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
                    default:
                        return string.Empty;
                }
            case PresentType.Resource:
                // Resource types not listed give an empty string.
                switch (present.Resource)
                {
                    case ResourceType.Wood:
                        return Language.Common.Wood;
                    case ResourceType.Stone:
                        return Language.Common.Stone;
                    case ResourceType.Metal:
                        return Language.Common.Metal;
                    case ResourceType.Food:
                        return Language.Common.Food;
                    case ResourceType.Silver:
                        return Language.Common.Silver;
                    default:
                        return string.Empty;
                }
            case PresentType.VipPoints:
                return Language.Bank_Dialog.VipPoints;
            case PresentType.LoyaltyPoints:
                return Language.Common.PointsOfLoyalty;
            case PresentType.ValourPoints:
                return Language.Common.PointsOfValour;
            default:
                return present.Type.ToString();
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Children of this block are laid out horizontally.
        _layoutType = LayoutType.Horizontal;

        var names = Data.Get<Dictionary<string, string>>("names");
        var descriptions = Data.Get<Dictionary<string, string>>("descriptions");
        var level = Data.Get<int>("level");
        var monsterHealth = Data.Get<double>("MonsterHealth");
        var maxHealth = Data.Get<double>("MaxHealth");
        var hitPresents = Data.Get<ArrayData<PresentData>>("HitPresents");
        // Created before the items so each one can be registered as a hint target.
        _hint = new HintControl(Instance, 50);

        _items = new Dictionary<int, MonsterItem>();
        if (hitPresents != null)
        {
            // At most five rewards are shown: after adding the one at index 4 the loop breaks. A
            // null list adds none.
            for (var i = 0; i < hitPresents.Count; i++)
            {
                var item = new MonsterItem(hitPresents[i]);
                AddChild(item);
                _hint.RegisterTarget(item.Instance, item.Instance, this, ItemClickHandler);
                // The key is the id of the last entry in Targets, expected to be the target just
                // registered; Dictionary.Add throws on a duplicate id.
                _items.Add(_hint.Targets[_hint.Targets.Count - 1].Id, item);

                if (i >= 4)
                    break;
            }
        }

        // Names and descriptions fall back to an empty string when there is no entry for the
        // current language.
        MonsterName = string.Format(Language.InvadersReport_Dialog.UnitNameAndLevel, names.ContainsKey(LanguageInitializer.currentLang) ? names[LanguageInitializer.currentLang] : string.Empty, level);
        HealthText = Language.InvadersReport_Dialog.Life;

        // The health ratio drives the bar and, as a percentage rounded to two decimals, the label:
        // 750 of 1000 gives 0.75 and "75", 1 of 3 gives "33.33". The number is formatted with the
        // current culture, and a zero maximum yields a non-finite double rather than an exception.
        ProgressValue = (float)(monsterHealth / maxHealth);
        ProgressString = Helper.FormatPercent(Math.Round((monsterHealth / maxHealth) * 100, 2).ToString());
        MonsterDetails = descriptions.ContainsKey(LanguageInitializer.currentLang) ? descriptions[LanguageInitializer.currentLang] : string.Empty;
        MonsterInfoTitle = Language.InvadersReport_Dialog.InvadersInfo;
        MonsterInfoText1 = Language.InvadersReport_Dialog.AttackInvadersCanOnlyClans;
        MonsterInfoText2 = Language.InvadersReport_Dialog.ClanPunchFinalGetReward;
        // The third info line is left empty.
        MonsterInfoText3 = string.Empty;
        MaterialListTitle = Language.InvadersReport_Dialog.CanGetSpecialMaterial;
        BackButtonText = Language.InvadersReport_Dialog.Return_Btn;
    }
}
