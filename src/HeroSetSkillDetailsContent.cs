/*
 * Skill detail view for a hero set: a scroll holding the description block, an info block and a
 * max-level block, of which only one of the last two is shown. Visibility is worked out from the
 * set's level of the skill. It is recomputed on every HeroChanged event until Clean detaches the
 * handler.
 */
using Data;

public class HeroSetSkillDetailsContent : DynamicControl
{
	#region Implementation of Item

	public HeroSetSkillDetailsContent() : base("EmptyControlWithBackground")
	{
		_layoutType = LayoutType.Vertical;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;

		_setId = Data.Get<int>("setId");

		_scroll = new Scroll();
		AddTopSpacing();
		AddChild(_scroll);
		AddBottomSpacing();
		_scroll.AddChild(IoCSetup.Resolve<HeroSetSkillDescriptionBlock>());
		_blockInfo = _scroll.AddChild<HeroSetSkillInfoBlock>();
		_blockMaxLevel = (HeroSkillMaxLevelBlock)_scroll.AddChild(new HeroSkillMaxLevelBlock("Hero/HeroSkillMaxLevelBlock"));
		UpdateControls();
		CoreBase.Server.Hero.HeroChanged += HeroChangedHandler;
	}

	/// <summary>
	/// Virtual, so derived views can change the spacing placed around the scroll.
	/// </summary>
	protected virtual void AddTopSpacing()
	{
		AddChild(new VBorderSpacingControl(11));
	}

	protected virtual void AddBottomSpacing()
	{
		AddChild(new VBottomBorderSpacingControl(12));
	}
	#endregion

	#region Implementation of Item
	protected override void UpdateControls()
	{
		_skillId = this.Data.SkillId;
		var level = 0;
		var city = CoreBase.Game.User.CurrentCity;
		var hero = city.Hero;
		var set = hero.Sets[_setId];
		if (set.Skills.ContainsKey(_skillId))
			level = set.Skills[_skillId];
		var skill = CoreBase.Game.Dictionary.HeroSkills[_skillId];
		// A skill counts as learnable when the set already has a level in it, or when the hero has
		// no requirement problems for level 1.
		var canLearnOrLearned = level > 0;

		if (!canLearnOrLearned)
			canLearnOrLearned = !DataHelper.GetHeroSkillRequirementProblems(_skillId, 1, hero);

		// The max-level block shows only for a learnable skill at MaxLevel. The info block is
		// shown exactly when the max-level block exists and is hidden. The null checks let this
		// run before the blocks are added.
		if (_blockMaxLevel != null)
			_blockMaxLevel.Visible = canLearnOrLearned && level == skill.MaxLevel;
		if (_blockInfo != null)
			_blockInfo.Visible = _blockMaxLevel != null && !_blockMaxLevel.Visible;
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Hero.HeroChanged -= HeroChangedHandler;
	}
	#endregion

	#region Event handlers

	private void HeroChangedHandler(UpdateTypes type, HeroEventData data)
	{
		UpdateControls();
	}
	#endregion

	#region Private fields

	private int _skillId;
	private int _setId;
	private Scroll _scroll;
	private HeroSetSkillInfoBlock _blockInfo;
	private HeroSkillMaxLevelBlock _blockMaxLevel;
	#endregion
}
