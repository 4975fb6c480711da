/*
 * Builds the hero tab shown on another player's profile. The constructor copies the hero's level
 * and name from the given statistics and works out experience progress from the hero level table.
 * It then fills the image and visibility properties for six equipment slots. Each displayed value
 * lives in an EZData property object, with a plain get/set wrapper beside it. GetWearedArmor is
 * the shared lookup by slot id, used by both the constructor and the click handlers, so the id a
 * slot is drawn from must match the id its click handler reads for a tap to open the item that is
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;


internal class EnemyPlayerHeroControl : DynamicControl
{
    /// <summary>
    /// Read by GetWearedArmor and the click handlers after construction, so it must be assigned
    /// before any of them run.
    /// </summary>
    public Data.UserStatistic UserStatistic;

    /// <summary>
    /// The base constructor receives the layout name. Every displayed value is set here once;
    /// nothing in this class updates them afterward.
    /// </summary>
    public EnemyPlayerHeroControl(Data.UserStatistic userStatistic)
        : base("EnemyPlayerPanel/HeroTabController")
    {
        // Assigned first because GetWearedArmor, called further down, reads the hero's items
        // through this field.
        UserStatistic = userStatistic;
        
        Data.HeroData heroData = UserStatistic.Hero;
        Level = userStatistic.Hero.Level;
        Name = userStatistic.Hero.Name;

        // A missing table entry for the next level marks the hero as being at the top of the level
        // table. In that case the slider is filled and both the experience label and the
        // maximum-level label show the localized maximum text. CurrentExpText, ExpMaxText and
        // Slash are not assigned on this path.
        if (!CoreBase.Game.Dictionary.HeroLevels.ContainsKey(heroData.Level + 1))
        {
            ExpSliderValue = 1;
            ExpText = Language.Common.Maximum;
            MaximumLevelText = Language.Common.Maximum;
        }
        else
        {
            // The next level's entry holds the experience total the hero must reach. Progress is
            // measured against that whole total, not against the amount gained since the current
            // level began.
            DictionaryInfo.HeroLevel heroInfo =
                CoreBase.Game.Dictionary.HeroLevels[heroData.Level + 1];

            // Casting the divisor to float makes this a floating-point division: 1500 experience
            // against a next-level total of 2000 gives 0.75.
            ExpSliderValue = heroData.Xp/((float) heroInfo.Xp);
            // Combined label of current and required experience, each formatted with a comma as
            // separator and joined by a slash.
            ExpText = string.Format("{0}/{1}",Helper.FormatNumberWithSeparator(heroData.Xp,0,",",false),
                Helper.FormatNumberWithSeparator(heroInfo.Xp,0,",",false));

            // The same two numbers are also exposed separately, with Slash as its own label, so
            // the layout can place them as distinct pieces.
            CurrentExpText = Helper.FormatNumberWithSeparator(heroData.Xp,0,",",false);
            ExpMaxText = Helper.FormatNumberWithSeparator(heroInfo.Xp,0,",",false);
            Slash = "/";

            // Cleared so the maximum-level label shows nothing while a further level still exists.
            MaximumLevelText = string.Empty;
        }

        // The hero model sprite is chosen from the hero data by DataHelper.
        SetImage(HeroModelProperty, DataHelper.GetHeroSkinModel(heroData), false);

        // WEAR HEAD IMAGE
        Data.ArmorData head = GetWearedArmor(1);
        // Slot 1 is the head, matching HelmClick. All six slot blocks follow one pattern. A worn
        // item sets the back flag to false, shows the item's icon from the armor dictionary entry
        // for its Id, and loads a class background whose resource name ends in the integer value
        // of ClassType, so a class value of 2 loads material_background2. An empty slot only sets
        // the back flag to true and leaves the icon properties untouched.
        if (head != null)
        {
            WearedHeadBackVisible = false;
            SetImage(WearedHeadImageProperty,CoreBase.Game.Dictionary.Armors[head.Id].IconURL,false);
            SetImageFromResource(WearedHeadClassTypeProperty,
                                    "materialClassBackground/material_background" + (int)head.ClassType, false, false);
        }
        else
        {
            WearedHeadBackVisible = true;
        }

        // WEAR ARMOR IMAGE
        Data.ArmorData armor = GetWearedArmor(2);
        // Slot 2 feeds the body armor properties; ChestClick reads the same slot id.
        if (armor != null)
        {
            WearedArmorBackVisible = false;
            SetImage(WearedArmorImageProperty, CoreBase.Game.Dictionary.Armors[armor.Id].IconURL, false);
            SetImageFromResource(WearedArmorClassTypeProperty,
                                    "materialClassBackground/material_background" + (int)armor.ClassType, false, false);
        }
        else
        {
            WearedArmorBackVisible = true;
        }

        // WEAR BELT IMAGE
        Data.ArmorData belt = GetWearedArmor(5);
        // Slot 5 feeds the left accessory properties; BeltClick reads the same slot id.
        if (belt != null)
        {
            WearedAccessoriesLeftBackVisible = false;
            SetImage(WearedAccessoriesLeftImageProperty, CoreBase.Game.Dictionary.Armors[belt.Id].IconURL, false);
            SetImageFromResource(WearedAccessoriesLeftClassTypeProperty,
                                    "materialClassBackground/material_background" + (int)belt.ClassType, false, false);
        }
        else
        {
            WearedAccessoriesLeftBackVisible = true;
        }

        // WEAR WEAPON IMAGE
        Data.ArmorData weapon = GetWearedArmor(4);
        // Slot 4 feeds the weapon properties, matching WeaponClick.
        if (weapon != null)
        {
            WearedWeaponBackVisible = false;
            SetImage(WearedWeaponImageProperty, CoreBase.Game.Dictionary.Armors[weapon.Id].IconURL, false);
            SetImageFromResource(WearedWeaponClassTypeProperty,
                                    "materialClassBackground/material_background" + (int)weapon.ClassType, false, false);
        }
        else
        {
            WearedWeaponBackVisible = true;
        }

        // WEAR BOOTS IMAGE
        Data.ArmorData boots = GetWearedArmor(3);
        // Slot 3 feeds the boots properties, matching BootsClick.
        if (boots != null)
        {
            WearedBootsBackVisible = false;
            SetImage(WearedBootsImageProperty, CoreBase.Game.Dictionary.Armors[boots.Id].IconURL, false);
            SetImageFromResource(WearedBootsClassTypeProperty,
                                    "materialClassBackground/material_background" + (int)boots.ClassType, false, false);
        }
        else
        {
            WearedBootsBackVisible = true;
        }

        // WEAR AMULET IMAGE
        Data.ArmorData amulet = GetWearedArmor(6);
        // Slot 6 feeds the right accessory properties, matching AmuletClick.
        if (amulet != null)
        {
            WearedAccessoriesRightBackVisible = false;
            SetImage(WearedAccessoriesRightImageProperty, CoreBase.Game.Dictionary.Armors[amulet.Id].IconURL, false);
            SetImageFromResource(WearedAccessoriesRightClassTypeProperty,
                                    "materialClassBackground/material_background" + (int)amulet.ClassType, false, false);
        }
        else
        {
            WearedAccessoriesRightBackVisible = true;
        }
    }

    #region Properties

    /// <summary>
    /// Each value below is a read-only EZData property object paired with a wrapper that reads and
    /// writes through GetValue and SetValue. The constructor assigns through the wrappers or passes
    /// the property object itself to SetImage.
    /// </summary>
    private readonly EZData.Property<Sprite> _privateHeroModelProperty = new EZData.Property<Sprite>();
    public EZData.Property<Sprite> HeroModelProperty
    {
        get { return _privateHeroModelProperty; }
    }
    /// <summary>
    /// Sprite for the hero model, filled by SetImage through HeroModelProperty.
    /// </summary>
    public Sprite HeroModel
    {
        get { return HeroModelProperty.GetValue(); }
        set { HeroModelProperty.SetValue(value); }
    }
        
    private readonly EZData.Property<int> _privateLevelProperty = new EZData.Property<int>();
    public EZData.Property<int> LevelProperty
    {
        get { return _privateLevelProperty; }
    }
    public int Level
    {
        get { return LevelProperty.GetValue(); }
        set { LevelProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();
    public EZData.Property<string> NameProperty
    {
        get { return _privateNameProperty; }
    }
    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    /// <summary>
    /// Fraction for the experience slider: 1 at the top level, otherwise current experience over
    /// the next level's total.
    /// </summary>
    private readonly EZData.Property<float> _privateExpSliderValueProperty = new EZData.Property<float>();
    public EZData.Property<float> ExpSliderValueProperty
    {
        get { return _privateExpSliderValueProperty; }
    }
    public float ExpSliderValue
    {
        get { return ExpSliderValueProperty.GetValue(); }
        set { ExpSliderValueProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateExpTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ExpTextProperty
    {
        get { return _privateExpTextProperty; }
    }
    public string ExpText
    {
        get { return ExpTextProperty.GetValue(); }
        set { ExpTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCurrentExpTextProperty = new EZData.Property<string>();
    public EZData.Property<string> CurrentExpTextProperty
    {
        get { return _privateCurrentExpTextProperty; }
    }
    public string CurrentExpText
    {
        get { return CurrentExpTextProperty.GetValue(); }
        set { CurrentExpTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateExpMaxTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ExpMaxTextProperty
    {
        get { return _privateExpMaxTextProperty; }
    }
    public string ExpMaxText
    {
        get { return ExpMaxTextProperty.GetValue(); }
        set { ExpMaxTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Holds the localized maximum text at the top level and an empty string otherwise.
    /// </summary>
    private readonly EZData.Property<string> _privateMaximumLevelTextProperty = new EZData.Property<string>();
    public EZData.Property<string> MaximumLevelTextProperty
    {
        get { return _privateMaximumLevelTextProperty; }
    }
    public string MaximumLevelText
    {
        get { return MaximumLevelTextProperty.GetValue(); }
        set { MaximumLevelTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Only assigned when a next level exists.
    /// </summary>
    private readonly EZData.Property<string> _privateSlashProperty = new EZData.Property<string>();
    public EZData.Property<string> SlashProperty
    {
        get { return _privateSlashProperty; }
    }
    public string Slash
    {
        get { return SlashProperty.GetValue(); }
        set { SlashProperty.SetValue(value); }
    }

    /// <summary>
    /// Icon texture for the slot 1 item, filled by SetImage from the dictionary entry's icon URL.
    /// </summary>
    private readonly EZData.Property<Texture2D> _privateWearedHeadImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedHeadImageProperty
    {
        get { return _privateWearedHeadImageProperty; }
    }
    public Texture2D WearedHeadImage
    {
        get { return WearedHeadImageProperty.GetValue(); }
        set { WearedHeadImageProperty.SetValue(value); }
    }

    /// <summary>
    /// True only when no item sits in slot 1.
    /// </summary>
    private readonly EZData.Property<bool> _privateWearedHeadBackVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> WearedHeadBackVisibleProperty
    {
        get { return _privateWearedHeadBackVisibleProperty; }
    }
    public bool WearedHeadBackVisible
    {
        get { return WearedHeadBackVisibleProperty.GetValue(); }
        set { WearedHeadBackVisibleProperty.SetValue(value); }
    }

    /// <summary>
    /// Background texture picked from the resource named after the slot 1 item's class type.
    /// </summary>
    private readonly EZData.Property<Texture2D> _privateWearedHeadClassTypeProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedHeadClassTypeProperty
    {
        get { return _privateWearedHeadClassTypeProperty; }
    }
    public Texture2D WearedHeadClassType
    {
        get { return WearedHeadClassTypeProperty.GetValue(); }
        set { WearedHeadClassTypeProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateWearedArmorImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedArmorImageProperty
    {
        get { return _privateWearedArmorImageProperty; }
    }
    public Texture2D WearedArmorImage
    {
        get { return WearedArmorImageProperty.GetValue(); }
        set { WearedArmorImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateWearedArmorBackVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> WearedArmorBackVisibleProperty
    {
        get { return _privateWearedArmorBackVisibleProperty; }
    }
    public bool WearedArmorBackVisible
    {
        get { return WearedArmorBackVisibleProperty.GetValue(); }
        set { WearedArmorBackVisibleProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateWearedArmorClassTypeProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedArmorClassTypeProperty
    {
        get { return _privateWearedArmorClassTypeProperty; }
    }
    public Texture2D WearedArmorClassType
    {
        get { return WearedArmorClassTypeProperty.GetValue(); }
        set { WearedArmorClassTypeProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateWearedBootsImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedBootsImageProperty
    {
        get { return _privateWearedBootsImageProperty; }
    }
    public Texture2D WearedBootsImage
    {
        get { return WearedBootsImageProperty.GetValue(); }
        set { WearedBootsImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateWearedBootsBackVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> WearedBootsBackVisibleProperty
    {
        get { return _privateWearedBootsBackVisibleProperty; }
    }
    public bool WearedBootsBackVisible
    {
        get { return WearedBootsBackVisibleProperty.GetValue(); }
        set { WearedBootsBackVisibleProperty.SetValue(value); }
    }

    /// <summary>
    /// Backs WearedBootsClassTypeProperty below.
    /// </summary>
    private readonly EZData.Property<Texture2D> _privateWearedBottsClassTypeProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedBootsClassTypeProperty
    {
        get { return _privateWearedBottsClassTypeProperty; }
    }
    public Texture2D WearedBootsClassType
    {
        get { return WearedBootsClassTypeProperty.GetValue(); }
        set { WearedBootsClassTypeProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateWearedWeaponImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedWeaponImageProperty
    {
        get { return _privateWearedWeaponImageProperty; }
    }
    public Texture2D WearedWeaponImage
    {
        get { return WearedWeaponImageProperty.GetValue(); }
        set { WearedWeaponImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateWearedWeaponBackVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> WearedWeaponBackVisibleProperty
    {
        get { return _privateWearedWeaponBackVisibleProperty; }
    }
    public bool WearedWeaponBackVisible
    {
        get { return WearedWeaponBackVisibleProperty.GetValue(); }
        set { WearedWeaponBackVisibleProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateWearedWeaponClassTypeProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedWeaponClassTypeProperty
    {
        get { return _privateWearedWeaponClassTypeProperty; }
    }
    public Texture2D WearedWeaponClassType
    {
        get { return WearedWeaponClassTypeProperty.GetValue(); }
        set { WearedWeaponClassTypeProperty.SetValue(value); }
    }

    /// <summary>
    /// Left accessory properties show the slot 5 item; the right accessory ones further down show
    /// slot 6.
    /// </summary>
    private readonly EZData.Property<Texture2D> _privateWearedAccessoriesLeftImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedAccessoriesLeftImageProperty
    {
        get { return _privateWearedAccessoriesLeftImageProperty; }
    }
    public Texture2D WearedAccessoriesLeftImage
    {
        get { return WearedAccessoriesLeftImageProperty.GetValue(); }
        set { WearedAccessoriesLeftImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateWearedAccessoriesLeftBackVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> WearedAccessoriesLeftBackVisibleProperty
    {
        get { return _privateWearedAccessoriesLeftBackVisibleProperty; }
    }
    public bool WearedAccessoriesLeftBackVisible
    {
        get { return WearedAccessoriesLeftBackVisibleProperty.GetValue(); }
        set { WearedAccessoriesLeftBackVisibleProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateWearedAccessoriesLeftClassTypeProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedAccessoriesLeftClassTypeProperty
    {
        get { return _privateWearedAccessoriesLeftClassTypeProperty; }
    }
    public Texture2D WearedAccessoriesLeftClassType
    {
        get { return WearedAccessoriesLeftClassTypeProperty.GetValue(); }
        set { WearedAccessoriesLeftClassTypeProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateWearedAccessoriesRightImageProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedAccessoriesRightImageProperty
    {
        get { return _privateWearedAccessoriesRightImageProperty; }
    }
    public Texture2D WearedAccessoriesRightImage
    {
        get { return WearedAccessoriesRightImageProperty.GetValue(); }
        set { WearedAccessoriesRightImageProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateWearedAccessoriesRightBackVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> WearedAccessoriesRightBackVisibleProperty
    {
        get { return _privateWearedAccessoriesRightBackVisibleProperty; }
    }
    public bool WearedAccessoriesRightBackVisible
    {
        get { return WearedAccessoriesRightBackVisibleProperty.GetValue(); }
        set { WearedAccessoriesRightBackVisibleProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateWearedAccessoriesRightClassTypeProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> WearedAccessoriesRightClassTypeProperty
    {
        get { return _privateWearedAccessoriesRightClassTypeProperty; }
    }
    public Texture2D WearedAccessoriesRightClassType
    {
        get { return WearedAccessoriesRightClassTypeProperty.GetValue(); }
        set { WearedAccessoriesRightClassTypeProperty.SetValue(value); }
    }
    #endregion
        
    /// <summary>
    /// Scans the hero's worn items in list order and returns the first whose SlotId equals the
    /// argument, or null when none does. If two items share a slot, only the earlier one is shown
    /// and opened. Requires UserStatistic, its Hero and the Armors list to be non-null.
    /// </summary>
    private Data.ArmorData GetWearedArmor(int SlotId)
    {
        foreach (Data.ArmorData armorData in UserStatistic.Hero.Armors.List)
        {
            if (armorData.SlotId != SlotId)
                continue;
            return armorData;
        }
        return null;
    }

    #region Click Handlers

    /// <summary>
    /// Looks up slot 1 again at click time instead of keeping the item from construction, and does
    /// nothing for an empty slot. Otherwise it opens the enemy armor panel with both the worn item
    /// and its dictionary entry.
    /// </summary>
    public void HelmClick()
    {
        Data.ArmorData armor = GetWearedArmor(1);
        if (armor != null)
        {
            PanelManager.OpenEnemyArmorPanel(armor, CoreBase.Game.Dictionary.Armors[armor.Id]);
        }
    }

    /// <summary>
    /// Same as HelmClick, for slot 2.
    /// </summary>
    public void ChestClick()
    {
        Data.ArmorData armor = GetWearedArmor(2);
        if (armor != null)
        {
            PanelManager.OpenEnemyArmorPanel(armor, CoreBase.Game.Dictionary.Armors[armor.Id]);
        }
    }

    /// <summary>
    /// Same as HelmClick, for slot 5.
    /// </summary>
    public void BeltClick()
    {
        Data.ArmorData armor = GetWearedArmor(5);
        if (armor != null)
        {
            PanelManager.OpenEnemyArmorPanel(armor, CoreBase.Game.Dictionary.Armors[armor.Id]);
        }
    }

    /// <summary>
    /// Same as HelmClick, for slot 4.
    /// </summary>
    public void WeaponClick()
    {
        Data.ArmorData armor = GetWearedArmor(4);
        if (armor != null)
        {
            PanelManager.OpenEnemyArmorPanel(armor, CoreBase.Game.Dictionary.Armors[armor.Id]);
        }
    }

    /// <summary>
    /// Same as HelmClick, for slot 3.
    /// </summary>
    public void BootsClick()
    {
        Data.ArmorData armor = GetWearedArmor(3);
        if (armor != null)
        {
            PanelManager.OpenEnemyArmorPanel(armor, CoreBase.Game.Dictionary.Armors[armor.Id]);
        }
    }

    /// <summary>
    /// Same as HelmClick, for slot 6.
    /// </summary>
    public void AmuletClick()
    {
        Data.ArmorData armor = GetWearedArmor(6);
        if (armor != null)
        {
            PanelManager.OpenEnemyArmorPanel(armor, CoreBase.Game.Dictionary.Armors[armor.Id]);
        }
    }

    /// <summary>
    /// Any value that is not a boxed int, null included, returns without action. An int index is
    /// only written to the verbose log.
    /// </summary>
    public void ItemClicked(object itemIndex)
    {
        if (!(itemIndex is int))
            return;

        CoreBase.LogVerbose(string.Format("Item icon with index {0} clicked", itemIndex));
    }

    #endregion
}
