/*
 * Drives a hero panel block whose public Property objects are bound to the view, keeping them in
 * step with the current city's hero. CreateControls subscribes to six hero-manager events, and
 * Clean must remove the same six. Every one of those events rebuilds the whole block through
 * UpdateControls, which reads level, experience, spell power, skin, free points, the item worn in
 * each slot and the ticket icons. FrameUpdate separately refreshes the boost countdown text on
 * every frame. Click handlers play a sound and hand off to PanelManager, and ShowInventory decides
 * between the slot inventory and a prompt to go to the forge.
 */
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HeroEquipmentBlock : DynamicControl
{
    /// <summary>
    /// Each private Property backs a public pair: an XProperty getter that the view binds to, and a
    /// plain get/set wrapper for code. The fields are readonly so a binding always stays on the
    /// same Property instance; replacing one would leave the view attached to the old object.
    /// </summary>
    private readonly Property<Sprite> _privateHeroModelProperty = new Property<Sprite>();
    private readonly Property<int> _privateLevelProperty = new Property<int>();
    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<float> _privateExpSliderValueProperty = new Property<float>();
    private readonly Property<bool> _privateExpVisibleProperty = new Property<bool>();
    private readonly Property<float> _privateSpellPowerSliderValueProperty = new Property<float>();
    /// <summary>
    /// ExpText, Slash and ExpMaxText form the "current / needed" label. At the top level,
    /// SetHeroLevel turns ExpText into the maximum word and empties the other two.
    /// </summary>
    private readonly Property<string> _privateExpTextProperty = new Property<string>();
    private readonly Property<string> _privateExpMaxTextProperty = new Property<string>();
    private readonly Property<string> _privateSlashProperty = new Property<string>();
    private readonly Property<string> _privatePowerTextProperty = new Property<string>();
    private readonly Property<string> _privatePowerMaxTextProperty = new Property<string>();
    /// <summary>
    /// FreePoints and FreePointsMonster are copied straight from the hero on every UpdateControls
    /// call.
    /// </summary>
    private readonly Property<int> _privateFreePointsProperty = new Property<int>();
    private readonly Property<int> _privateFreePointsMonsterProperty = new Property<int>();
    private readonly Property<Texture2D> _privateChangeNameIconProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateChangeSkinIconProperty = new Property<Texture2D>();
    /// <summary>
    /// Each equipment slot has three properties: the item icon, a flag that is true when the slot
    /// is empty and the placeholder background should show, and a texture chosen by the worn item's
    /// ClassType.
    /// </summary>
    private readonly Property<Texture2D> _privateWearedHeadImageProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateWearedHeadBackVisibleProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateWearedHeadClassTypeProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateWearedArmorImageProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateWearedArmorBackVisibleProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateWearedArmorClassTypeProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateWearedBootsImageProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateWearedBootsBackVisibleProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateWearedBottsClassTypeProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateWearedWeaponImageProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateWearedWeaponBackVisibleProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateWearedWeaponClassTypeProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateWearedAccessoriesLeftImageProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateWearedAccessoriesLeftBackVisibleProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateWearedAccessoriesLeftClassTypeProperty = new Property<Texture2D>();
    private readonly Property<Texture2D> _privateWearedAccessoriesRightImageProperty = new Property<Texture2D>();
    private readonly Property<bool> _privateWearedAccessoriesRightBackVisibleProperty = new Property<bool>();
    private readonly Property<Texture2D> _privateWearedAccessoriesRightClassTypeProperty = new Property<Texture2D>();
    /// <summary>
    /// HeroFantomVisible follows hero.FantomId &gt; 0. FantomTimeLabel is written from the
    /// HeroFantomID boost in FrameUpdate.
    /// </summary>
    private readonly Property<bool> _privateHeroFantomVisibleProperty = new Property<bool>();
    private readonly Property<string> _privateFantomTimeLabelProperty = new Property<string>();
    
    public HeroEquipmentBlock() : base("Hero/EquipmentBlock2") { }

    #region Properties

    /// <summary>
    /// Wrapper pattern used for every property below: the getter returns the readonly field, and
    /// the value accessors go through GetValue and SetValue so that bound UI sees each change.
    /// </summary>
    public Property<Sprite> HeroModelProperty { get { return _privateHeroModelProperty; } }
    public Sprite HeroModel { get { return HeroModelProperty.GetValue(); } set { HeroModelProperty.SetValue(value); } }

    public Property<int> LevelProperty { get { return _privateLevelProperty; } }
    public int Level { get { return LevelProperty.GetValue(); } set { LevelProperty.SetValue(value); } }
 
    public Property<string> NameProperty { get { return _privateNameProperty; } }
    public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

    public Property<float> ExpSliderValueProperty { get { return _privateExpSliderValueProperty; } }
    public float ExpSliderValue { get { return ExpSliderValueProperty.GetValue(); } set { ExpSliderValueProperty.SetValue(value); } }

    public Property<bool> ExpVisibleProperty { get { return _privateExpVisibleProperty; } }
    public bool ExpVisible { get { return ExpVisibleProperty.GetValue(); } set { ExpVisibleProperty.SetValue(value); } }

    public Property<float> SpellPowerSliderValueProperty { get { return _privateSpellPowerSliderValueProperty; } }
    public float SpellPowerSliderValue { get { return SpellPowerSliderValueProperty.GetValue(); } set { SpellPowerSliderValueProperty.SetValue(value); } }

    public Property<string> ExpTextProperty { get { return _privateExpTextProperty; } }
    public string ExpText { get { return ExpTextProperty.GetValue(); } set { ExpTextProperty.SetValue(value); } }

    public Property<string> ExpMaxTextProperty { get { return _privateExpMaxTextProperty; } }
    public string ExpMaxText { get { return ExpMaxTextProperty.GetValue(); } set { ExpMaxTextProperty.SetValue(value); } }

    public Property<string> SlashProperty { get { return _privateSlashProperty; } }
    public string Slash { get { return SlashProperty.GetValue(); } set { SlashProperty.SetValue(value); } }

    public Property<string> PowerTextProperty { get { return _privatePowerTextProperty; } }
    public string PowerText { get { return PowerTextProperty.GetValue(); } set { PowerTextProperty.SetValue(value); } }

    public Property<string> PowerMaxTextProperty { get { return _privatePowerMaxTextProperty; } }
    public string PowerMaxText { get { return PowerMaxTextProperty.GetValue(); } set { PowerMaxTextProperty.SetValue(value); } }

    public Property<int> FreePointsProperty { get { return _privateFreePointsProperty; } }
    public int FreePoints { get { return FreePointsProperty.GetValue(); } set { FreePointsProperty.SetValue(value); } }

    public Property<int> FreePointsMonsterProperty { get { return _privateFreePointsMonsterProperty; } }
    public int FreePointsMonster { get { return FreePointsMonsterProperty.GetValue(); } set { FreePointsMonsterProperty.SetValue(value); } }

    public Property<Texture2D> ChangeNameIconProperty { get { return _privateChangeNameIconProperty; } }
    public Texture2D ChangeNameIcon { get { return ChangeNameIconProperty.GetValue(); } set { ChangeNameIconProperty.SetValue(value); } }

    public Property<Texture2D> ChangeSkinIconProperty { get { return _privateChangeSkinIconProperty; } }
    public Texture2D ChangeSkinIcon { get { return ChangeSkinIconProperty.GetValue(); } set { ChangeSkinIconProperty.SetValue(value); } }

    public Property<Texture2D> WearedHeadImageProperty { get { return _privateWearedHeadImageProperty; } }
    public Texture2D WearedHeadImage { get { return WearedHeadImageProperty.GetValue(); } set { WearedHeadImageProperty.SetValue(value); } }

    public Property<bool> WearedHeadBackVisibleProperty { get { return _privateWearedHeadBackVisibleProperty; } }
    public bool WearedHeadBackVisible { get { return WearedHeadBackVisibleProperty.GetValue(); } set { WearedHeadBackVisibleProperty.SetValue(value); } }

    public Property<Texture2D> WearedHeadClassTypeProperty { get { return _privateWearedHeadClassTypeProperty; } }
    public Texture2D WearedHeadClassType { get { return WearedHeadClassTypeProperty.GetValue(); } set { WearedHeadClassTypeProperty.SetValue(value); } }

    public Property<Texture2D> WearedArmorImageProperty { get { return _privateWearedArmorImageProperty; } }
    public Texture2D WearedArmorImage { get { return WearedArmorImageProperty.GetValue(); } set { WearedArmorImageProperty.SetValue(value); } }

    public Property<bool> WearedArmorBackVisibleProperty { get { return _privateWearedArmorBackVisibleProperty; } }
    public bool WearedArmorBackVisible { get { return WearedArmorBackVisibleProperty.GetValue(); } set { WearedArmorBackVisibleProperty.SetValue(value); } }

    public Property<Texture2D> WearedArmorClassTypeProperty { get { return _privateWearedArmorClassTypeProperty; } }
    public Texture2D WearedArmorClassType { get { return WearedArmorClassTypeProperty.GetValue(); } set { WearedArmorClassTypeProperty.SetValue(value); } }

    public Property<Texture2D> WearedBootsImageProperty { get { return _privateWearedBootsImageProperty; } }
    public Texture2D WearedBootsImage { get { return WearedBootsImageProperty.GetValue(); } set { WearedBootsImageProperty.SetValue(value); } }

    public Property<bool> WearedBootsBackVisibleProperty { get { return _privateWearedBootsBackVisibleProperty; } }
    public bool WearedBootsBackVisible { get { return WearedBootsBackVisibleProperty.GetValue(); } set { WearedBootsBackVisibleProperty.SetValue(value); } }

    public Property<Texture2D> WearedBootsClassTypeProperty { get { return _privateWearedBottsClassTypeProperty; } }
    public Texture2D WearedBootsClassType { get { return WearedBootsClassTypeProperty.GetValue(); } set { WearedBootsClassTypeProperty.SetValue(value); } }

    public Property<Texture2D> WearedWeaponImageProperty { get { return _privateWearedWeaponImageProperty; } }
    public Texture2D WearedWeaponImage { get { return WearedWeaponImageProperty.GetValue(); } set { WearedWeaponImageProperty.SetValue(value); } }

    public Property<bool> WearedWeaponBackVisibleProperty { get { return _privateWearedWeaponBackVisibleProperty; } }
    public bool WearedWeaponBackVisible { get { return WearedWeaponBackVisibleProperty.GetValue(); } set { WearedWeaponBackVisibleProperty.SetValue(value); } }

    public Property<Texture2D> WearedWeaponClassTypeProperty { get { return _privateWearedWeaponClassTypeProperty; } }
    public Texture2D WearedWeaponClassType { get { return WearedWeaponClassTypeProperty.GetValue(); } set { WearedWeaponClassTypeProperty.SetValue(value); } }

    public Property<Texture2D> WearedAccessoriesLeftImageProperty { get { return _privateWearedAccessoriesLeftImageProperty; } }
    public Texture2D WearedAccessoriesLeftImage { get { return WearedAccessoriesLeftImageProperty.GetValue(); } set { WearedAccessoriesLeftImageProperty.SetValue(value); } }

    public Property<bool> WearedAccessoriesLeftBackVisibleProperty { get { return _privateWearedAccessoriesLeftBackVisibleProperty; } }
    public bool WearedAccessoriesLeftBackVisible { get { return WearedAccessoriesLeftBackVisibleProperty.GetValue(); } set { WearedAccessoriesLeftBackVisibleProperty.SetValue(value); } }

    public Property<Texture2D> WearedAccessoriesLeftClassTypeProperty { get { return _privateWearedAccessoriesLeftClassTypeProperty; } }
    public Texture2D WearedAccessoriesLeftClassType { get { return WearedAccessoriesLeftClassTypeProperty.GetValue(); } set { WearedAccessoriesLeftClassTypeProperty.SetValue(value); } }

    public Property<Texture2D> WearedAccessoriesRightImageProperty { get { return _privateWearedAccessoriesRightImageProperty; } }
    public Texture2D WearedAccessoriesRightImage { get { return WearedAccessoriesRightImageProperty.GetValue(); } set { WearedAccessoriesRightImageProperty.SetValue(value); } }

    public Property<bool> WearedAccessoriesRightBackVisibleProperty { get { return _privateWearedAccessoriesRightBackVisibleProperty; } }
    public bool WearedAccessoriesRightBackVisible { get { return WearedAccessoriesRightBackVisibleProperty.GetValue(); } set { WearedAccessoriesRightBackVisibleProperty.SetValue(value); } }

    public Property<Texture2D> WearedAccessoriesRightClassTypeProperty { get { return _privateWearedAccessoriesRightClassTypeProperty; } }
    public Texture2D WearedAccessoriesRightClassType { get { return WearedAccessoriesRightClassTypeProperty.GetValue(); } set { WearedAccessoriesRightClassTypeProperty.SetValue(value); } }

    public Property<bool> HeroFantomVisibleProperty { get { return _privateHeroFantomVisibleProperty; } }
    public bool HeroFantomVisible { get { return HeroFantomVisibleProperty.GetValue(); } set { HeroFantomVisibleProperty.SetValue(value); } }

    public Property<string> FantomTimeLabelProperty { get { return _privateFantomTimeLabelProperty; } }
    public string FantomTimeLabel { get { return FantomTimeLabelProperty.GetValue(); } set { FantomTimeLabelProperty.SetValue(value); } }

    #endregion

    #region Events handle

    /// <summary>
    /// Ignores clicks while PanelManager is already opening a panel, so a double tap cannot start a
    /// second rename panel. The other handlers do not have this guard.
    /// </summary>
    public void ChangeNameClick()
    {
        if (PanelManager.Instance.IsPanelOpening) { return; }
        ButtonClickSound();
        PanelManager.ShowHeroChangeName(Game.User.CurrentCityId);
    }

    public void ChangeViewClick()
    {
        if (PanelManager.Instance.IsPanelOpening) { return; }
        ButtonClickSound();
        PanelManager.ShowHeroChangeView(Game.User.CurrentCityId);
    }

    /// <summary>
    /// data is the slot the button was bound with. It must box a CharacterSlotType or an int,
    /// because it is cast to both; any other boxed type throws InvalidCastException.
    /// </summary>
    public void ShowInventory(object data)
    {
        ProtectionType protectionType;
        // Maps the hero slot to the item protection type used by inventory and forge. Both
        // accessory slots share Accessory, and any unlisted slot falls back to Armor.
        switch ((CharacterSlotType)data)
        {
            case CharacterSlotType.Helmet: protectionType = ProtectionType.Helmet; break;
            case CharacterSlotType.Armor: protectionType = ProtectionType.Armor; break;
            case CharacterSlotType.Boots: protectionType = ProtectionType.Boots; break;
            case CharacterSlotType.Weapon: protectionType = ProtectionType.Weapon; break;
            case CharacterSlotType.AccessoryLeft: protectionType = ProtectionType.Accessory; break;
            case CharacterSlotType.AccessoryRight: protectionType = ProtectionType.Accessory; break;
            default: protectionType = ProtectionType.Armor; break;
        }

        // Stays true only when the user owns no item of this protection type and nothing is worn
        // in the clicked slot. In that case there is nothing to show, so the forge is offered
        // instead.
        bool protectionByTypeForHandEmpty = true;
        foreach (var armorData in Game.User.Armor)
        {
            // Entries whose Id is missing from the armor dictionary are logged and skipped,
            // because their protection type cannot be known. They therefore do not count as
            // suitable items.
            if (!Game.Dictionary.Armors.ContainsKey(armorData.Value.Id))
            {
                Debug.LogWarning(" -- HeroEquipmentBlock: Dictionary armor not found: armor.Value.Id=" + armorData.Value.Id);
                continue;
            }
            var armor = Game.Dictionary.Armors[armorData.Value.Id];
            // The first owned item of the matching type is enough, so the loop stops there.
            if (armor.ProtectionType == protectionType)
            {
                protectionByTypeForHandEmpty = false;
                break;
            }
        }

        // An item already worn in the slot still lets the inventory open, so the player can swap
        // or remove it even when they own no spare item of that type.
        protectionByTypeForHandEmpty = protectionByTypeForHandEmpty && GetWearedArmor((int)data) == null;

        ButtonClickSound();
        if (protectionByTypeForHandEmpty)
        {
            // The Yes callback captures protectionType. No runs PanelManager.Back.
            PanelManager.OpenAlertDialog(string.Empty, string.Format(Language.Message.YouHaventItemsSuitableForSlotNWouldYouLikeToGoToItemCreationInForge, Helper.GetLocalizedProtectionType((int) data)), () =>
            {
                // Alerts are closed before the craft panel opens, so that ActivePanel below refers
                // to the craft panel and not the dialog.
                PanelManager.CloseAlerts();
                PanelManager.OpenCraft();
                // The tab switch only happens when the newly active panel is a BuildingPanel. Tab
                // index 2 is read as the CraftContent, which then opens the section for the slot's
                // protection type.
                var panel = PanelManager.Instance.ActivePanel as BuildingPanel;
                if (panel == null) return;
                panel.SetTab(2);
                var tab = panel.GetTabByIndex(2) as CraftContent;
                tab.SelectTabAndExpand(protectionType);
            }, Language.Common.Yes, PanelManager.Back, Language.Common.Noo, false);
        }
        else
        {
            // The slot is passed both as a protection type, for filtering, and as a raw int slot
            // id, so the two accessory slots stay distinct.
            PanelManager.ShowHeroInventory(Game.User.CurrentCityId, protectionType, (int) data);
        }
    }

    /// <summary>
    /// Looks up the level after the hero's current one. If HeroLevels has no entry for it, the hero
    /// is at the top level and the add-experience alert opens in place of the XP item list. For
    /// example, with levels up to 30 and a hero at 30, key 31 is missing, so the alert is shown.
    /// </summary>
    public void PlusClick()
    {
        ButtonClickSound();
        var city = Game.User.CurrentCity;
        DictionaryInfo.HeroLevel nextLevel;
        if (!Game.Dictionary.HeroLevels.TryGetValue(city.Hero.Level + 1, out nextLevel))
        {
            PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HeroAddExpAlertDialog>());
        }
        else
        {
            PanelManager.ShowHeroXpItems();
        }
    }

    /// <summary>
    /// Which dialog opens depends only on DataHelper.IsEnableBuySpellPower: true shows the
    /// spell-power item list, false shows the fill-energy alert.
    /// </summary>
    public void PlusSpellPowerClick()
    {
        ButtonClickSound();
        if (DataHelper.IsEnableBuySpellPower())
        {
            PanelManager.ShowHeroSpellPowerItems();
        }
        else
        {
            PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HeroFillEnergyAlertDialog>());
        }
    }

    public void CharacteristicsClick()
    {
        ButtonClickSound();
        PanelManager.ShowHeroCharacteristics(Game.User.CurrentCityId);
    }

    public void SkillsClick()
    {
        ButtonClickSound();
        // The trailing 0 is passed to the skills category panel unchanged.
        PanelManager.ShowHeroSkillsCategoryPanel(Game.User.CurrentCityId, 0);
    }

    public void HeroFantomDetailBtnClick()
    {
        // Plays its own sound in place of ButtonClickSound, so overriding ButtonClickSound does
        // not affect this button.
        SoundManager.Instance.PlaySoundByName("open_fantom_window", string.Empty);
        PanelManager.Instance.OpenPanel(typeof(FantomDescriptionPanel));
    }

    /// <summary>
    /// Virtual, so a derived block can swap the click sound used by every other handler here.
    /// </summary>
    protected virtual void ButtonClickSound()
    {
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
    }

    #endregion

    /// <summary>
    /// Subscribes after base setup. Each handler added here has a matching removal in Clean;
    /// without it the hero manager would keep a reference to this block and keep calling
    /// UpdateControls on it after cleanup.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        Game.HeroManager.HeroChanged += HeroManagerOnHeroChanged;
        Game.HeroManager.HeroArmorChanged += HeroManagerOnHeroArmorChanged;
        Game.HeroManager.HeroLevelChanged += HeroManagerOnHeroLevelChanged;
        Game.HeroManager.HeroXpChanged += HeroManagerOnHeroXpChanged;
        Game.HeroManager.HeroSpellPowerChanged += HeroManagerOnHeroSpellPowerChanged;
        Game.HeroManager.FantomChanged += HeroManagerOnFantomChanged;
    }

    /// <summary>
    /// Must remove exactly the handlers added in CreateControls, using the same method groups, or
    /// those delegates are not detached.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        Game.HeroManager.HeroChanged -= HeroManagerOnHeroChanged;
        Game.HeroManager.HeroArmorChanged -= HeroManagerOnHeroArmorChanged;
        Game.HeroManager.HeroLevelChanged -= HeroManagerOnHeroLevelChanged;
        Game.HeroManager.HeroXpChanged -= HeroManagerOnHeroXpChanged;
        Game.HeroManager.HeroSpellPowerChanged -= HeroManagerOnHeroSpellPowerChanged;
        Game.HeroManager.FantomChanged -= HeroManagerOnFantomChanged;
    }

    /// <summary>
    /// All six handlers ignore their arguments and rebuild the whole block. A change to any single
    /// hero value therefore refreshes every slot, bar and icon.
    /// </summary>
    private void HeroManagerOnFantomChanged()
    {
        UpdateControls();
    }

    private void HeroManagerOnHeroSpellPowerChanged()
    {
        UpdateControls();
    }

    private void HeroManagerOnHeroXpChanged()
    {
        UpdateControls();
    }

    private void HeroManagerOnHeroChanged(int cityId)
    {
        UpdateControls();
    }

    private void HeroManagerOnHeroLevelChanged(int previousLevel)
    {
        UpdateControls();
    }

    private void HeroManagerOnHeroArmorChanged(int cityId, List<ArmorData> armors)
    {
        UpdateControls();
    }

    /// <summary>
    /// Called every frame so the countdown ticks. When the user has no HeroFantomID boost, the
    /// method returns early and the label keeps its last text; visibility is handled separately
    /// through HeroFantomVisible.
    /// </summary>
    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        BoostData boost;
        if (!Game.User.Boosts.TryGetValue(BoostType.HeroFantomID, out boost))
        {
            return;
        }
        // RemainingTime is formatted by Helper.SecondsToString, with a space between the units.
        FantomTimeLabel = Helper.SecondsToString(boost.RemainingTime, " ");
    }

    /// <summary>
    /// Reads the Level property, not city.Hero.Level, so UpdateControls must assign Level before
    /// calling this. When the next level is missing, the bar is full and shows the maximum label
    /// with no slash. Otherwise the fill is Xp over the next level's Xp: for example 750 / 1000
    /// gives 0.75, shown as "750/1000" with separators.
    /// </summary>
    protected virtual void SetHeroLevel(CityData city)
    {
        DictionaryInfo.HeroLevel nextLevel;
        if (!Game.Dictionary.HeroLevels.TryGetValue(Level + 1, out nextLevel))
        {
            ExpSliderValue = 1;
            ExpText = Language.Common.Maximum;
            ExpMaxText = string.Empty;
            Slash = string.Empty;
        }
        else
        {
            // The cast to float comes before the division, so the integer values do not truncate
            // to 0.
            ExpSliderValue = (float)city.Hero.Xp / nextLevel.Xp;
            ExpText = Helper.FormatNumberWithSeparator(city.Hero.Xp);
            ExpMaxText = Helper.FormatNumberWithSeparator(nextLevel.Xp);
            Slash = "/";
        }
    }

    /// <summary>
    /// Rebuilds every bound value from Game.User.CurrentCity. The order matters only in that Level
    /// is set before SetHeroLevel runs.
    /// </summary>
    protected override void UpdateControls()
    {
        base.UpdateControls();

        var city = Game.User.CurrentCity;
        Level = city.Hero.Level;
        Name = city.Hero.Name;
        // The experience bar is always made visible. Whether it shows progress or the maximum
        // state is decided in SetHeroLevel.
        ExpVisible = true;
        SetHeroLevel(city);

        // Fill ratio of current to maximum spell power. For example, 30 of 120 gives 0.25.
        SpellPowerSliderValue = (float) city.Hero.SpellPower/city.Hero.SpellPowerMax;
        PowerText = Helper.FormatNumberWithSeparator(city.Hero.SpellPower);
        var maxSpellPower = Game.Dictionary.Commons[CommonConstants.MaxHeroSpellPower].Value;
        // Shows the Max word only when current spell power equals the global cap from the Commons
        // table. Otherwise it shows this hero's SpellPowerMax. For example, with a cap of 500, a
        // hero at 500 reads "Max", while a hero at 200 of 300 reads "300".
        PowerMaxText = city.Hero.SpellPower == maxSpellPower
            ? Language.Common.Max
            : Helper.FormatNumberWithSeparator(city.Hero.SpellPowerMax);

        var hero = city.Hero;
        SetImage(HeroModelProperty, DataHelper.GetHeroSkinModel(hero));
        FreePoints = hero.FreePoints;
        FreePointsMonster = hero.FreePointsMonster;

        // Each slot below follows the same steps. When an item is worn, the placeholder is hidden,
        // the icon is loaded from the armor dictionary, and the class background is loaded from a
        // resource path ending in the ClassType number (ClassType 3 gives
        // "materialClassBackground/material_background3"). When the slot is empty, only the
        // placeholder flag is set, and the icon and class textures keep whatever was assigned
        // last.
        var armor = GetWearedArmor((int)CharacterSlotType.Armor);
        if (armor != null)
        {
            WearedArmorBackVisible = false;
            // Looks the worn item up by Id with the indexer. Unlike ShowInventory, there is no
            // ContainsKey check before it.
            SetImage(WearedArmorImageProperty, Game.Dictionary.Armors[armor.Id].IconURL);
            SetImageFromResource(WearedArmorClassTypeProperty, "materialClassBackground/material_background" + (int)armor.ClassType);
        }
        else
        {
            WearedArmorBackVisible = true;
        }

        armor = GetWearedArmor((int) CharacterSlotType.Boots);
        if (armor != null)
        {
            WearedBootsBackVisible = false;
            SetImage(WearedBootsImageProperty, Game.Dictionary.Armors[armor.Id].IconURL);
            SetImageFromResource(WearedBootsClassTypeProperty, "materialClassBackground/material_background" + (int)armor.ClassType);
        }
        else
        {
            WearedBootsBackVisible = true;
        }

        armor = GetWearedArmor((int) CharacterSlotType.Helmet);
        if (armor != null)
        {
            WearedHeadBackVisible = false;
            SetImage(WearedHeadImageProperty, Game.Dictionary.Armors[armor.Id].IconURL);
            SetImageFromResource(WearedHeadClassTypeProperty, "materialClassBackground/material_background" + (int)armor.ClassType);
        }
        else
        {
            WearedHeadBackVisible = true;
        }

        armor = GetWearedArmor((int) CharacterSlotType.Weapon);
        if (armor != null)
        {
            WearedWeaponBackVisible = false;
            SetImage(WearedWeaponImageProperty, Game.Dictionary.Armors[armor.Id].IconURL);
            SetImageFromResource(WearedWeaponClassTypeProperty, "materialClassBackground/material_background" + (int)armor.ClassType);
        }
        else
        {
            WearedWeaponBackVisible = true;
        }

        armor = GetWearedArmor((int) CharacterSlotType.AccessoryLeft);
        if (armor != null)
        {
            WearedAccessoriesLeftBackVisible = false;
            SetImage(WearedAccessoriesLeftImageProperty, Game.Dictionary.Armors[armor.Id].IconURL);
            SetImageFromResource(WearedAccessoriesLeftClassTypeProperty, "materialClassBackground/material_background" + (int)armor.ClassType);
        }
        else
        {
            WearedAccessoriesLeftBackVisible = true;
        }
        armor = GetWearedArmor((int) CharacterSlotType.AccessoryRight);
        if (armor != null)
        {
            WearedAccessoriesRightBackVisible = false;
            SetImage(WearedAccessoriesRightImageProperty, Game.Dictionary.Armors[armor.Id].IconURL);
            SetImageFromResource(WearedAccessoriesRightClassTypeProperty, "materialClassBackground/material_background" + (int)armor.ClassType);
        }
        else
        {
            WearedAccessoriesRightBackVisible = true;
        }

        DictionaryInfo.Item ticket;
        // Ticket icons are set only when the item exists in the dictionary. Otherwise the icon
        // property keeps its previous value. The same out variable is reused for both lookups.
        if (Game.Dictionary.Items.TryGetValue((int) ItemType.HeroChangeNameTicket, out ticket))
        {
            SetImage(ChangeNameIconProperty, ticket.IconURL);
        }

        if (Game.Dictionary.Items.TryGetValue((int)ItemType.HeroChangeSkinTicket, out ticket))
        {
            SetImage(ChangeSkinIconProperty, ticket.IconURL);
        }
        
        // FantomId above zero turns on the boost block whose timer FrameUpdate maintains.
        HeroFantomVisible = hero.FantomId > 0;
    }

    /// <summary>
    /// Linear scan of the current city hero's worn list that returns the first entry with the given
    /// SlotId, or null when the slot is empty. It reads Game.User.CurrentCity on every call, so it
    /// always reflects the city that is current at that moment.
    /// </summary>
    private ArmorData GetWearedArmor(int slotId)
    {
        var wornArmors = Game.User.CurrentCity.Hero.Armors.List;
        for (int i = 0; i < wornArmors.Count; i++)
        {
            var armor = wornArmors[i];
            if (armor.SlotId == slotId)
            {
                return armor;
            }
        }
        return null;
    }
}
