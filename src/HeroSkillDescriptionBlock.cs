/// <summary>
/// Abstract description block for the hero skill whose id is read from panel data when controls are
/// created. UpdateControls runs at creation and after every HeroChanged event until Clean
/// unsubscribes. It treats a skill the hero lacks as level 0 with bonus 0, caps the next level at
/// MaxLevel and fills the description with the current bonus and the gain to the next level. At
/// level 4 of 5 with values 12 and 15 the gain is 3, and at max level it is 0. Subclasses supply
/// the level text through GetAdditionalInfoString, and a null or empty prefab falls back to the
/// default path.
/// </summary>
public abstract class HeroSkillDescriptionBlock : DescriptionBlock
{
    private int SkillId;
    
    protected HeroSkillDescriptionBlock(string prefab = null) : base(
        !string.IsNullOrEmpty(prefab) ? prefab : "Hero/HeroSkillDescriptionBlock")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsLock = false;
        SkillId = Data.SkillId;
        UpdateControls();
        CoreBase.Server.Hero.HeroChanged += HeroChangedHandler;
    }
    
    private void HeroChangedHandler(UpdateTypes type, Data.HeroEventData data)
    {
        UpdateControls();
    }


    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Hero.HeroChanged -= HeroChangedHandler;
    }
    
    protected override void UpdateControls()
    {
        int currentLevel = 0;

        Data.HeroData heroData = CoreBase.Game.User.CurrentCity.Hero;
        if (heroData.Skills.ContainsKey(SkillId))
        {
            currentLevel = heroData.Skills[SkillId];
        }

        var heroSkillData = CoreBase.Game.Dictionary.HeroSkills[SkillId];
        
        float percentBonus = currentLevel > 0 ? heroSkillData.Levels[currentLevel].Value : 0;
        int nextLevel = currentLevel + 1 < heroSkillData.MaxLevel ? currentLevel + 1 : heroSkillData.MaxLevel;

        AdditionalInfo = GetAdditionalInfoString(currentLevel, heroSkillData.MaxLevel);
        AdditionalInfoVisibility = true;

        if (CoreBase.Game.Dictionary.HeroSkills[SkillId].Icon != null)
            SetImage(BuildingImageProperty, CoreBase.Game.Dictionary.HeroSkills[SkillId].Icon);
                
        Description = string.Format(Language.Hero_Skills.Description[SkillId],
            percentBonus,
            heroSkillData.Levels[nextLevel].Value - percentBonus);
    }

    protected abstract string GetAdditionalInfoString(int currentLevel, int maxLevel);
}
