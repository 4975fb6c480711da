/*
 * Base for blocks that list requirements. FillRequirements turns the requirements of a Condition
 * into RequirementBlockItem children and then refreshes the block once. RequirementsText holds a
 * bindable caption for the list.
 */
using Data;
using DictionaryInfo;
using EZData;
using UnityEngine;

public abstract class RequirementBlock : BaseBlock
{
	private readonly Property<string> _privateRequirementsTextProperty = new Property<string>();

	protected RequirementBlock()
		: base("Blocks/Requirement")
	{
	}

	public Property<string> RequirementsTextProperty
	{
		get
		{
			return _privateRequirementsTextProperty;
		}
	}
	
	public string RequirementsText
	{
		get
		{
			return RequirementsTextProperty.GetValue();
		}
		set
		{
			RequirementsTextProperty.SetValue(value);
		}
	}

	public override Transform ContentTransform
	{
		get
		{
			return Instance.transform.Find("Table");
		}
	}

	protected void FillRequirements(Condition problems)
	{
		// Requirement types not matched below add no row.
		foreach (RequirementBase requirement in problems.Requirements)
		{
			switch (requirement.Type)
			{
				case RequirementType.Building:
				case RequirementType.Research:
					AddChild(new RequirementBlockItem(requirement));
					break;

				// A hero skill row is added only when the current city's hero lacks the skill or
				// has it below the required level. Building and research rows are added
				// unconditionally.
				case RequirementType.HeroSkill:
					HeroSkillRequirement skillRequirement = (HeroSkillRequirement)requirement;
					HeroData currentHero = CoreBase.Game.User.CurrentCity.Hero;
					if (!currentHero.Skills.ContainsKey(skillRequirement.SkillId) || currentHero.Skills[skillRequirement.SkillId] < skillRequirement.Level)
					{
						AddChild(new RequirementBlockItem(requirement));
					}
					break;
			}
		}
		// A single refresh after all children have been added.
		Update();
	}
}
