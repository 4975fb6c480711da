/*
 * The hero's characteristics (PanelData CityId): the bonuses of the learned skills, and those of
 * the worn armor by characteristic, each with its value, sorted by name.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using DictionaryInfo;

public class HeroCharacteristicsPanel : CaptionPanel
{
    public HeroCharacteristicsPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.PalaceWarrior_HeroBonuses_Screen.Win_Name;

        var background = AddChild(new BackgroundControl());
        background.AddChild(new VBorderSpacingControl());
        var scroll = background.AddChild<Scroll>();
        background.AddChild(new VBottomBorderSpacingControl());

        // Data.CityId chooses the city whose hero is shown.
        var hero = CoreBase.Game.User.GetCity(Data.CityId).Hero;
        // Totals are kept per bonus key; boxed enums compare by type and value, so a skill type
        // and a characteristic never merge even when their numbers are equal.
        var values = new Dictionary<Enum, double>();

        foreach (KeyValuePair<int, int> heroSkill in hero.Skills)
        {
            HeroSkill skill;
            // Unlearned skills (level 0 or less) and skills missing from the dictionary are
            // skipped; otherwise the level indexes Levels directly.
            if (heroSkill.Value <= 0 || !CoreBase.Game.Dictionary.HeroSkills.TryGetValue(heroSkill.Key, out skill))
                continue;
            Add(values, skill.Type, skill.Levels[heroSkill.Value].Value);
        }

        foreach (var armor in hero.Armors.List)
        {
            // Each armor bonus is rounded to one decimal before it is summed, so two pieces giving
            // 1.26 each add 1.3 + 1.3 = 2.6.
            foreach (KeyValuePair<CharacterType, float> bonus in DataHelper.GetArmorBonuses(armor))
                Add(values, bonus.Key, Math.Round(bonus.Value, 1));
        }

        var items = new List<HeroCharacteristicsItem>();
        foreach (var value in values)
        {
            // Skill bonuses use their hero translation, while characteristics index the forge's
            // bonus names by their numeric value.
            string text = value.Key is HeroSkillsType
                ? LanguageHelper.GetHeroBonusTranslation((HeroSkillsType)value.Key)
                : (string)Language.Forge_Dialog.BonusesOfMaterialsForCraft[(int)(CharacterType)value.Key];
            // A key without text gets no line.
            if (!string.IsNullOrEmpty(text))
                items.Add(new HeroCharacteristicsItem(value.Key, text, value.Value));
        }
        // The ordinal sort compares character codes, not the culture's alphabetical order.
        items.Sort((a, b) => string.Compare(a.Text, b.Text, StringComparison.Ordinal));

        foreach (var item in items)
            scroll.AddChild(item);
    }

    private static void Add(Dictionary<Enum, double> values, Enum key, double value)
    {
        double sum;
        values.TryGetValue(key, out sum);
        // A missing key starts from the 0 that TryGetValue leaves in sum.
        values[key] = sum + value;
    }
}
