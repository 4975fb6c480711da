/*
 * Block for a hero skill at its top level, showing the skill's short description and its current
 * bonus. UpdateControls runs at creation and after each HeroChanged event until Clean
 * unsubscribes.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HeroSkillMaxLevelBlock : BaseBlock
{
    #region Fields

    private int SkillId;

    private readonly EZData.Property<string> _privateCurrentLevelBonusTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();

    #endregion

    #region Ctor

    public HeroSkillMaxLevelBlock(string prefabPath = "Hero/HeroSkillMaxLevelBlock")
        : base(prefabPath)
    {
    }

    #endregion

    #region Inherited Properties 

    public Property<string> CurrentLevelBonusTextProperty
    {
        get { return this._privateCurrentLevelBonusTextProperty; }
    }

    public string CurrentLevelBonusText
    {
        get { return this.CurrentLevelBonusTextProperty.GetValue(); }
        set { this.CurrentLevelBonusTextProperty.SetValue(value); }
    }

    public Property<string> DescriptionProperty
    {
        get { return this._privateDescriptionProperty; }
    }

    public string Description
    {
        get { return this.DescriptionProperty.GetValue(); }
        set { this.DescriptionProperty.SetValue(value); }
    }

    #endregion

    #region Event Handler Methods

    private void HeroChangedHandler(UpdateTypes type, Data.HeroEventData data)
    {
        UpdateControls();
    }

    #endregion

    #region Inherited Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        UpdateControls();
        CoreBase.Server.Hero.HeroChanged += HeroChangedHandler;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Hero.HeroChanged -= HeroChangedHandler;
    }

    protected override void UpdateControls()
    {
        // Re-read from panel data on every update, not only at creation.
        SkillId = Data.SkillId;

        int currentLevel = 0;

        Data.HeroData heroData = CoreBase.Game.User.CurrentCity.Hero;
        // A skill missing from the hero's Skills map counts as level 0 with bonus 0; otherwise the
        // bonus is the Levels entry for the current level, for example level 5 reads Levels[5].
        if (heroData.Skills.ContainsKey(SkillId))
        {
            currentLevel = heroData.Skills[SkillId];
        }

        var heroSkillData = CoreBase.Game.Dictionary.HeroSkills[SkillId];
        float percentBonus = currentLevel > 0 ? heroSkillData.Levels[currentLevel].Value : 0;

        Description = Language.Hero_Skills.Description_short[SkillId];
        
        // Morale and spell damage show the raw value and other types a percentage from
        // Helper.FormatPercent, the same branch HeroSkillImproveBlock and HeroSkillNoPointsBlock
        // use.
        if (heroSkillData.Type == HeroSkillsType.HstMorale || heroSkillData.Type == HeroSkillsType.HstSpellDamage)
        {
            CurrentLevelBonusText = percentBonus.ToString();
        }
        else
        {
            CurrentLevelBonusText = Helper.FormatPercent(percentBonus.ToString());
        }
    }

    #endregion
}
