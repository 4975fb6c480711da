/*
 * Describes one skill as stored in one hero set: its level against the maximum, its icon, and a
 * text with the current value and the gain from the next level. It re-renders on every HeroChanged
 * server event until Clean removes the handler.
 */
using Data;
using static Language;
using UnityEngine;

public class HeroSetSkillDescriptionBlock : DescriptionBlock
{
	#region Implementation of Item

	/// <summary>
	/// Protected constructor; the details view obtains instances through IoCSetup.Resolve.
	/// </summary>
	protected HeroSetSkillDescriptionBlock()
		: base("Hero/HeroSkillDescriptionBlock")
	{
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Hero.HeroChanged -= HeroChangedHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		IsLock = false;
		_skillId = this.Data.SkillId;
		_setId = Data.Get<int>("setId");
		UpdateControls();
		CoreBase.Server.Hero.HeroChanged += HeroChangedHandler;
	}

	protected override void UpdateControls()
	{
		// A skill missing from the set counts as level 0, which gives a current value of 0.
		var level = 0;
		var hero = CoreBase.Game.User.CurrentCity.Hero;
		var set = hero.Sets[_setId];
		if (set.Skills.ContainsKey(_skillId))
			level = set.Skills[_skillId];
		var skill = CoreBase.Game.Dictionary.HeroSkills[_skillId];
		var value = level > 0 ? skill.Levels[level].Value : 0f;
		// The next level is capped at MaxLevel. With MaxLevel 10, level 3 gives 4 and level 10
		// gives 10, so the shown gain becomes 0.
		var nextLevel = level + 1 < skill.MaxLevel ? level + 1 : skill.MaxLevel;

		AdditionalInfo = GetAdditionalInfoString(level, skill.MaxLevel);
		AdditionalInfoVisibility = true;
		if (CoreBase.Game.Dictionary.HeroSkills[_skillId].Icon != null)
		{
			SetImage(BuildingImageProperty, CoreBase.Game.Dictionary.HeroSkills[_skillId].Icon, false);
		}
		Description = string.Format(Hero_Skills.Description[_skillId], value, skill.Levels[nextLevel].Value - value);
	}

	private string GetAdditionalInfoString(int currentLevel, int maxLevel)
	{
		return string.Format(PalaceWarrior_AnySkill_Screen.Level3Of10, currentLevel, maxLevel);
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
	#endregion
}
