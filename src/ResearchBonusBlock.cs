/*
 * Shows the bonus rows for the research named by the "researchType" data key. It rebuilds them on
 * building or research updates, and hides the block when the research or the user's level has no
 * dictionary entry.
 */
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ResearchBonusBlock : BonusBlock
{
	public ResearchBonusBlock()
	{
	}

	public virtual void UpdateValues()
	{
		if (Data == null) return;

		ResearchType researchType = Data.Get<ResearchType>("researchType");

		Research research = CoreBase.Game.Dictionary.Research[researchType];
		if (research == null)
		{
			Visible = false;
			return;
		}

		int userLevel = DataHelper.GetUserResearchLevel(researchType);

		Visible = FillBonuses(research, userLevel);
	}

	protected override void BuildingsUpdated()
	{
		base.BuildingsUpdated();

		UpdateValues();
	}

	protected override void ResearchUpdated()
	{
		base.ResearchUpdated();

		UpdateValues();
	}

	/// <summary>
	/// Level 0 passes the check even without a Levels entry. Below max level it adds value, XP and
	/// power rows under the improve caption; at max level it adds only the value row.
	/// </summary>
	private bool FillBonuses(Research research, int level)
	{
		if (level > 0 && !research.Levels.ContainsKey(level))
		{
			return false;
		}

		CleanChilds();

		AddChild(IoCSetup.Resolve<ResearchBonusItem>(research, level, ResearchBonusType.Value));

		if (level != research.MaxLevel)
		{
			Caption = Language.Researches_Dialog.RewardForImprove;

			AddSpacing();

			AddChild(IoCSetup.Resolve<ResearchBonusItem>(research, level, ResearchBonusType.Xp));

			AddSpacing();

			AddChild(IoCSetup.Resolve<ResearchBonusItem>(research, level, ResearchBonusType.Power));

		}
		else
		{
			Caption = Language.Researches_Dialog.Bonuses;
		}

		Parent.Update();

		return true;
	}

	protected virtual void AddSpacing()
	{

	}
}
