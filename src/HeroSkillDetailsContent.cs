/*
 * Builds the scrolled body of a skill details screen: a description block resolved through
 * IoCSetup, then either read-only info and max-level blocks or, when editable, requirement,
 * improve, max-level and no-points blocks. UpdateControls reads the skill id from panel data. It
 * sets each created block's visibility from the hero's current level, the skill's MaxLevel and the
 * free points of the matching pool. It runs again on every HeroChanged event until Clean
 * unsubscribes.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HeroSkillDetailsContent : DynamicControl
{
    public int SkillId;

    private Scroll _scroll;

    private HeroSetSkillInfoBlock _blockInfo;
    private HeroSkillImproveBlock _blockImprove;
    private HeroSkillNoPointsBlock _blockNoPoints;
    private HeroSkillMaxLevelBlock _blockMaxLevel;
    private HeroSkillRequirementBlock _blockRequirement;

    public HeroSkillDetailsContent()
        : base("EmptyControlWithBackground")
    {
        _layoutType = LayoutType.Vertical;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;

        _scroll = new Scroll();

        AddTopSpacing();
        AddChild(_scroll);
        AddBottomSpacing();

        // True selects the read-only layout, which has no improve, requirement or no-points
        // blocks.
        bool notEditable = Data.Get<bool>("notEditable");

        // HeroSkillDescriptionBlock is abstract, so a concrete subclass has to come from the
        // IoCSetup registration.
        _scroll.AddChild(IoCSetup.Resolve<HeroSkillDescriptionBlock>());

        if (notEditable)
        {
            _blockInfo = _scroll.AddChild<HeroSetSkillInfoBlock>();
            _blockMaxLevel = (HeroSkillMaxLevelBlock)_scroll.AddChild(new HeroSkillMaxLevelBlock());
        }
        else
        {
            _blockRequirement = _scroll.AddChild<HeroSkillRequirementBlock>();
            _blockImprove = (HeroSkillImproveBlock)_scroll.AddChild(new HeroSkillImproveBlock());
            _blockMaxLevel = (HeroSkillMaxLevelBlock)_scroll.AddChild(new HeroSkillMaxLevelBlock());
            _blockNoPoints = (HeroSkillNoPointsBlock)_scroll.AddChild(new HeroSkillNoPointsBlock());
        }

        UpdateControls();

        CoreBase.Server.Hero.HeroChanged += HeroChangedHandler;

    }

    /// <summary>
    /// Virtual so subclasses can change the spacing; called just before and just after the scroll
    /// is added.
    /// </summary>
    protected virtual void AddTopSpacing()
    {
        AddChild(new VBorderSpacingControl(11));
    }

    protected virtual void AddBottomSpacing()
    {
        AddChild(new VBottomBorderSpacingControl(12));
    }

    protected override void UpdateControls()
    {
        SkillId = Data.SkillId;

        int currentLevel = 0;

        Data.HeroData heroData = CoreBase.Game.User.CurrentCity.Hero;
        if (heroData.Skills.ContainsKey(SkillId))
        {
            currentLevel = heroData.Skills[SkillId];
        }

        var heroSkillData = CoreBase.Game.Dictionary.HeroSkills[SkillId];

        int freePoints = CoreBase.Game.User.CurrentCity.Hero.FreePoints;

        // Monster skills draw on the separate FreePointsMonster pool.
        if (heroSkillData.Category == HeroSkillCategory.HscMonster)
        {
            freePoints = CoreBase.Game.User.CurrentCity.Hero.FreePointsMonster;
        }

        // A learned skill always counts as available; an unlearned one counts as available when
        // the level-1 requirement check reports no problem.
        bool available = currentLevel > 0;
        if (!available)
        {
            available = !DataHelper.GetHeroSkillRequirementProblems(SkillId, 1, heroData);
        }

        if (_blockImprove != null)
        {
            _blockImprove.Visible = currentLevel < heroSkillData.MaxLevel && freePoints > 0;
        }

        if (_blockNoPoints != null)
        {
            _blockNoPoints.Visible = available && currentLevel < heroSkillData.MaxLevel && freePoints < 1;
        }

        if (_blockMaxLevel != null)
        {
            // Example with MaxLevel 5: level 5 shows this block, while level 4 with no free points
            // shows the no-points block instead.
            _blockMaxLevel.Visible = available && currentLevel == heroSkillData.MaxLevel;
        }

        if (_blockRequirement != null)
        {
            _blockRequirement.Visible = !available;
        }

        // The null checks are needed because only one layout's blocks exist; in the read-only
        // layout the info block shows whenever the max-level block is hidden.
        if (_blockInfo != null)
        {
            _blockInfo.Visible = _blockMaxLevel != null && !_blockMaxLevel.Visible;
        }
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Hero.HeroChanged -= HeroChangedHandler;
    }
    private void HeroChangedHandler(UpdateTypes type, Data.HeroEventData data)
    {
        UpdateControls();
    }
}
