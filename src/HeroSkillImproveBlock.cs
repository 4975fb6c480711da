/*
 * Block offering to raise a hero skill by one level. It shows the target level, the current and
 * next bonus, the free points of the matching pool and whether learning is possible, all through
 * EZData properties for binding. ImproveClick sends the upgrade request and blocks further clicks
 * until the next HeroChanged event clears the flag and refreshes the texts. UpdateControls also
 * closes the panel once the skill reaches a level passed in panel data as "requiredLevel".
 */
using System;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class HeroSkillImproveBlock : BaseBlock
{
    #region Fields

    /// <summary>
    /// Set while an upgrade request is in flight, so repeated clicks send nothing;
    /// HeroChangedHandler clears it, and CheckHeroSkillRequirement also sets it before leaving the
    /// panel.
    /// </summary>
    private bool heroSkillImproveWaiting;

    private int SkillId;

    /// <summary>
    /// Each EZData property below backs a public pair: a Property getter for binding and a plain
    /// accessor that reads or writes through it.
    /// </summary>
    private readonly EZData.Property<string> _privateBlockCaptionTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateCurrentLevelBonusTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateNextLevelBonusTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privatePointsPriceTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateImproveBtnTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<bool> _privateCanLearnProperty = new EZData.Property<bool>();

    #endregion

    #region Ctor

    public HeroSkillImproveBlock(string prefabPath = "Hero/HeroSkillImproveBlock")
        : base(prefabPath)
    {
    }

    #endregion

    #region Inherited Properties

    public Property<string> BlockCaptionTextProperty
    {
        get { return this._privateBlockCaptionTextProperty; }
    }

    public string BlockCaptionText
    {
        get { return this.BlockCaptionTextProperty.GetValue(); }
        set { this.BlockCaptionTextProperty.SetValue(value); }
    }

    public Property<string> CurrentLevelBonusTextProperty
    {
        get { return this._privateCurrentLevelBonusTextProperty; }
    }

    public string CurrentLevelBonusText
    {
        get { return this.CurrentLevelBonusTextProperty.GetValue(); }
        set { this.CurrentLevelBonusTextProperty.SetValue(value); }
    }

    public Property<string> NextLevelBonusTextProperty
    {
        get { return this._privateNextLevelBonusTextProperty; }
    }

    public string NextLevelBonusText
    {
        get { return this.NextLevelBonusTextProperty.GetValue(); }
        set { this.NextLevelBonusTextProperty.SetValue(value); }
    }

    public Property<string> PointsPriceTextProperty
    {
        get { return this._privatePointsPriceTextProperty; }
    }

    public string PointsPriceText
    {
        get { return this.PointsPriceTextProperty.GetValue(); }
        set { this.PointsPriceTextProperty.SetValue(value); }
    }

    public Property<string> ImproveBtnTextProperty
    {
        get { return this._privateImproveBtnTextProperty; }
    }

    public string ImproveBtnText
    {
        get { return this.ImproveBtnTextProperty.GetValue(); }
        set { this.ImproveBtnTextProperty.SetValue(value); }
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

    public Property<bool> CanLearnProperty
    {
        get { return this._privateCanLearnProperty; }
    }

    public bool CanLearn
    {
        get { return this.CanLearnProperty.GetValue(); }
        set { this.CanLearnProperty.SetValue(value); }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Virtual so subclasses can replace the click; the request takes CityId and SkillId from panel
    /// data, not from the cached SkillId field.
    /// </summary>
    public virtual void ImproveClick()
    {
        if (heroSkillImproveWaiting)
        {
            return;
        }

        heroSkillImproveWaiting = true;
        SoundManager.Instance.PlaySoundByName("skill_up");
        CoreBase.Server.Hero.UpgradeHeroSkill(Data.CityId, Data.SkillId);
    }

    #endregion

    #region Event Handler Methods

    /// <summary>
    /// Any hero change, whatever its type, ends the wait and refreshes the texts.
    /// </summary>
    private void HeroChangedHandler(UpdateTypes type, Data.HeroEventData data)
    {
        heroSkillImproveWaiting = false;
        UpdateControls();
    }

    #endregion

    #region Inherited Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        // Cached before UpdateControls reads it.
        SkillId = Data.SkillId;
        CoreBase.Server.Hero.HeroChanged += HeroChangedHandler;
        UpdateControls();
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Hero.HeroChanged -= HeroChangedHandler;
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();

        int currentLevel = 0;

        Data.HeroData heroData = CoreBase.Game.User.CurrentCity.Hero;
        if (heroData.Skills.ContainsKey(SkillId))
        {
            currentLevel = heroData.Skills[SkillId];
        }

        bool available = currentLevel > 0;
        if (!available)
        {
            available = !DataHelper.GetHeroSkillRequirementProblems(SkillId, 1, heroData);
        }

        var heroSkillData = CoreBase.Game.Dictionary.HeroSkills[SkillId];

        // Example with MaxLevel 5: level 0 shows bonus 0 and targets level 1, level 3 targets 4,
        // and level 5 stays at 5, so both texts show the top value.
        float percentBonus = currentLevel > 0 ? heroSkillData.Levels[currentLevel].Value : 0;
        int newLevel = currentLevel + 1 < heroSkillData.MaxLevel ? currentLevel + 1 : heroSkillData.MaxLevel;
        float newLevelBonus = heroSkillData.Levels[newLevel].Value;

        BlockCaptionText = string.Format(Language.PalaceWarrior_AnySkill_Screen.ImprovementOfSkillUpToLevel, newLevel);

        // Morale and spell damage show plain numbers; every other type goes through
        // Helper.FormatPercent.
        if (heroSkillData.Type == HeroSkillsType.HstMorale || heroSkillData.Type == HeroSkillsType.HstSpellDamage)
        {
            CurrentLevelBonusText = percentBonus.ToString();
            NextLevelBonusText = newLevelBonus.ToString();
        }
        else
        {
            CurrentLevelBonusText = Helper.FormatPercent(percentBonus.ToString());
            NextLevelBonusText = Helper.FormatPercent(newLevelBonus.ToString());
        }

        ImproveBtnText = Language.Common.Improve;

        // The price text shows the whole free-point pool of the skill's category.
        if (heroSkillData.Category == HeroSkillCategory.HscMonster)
        {
            PointsPriceText = CoreBase.Game.User.CurrentCity.Hero.FreePointsMonster.ToString();
        }
        else
        {
            PointsPriceText = CoreBase.Game.User.CurrentCity.Hero.FreePoints.ToString();
        }

        Description = Language.Hero_Skills.Description_short[SkillId];
    
        // Checked against FreePoints first, then recomputed with FreePointsMonster for monster
        // skills, so the matching pool decides.
        CanLearn = available
            && currentLevel < heroSkillData.MaxLevel
            && CoreBase.Game.User.CurrentCity.Hero.FreePoints > 0;
            
        if (heroSkillData.Category == HeroSkillCategory.HscMonster)
        {
            CanLearn = available
            && currentLevel < heroSkillData.MaxLevel
            && CoreBase.Game.User.CurrentCity.Hero.FreePointsMonster > 0;
        }
        
        CheckHeroSkillRequirement(currentLevel);
    }

    /// <summary>
    /// When panel data carries a positive "requiredLevel" and the skill has reached it, sets the
    /// waiting flag so no further upgrade is sent, then goes back; for example, requiredLevel 3
    /// closes the panel as soon as the hero's level becomes 3.
    /// </summary>
    private void CheckHeroSkillRequirement(int currentLevel)
    {
        int req = Data.Get<int>("requiredLevel");
        if (req > 0 && currentLevel >= req)
        {
            heroSkillImproveWaiting = true;
            PanelManager.Back();

            return;
        }
    }

    #endregion
}
