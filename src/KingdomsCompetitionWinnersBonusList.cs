/*
 * Lists every bonus from the "competition" data as an item followed by a 4-unit spacer. It then
 * ends with a null item, which shows the fixed gold row. Nothing is added when that data is
 * missing.
 */
using UnityEngine;

public class KingdomsCompetitionWinnersBonusList : DynamicControl
{
	public override Transform ContentTransform => base.Instance.transform.Find("childs");

	public override Point PreferableSize
	{
		get
		{
			Bounds myBounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform);
			// Width is fixed at 530, and height is the measured content height plus 40. For
			// example, children 200 units tall give a preferred height of 240.
			return new Point(Mathf.RoundToInt(530f), Mathf.RoundToInt(myBounds.size.y) + 40);
		}
	}

	public KingdomsCompetitionWinnersBonusList()
		: base("Competitions/Kingdom/KingdomsCompetitionWinnersBonusList")
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		CompetitionData competitionData = Data.Get<CompetitionData>("competition");
		if (competitionData == null)
		{
			return;
		}
		for (int i = 0; i < competitionData.Bonuses.List.Count; i++)
		{
			AddChild(new KingdomsCompetitionWinnersBonusItem(competitionData.Bonuses.List[i]));
			AddChild(new VBorderSpacingControl(4));
		}
		AddChild(new KingdomsCompetitionWinnersBonusItem(null));
	}
}
