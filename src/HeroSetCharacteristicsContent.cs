/*
 * Builds a scrollable table that compares, for each bonus, the value the saved set "setId" of city
 * "cityId" would give with the value the hero has now. CreateControls runs its steps in a fixed
 * order. InitSkills creates a zeroed entry for every key; the two following methods add skill
 * levels and rounded armor bonuses into the saved and current fields; InitializeControls then
 * turns the entries into items, sorts them by text, groups them by category and lays them out. The
 * virtual spacing and resize hooks let subclasses change the layout without touching the data.
 */
using System;
using System.Collections.Generic;
using Data;
using DictionaryInfo;
using JetBrains.Annotations;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

[UsedImplicitly]
public partial class HeroSetCharacteristicsContent : VerticalDynamicContent
{
  /// <summary>
  /// A struct, so every update reads the entry, changes the copy and writes it back into _skills;
  /// changing the copy alone would be lost.
  /// </summary>
  private struct BonusesData
  {
    public double ValueFromSave;
    public double CurrentValue;
  }

  /// <summary>
  /// Keys are HeroSkillsType or CharacterType values boxed as Enum; InitializeControls relies on
  /// each key being one of these two types.
  /// </summary>
  private Dictionary<Enum, BonusesData> _skills;
  private List<KeyValuePair<Enum, HeroSetCharacteristicsItem>> _controlls;

  public HeroSetCharacteristicsContent() : base("EmptyControlWithBackground", 768) { }

  protected override void CreateControls()
  {
    base.CreateControls();

    IsFlexibleHeight = IsFlexibleWidth = true;
    InitSkills();
    InitSkillsFromSave();
    InitCurrentsSkills();
    InitializeControls();
  }

  protected virtual void AddTopSpacing()
  {
    AddChild(new SpacingControl(0, 14));
  }

  protected virtual void AddBottomSpacing()
  {
    AddChild(new SpacingControl(0, 10));
  }

  protected virtual void CategoryItemResize(HeroSetCharacteristicsCategoryItem categoryItem)
  {
  }

  protected virtual void CategoryBottomSpacing(Scroll scroll, HeroSetCharacteristicsCategoryItem categoryItem)
  {
  }

  protected virtual void AddSmallScrollSpacing(Scroll scroll)
  {
    scroll.AddChild(new SpacingControl(0, 3));
  }

  protected virtual void AddBigScrollSpacing(Scroll scroll)
  {
    scroll.AddChild(new SpacingControl(0, 5));
  }

  /// <summary>
  /// One entry for each hero skill type of the dictionary, and one for each characteristic that
  /// armor or jewels can give and no skill type stands for; the saved and current values are
  /// summed into them.
  /// </summary>
  private void InitSkills()
  {
    _skills = new Dictionary<Enum, BonusesData>();
    foreach (HeroSkill skill in CoreBase.Game.Dictionary.HeroSkills.Values)
    {
      // Several dictionary skills can share one Type; only the first creates an entry.
      if (!_skills.ContainsKey(skill.Type))
        _skills.Add(skill.Type, new BonusesData());
    }

    foreach (Armor armor in CoreBase.Game.Dictionary.Armors.Values)
    {
      foreach (CharacterType type in armor.MaterialBoosts.Keys)
        InitCharacteristic(type);
    }

    foreach (Jewel jewel in CoreBase.Game.Dictionary.Jewels.Values)
    {
      foreach (List<JewelBoost> boosts in jewel.JewelsBoosts.Values)
      {
        foreach (JewelBoost boost in boosts)
          InitCharacteristic(boost.Type);
      }
    }
  }

  private void InitCharacteristic(CharacterType type)
  {
    // A characteristic gets its own row only if neither it nor its converted skill type already
    // has one, so a bonus that maps to a skill shares that skill's row. Boxed enums of different
    // types never compare equal, even when they hold the same number.
    if (!_skills.ContainsKey(type) && !_skills.ContainsKey(DataHelper.ConvertCharacterTypeToHeroSkillsType(type)))
      _skills.Add(type, new BonusesData());
  }

  private void InitSkillsFromSave()
  {
    int cityId = Data.Get<int>("cityId");
    int setId = Data.Get<int>("setId");
    HeroData hero = CoreBase.Game.User.GetCity(cityId).Hero;
    Dictionary<int, int> skills = hero.Sets[setId].Skills;
    foreach (KeyValuePair<int, int> heroSkill in skills)
    {
      HeroSkill heroSkillInfo;
      if (!CoreBase.Game.Dictionary.HeroSkills.TryGetValue(heroSkill.Key, out heroSkillInfo)) continue;

      // The indexer cannot miss here, because InitSkills added every dictionary skill type. The
      // saved level is used as the index into Levels.
      BonusesData value = _skills[heroSkillInfo.Type];
      value.ValueFromSave += heroSkillInfo.Levels[heroSkill.Value].Value;
      _skills[heroSkillInfo.Type] = value;
    }

    ArrayData<ArmorData> armors = hero.Sets[setId].Armors;
    for (int i = 0; i < armors.Count; i++)
    {
      ArmorData armor = armors[i];
      IEnumerable<KeyValuePair<CharacterType, float>> armorBonuses = DataHelper.GetArmorBonuses(armor);
      foreach (KeyValuePair<CharacterType, float> armorBonus in armorBonuses)
      {
        HeroSkillsType skillType = DataHelper.ConvertCharacterTypeToHeroSkillsType(armorBonus.Key);
        // An armor bonus is added to its mapped skill row first, otherwise to its characteristic
        // row, otherwise it is dropped. It is rounded to one decimal before summing, so 2.46 and
        // 1.04 add up to 2.5 + 1.0 = 3.5.
        if (_skills.ContainsKey(skillType))
        {
          BonusesData value = _skills[skillType];
          value.ValueFromSave += Math.Round(armorBonus.Value, 1);
          _skills[skillType] = value;
        }
        else if (_skills.ContainsKey(armorBonus.Key))
        {
          BonusesData value = _skills[armorBonus.Key];
          value.ValueFromSave += Math.Round(armorBonus.Value, 1);
          _skills[armorBonus.Key] = value;
        }
      }
    }
  }

  private void InitCurrentsSkills()
  {
    // Current values come from Data.CityId and Data.City, while the saved values use the "cityId"
    // entry.
    HeroData hero = CoreBase.Game.User.GetCity(Data.CityId).Hero;

    foreach (KeyValuePair<int, int> heroSkill in hero.Skills)
    {
      HeroSkill heroSkillInfo;
      if (!CoreBase.Game.Dictionary.HeroSkills.TryGetValue(heroSkill.Key, out heroSkillInfo)) continue;
      BonusesData value = _skills[heroSkillInfo.Type];
      value.CurrentValue += heroSkillInfo.Levels[heroSkill.Value].Value;
      _skills[heroSkillInfo.Type] = value;
    }

    foreach (ArmorData armor in Data.City.Hero.Armors.List)
    {
      IEnumerable<KeyValuePair<CharacterType, float>> armorBonuses = DataHelper.GetArmorBonuses(armor);
      foreach (KeyValuePair<CharacterType, float> armorBonus in armorBonuses)
      {
        HeroSkillsType skillType = DataHelper.ConvertCharacterTypeToHeroSkillsType(armorBonus.Key);
        if (_skills.ContainsKey(skillType))
        {
          BonusesData value = _skills[skillType];
          value.CurrentValue += Math.Round(armorBonus.Value, 1);
          _skills[skillType] = value;
        }
        else if (_skills.ContainsKey(armorBonus.Key))
        {
          BonusesData value = _skills[armorBonus.Key];
          value.CurrentValue += Math.Round(armorBonus.Value, 1);
          _skills[armorBonus.Key] = value;
        }
      }
    }
  }

  private void InitializeControls()
  {
    _controlls = new List<KeyValuePair<Enum, HeroSetCharacteristicsItem>>();
    foreach (var item in _skills)
    {
      string text;
      if (item.Key is HeroSkillsType)
      {
        HeroSkillsType key = (HeroSkillsType)item.Key;
        text = LanguageHelper.GetHeroBonusTranslation(key);
      }
      else
      {
        CharacterType key = (CharacterType)item.Key;
        text = (string)Language.Forge_Dialog.BonusesOfMaterialsForCraft[(int)key];
      }

      // Entries that have no translated text get no row.
      if (string.IsNullOrEmpty(text)) continue;

      HeroSetCharacteristicsItem control = new HeroSetCharacteristicsItem(
        item.Key,
        text,
        item.Value.ValueFromSave,
        item.Value.CurrentValue);

      _controlls.Add(new KeyValuePair<Enum, HeroSetCharacteristicsItem>(item.Key, control));
    }
    // Sorts ordinally by text; a null or empty text compares as an empty string.
    _controlls.Sort((item1, item2) => String.Compare(string.IsNullOrEmpty(item1.Value.Text) ? string.Empty : item1.Value.Text,
      string.IsNullOrEmpty(item2.Value.Text) ? string.Empty : item2.Value.Text,
      StringComparison.Ordinal));

    Dictionary<int, List<HeroSetCharacteristicsItem>> dictionaryControlls = new Dictionary<int, List<HeroSetCharacteristicsItem>>();
    foreach (KeyValuePair<Enum, HeroSetCharacteristicsItem> item in _controlls)
    {
      int category = 0;
      if (item.Key is HeroSkillsType)
      {
        // Uses the dictionary category when there is one; otherwise ExpPlus goes to category 2 and
        // every other skill type to 0.
        if (!CoreBase.Game.Dictionary.HeroSkillsCategories.TryGetValue((HeroSkillsType)item.Key, out category))
        {
          if ((HeroSkillsType)item.Key == HeroSkillsType.ExpPlus)
            category = 2;
          else 
            category = 0;
        }
      }
      else if (item.Key is CharacterType)
      {
        category = DataHelper.GetHeroSkillCategoryByCharacterType((CharacterType)item.Key);
      }
      List<HeroSetCharacteristicsItem> categoryItems;
      if (!dictionaryControlls.TryGetValue(category, out categoryItems))
      {
        categoryItems = new List<HeroSetCharacteristicsItem>();
        dictionaryControlls.Add(category, categoryItems);
      }

      categoryItems.Add(item.Value);
    }
    // Groups are shown in ascending category order. Inside a group, items keep the text order,
    // because they were added in sorted sequence.
    List<KeyValuePair<int, List<HeroSetCharacteristicsItem>>> sortedDictionaryControlls = new List<KeyValuePair<int, List<HeroSetCharacteristicsItem>>>(dictionaryControlls);
    sortedDictionaryControlls.Sort((item1, item2) => item1.Key.CompareTo(item2.Key));

    Scroll scroll = new Scroll();
    // Order on screen: top spacing, then the scroll with the header tabs, then one caption per
    // category followed by its items, each item trailed by small spacing; bottom spacing comes
    // after the scroll.
    AddTopSpacing();
    AddChild(scroll);
    AddBigScrollSpacing(scroll);
    scroll.AddChild<HeroSetCharacteristicsTabs>();
    AddSmallScrollSpacing(scroll);
    foreach (KeyValuePair<int, List<HeroSetCharacteristicsItem>> dictionaryControll in sortedDictionaryControlls)
    {
      HeroSetCharacteristicsCategoryItem heroSetCategory =
        new HeroSetCharacteristicsCategoryItem(string.Format(LanguageHelper.GetLocalizedHeroSkillCategory(dictionaryControll.Key)));
      scroll.AddChild(heroSetCategory);
      AddSmallScrollSpacing(scroll);

      foreach (HeroSetCharacteristicsItem heroSetCharacteristicsItem in dictionaryControll.Value)
      {
        scroll.AddChild(heroSetCharacteristicsItem);
        AddSmallScrollSpacing(scroll);
        // Called once per item added, so a subclass can grow the category caption as the group
        // fills.
        CategoryItemResize(heroSetCategory);
      }
      CategoryBottomSpacing(scroll, heroSetCategory);
    }
    AddBottomSpacing();
  }
}
