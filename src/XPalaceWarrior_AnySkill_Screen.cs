/// <summary>
/// Returns the captions of the hero skill screen, each looked up in Language.listId by a fixed key
/// and cast to string on every read, so no state is kept.
/// </summary>
public class XPalaceWarrior_AnySkill_Screen
{
	public string HeroSkillNOfLevelN
	{
		get
		{
			return (string)Language.listId["id1798"];
		}
	}

	public string SkillIsImprovedUpToHighestLevel
	{
		get
		{
			return (string)Language.listId["id2642"];
		}
	}

	public string Level
	{
		get
		{
			return (string)Language.listId["id6290"];
		}
	}

	public string PointsOfSkills
	{
		get
		{
			return (string)Language.listId["id2641"];
		}
	}

	public string RequirementsForUpgradingSkillUpToLevelN
	{
		get
		{
			return (string)Language.listId["id1797"];
		}
	}

	public string MaximumLevel
	{
		get
		{
			return (string)Language.listId["id12595"];
		}
	}

	public string NextLevel
	{
		get
		{
			return (string)Language.listId["id2644"];
		}
	}

	public string CurrentLevel
	{
		get
		{
			return (string)Language.listId["id2643"];
		}
	}

	public string ImprovementOfSkillUpToLevel
	{
		get
		{
			return (string)Language.listId["id2786"];
		}
	}

	/// <summary>
	/// Level3Of10 is a fixed text lookup (id2640) that takes no arguments, so it supplies no level
	/// values of its own.
	/// </summary>
	public string Level3Of10
	{
		get
		{
			return (string)Language.listId["id2640"];
		}
	}

	public string NotEnoughSkillPoints
	{
		get
		{
			return (string)Language.listId["id2787"];
		}
	}
}
