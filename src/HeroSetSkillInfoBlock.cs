/*
 * Shows one hero skill's upgrade card for a hero set: the level the next upgrade reaches, the
 * bonus at the current level and a short localized description. The card reads the set id and
 * skill id from its Data and the owned skill levels from the current city's hero. UpdateControls
 * does all the work, and CreateControls calls it once the base controls exist.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class HeroSetSkillInfoBlock : DynamicControl
{
    public HeroSetSkillInfoBlock() : base("Hero/HeroSets/HeroSetSkillInfoBlock")
    {
    }

    private readonly EZData.Property<string> _privateBlockCaptionTextProperty = new EZData.Property<string>();
    public EZData.Property<string> BlockCaptionTextProperty {get { return _privateBlockCaptionTextProperty; } } public string BlockCaptionText {get { return BlockCaptionTextProperty.GetValue(); } set { BlockCaptionTextProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateCurrentLevelBonusTextProperty = new EZData.Property<string>();
    public EZData.Property<string> CurrentLevelBonusTextProperty {get { return _privateCurrentLevelBonusTextProperty; } } public string CurrentLevelBonusText {get { return CurrentLevelBonusTextProperty.GetValue(); } set { CurrentLevelBonusTextProperty.SetValue(value); } }

    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();
    public EZData.Property<string> DescriptionProperty {get { return _privateDescriptionProperty; } } public string Description {get { return DescriptionProperty.GetValue(); } set { DescriptionProperty.SetValue(value); } }

    protected override void CreateControls()
    {
        base.CreateControls();

        UpdateControls();
    }

    /// <summary>
    /// Fills the three bound texts. If the set id is zero or negative it returns early and leaves
    /// them as they were.
    /// </summary>
    protected override void UpdateControls()
    {
        base.UpdateControls();

        // A skill the set does not own yet counts as level 0, so its current bonus is shown as 0.
        var currentSkillLevel = 0;
        var setId = Data.Get<int>("setId");
        if (setId <= 0)
            return;

        var heroData = CoreBase.Game.User.CurrentCity.Hero;
        var set = heroData.Sets[setId];
        if (set.Skills.ContainsKey(Data.SkillId))
            currentSkillLevel = set.Skills[Data.SkillId];

        //Set updgrade completed level (level after upgrade)
        var dictSkill = CoreBase.Game.Dictionary.HeroSkills[Data.SkillId];
        var currentValue = currentSkillLevel > 0 ? dictSkill.Levels[currentSkillLevel].Value : 0;
        // Next level is the current level plus one, capped at MaxLevel. With MaxLevel 10: level 3
        // gives 4, level 9 gives 10, and level 10 stays 10.
        var nextLevel = currentSkillLevel + 1 < dictSkill.MaxLevel ? currentSkillLevel + 1 : dictSkill.MaxLevel;
        BlockCaptionText = string.Format(Language.PalaceWarrior_AnySkill_Screen.ImprovementOfSkillUpToLevel, nextLevel);

        //Set bonus by curernt level
        if (dictSkill.Type == HeroSkillsType.CapacityOfVikingsInResearch ||
            dictSkill.Type == HeroSkillsType.CapacityOfVessels)
            CurrentLevelBonusText = currentValue.ToString();
        else
            CurrentLevelBonusText = Helper.FormatPercent(currentValue.ToString());

        //Get translated bonus description
        Description = (string)Language.Hero_Skills.Description_short[Data.SkillId];
    }
}
