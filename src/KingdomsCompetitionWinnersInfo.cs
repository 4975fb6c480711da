/*
 * Fills the body of the winners dialog from the stored "competition" data. It sets the title,
 * loads the competition icon, then adds the bonus list and the time block and refreshes the
 * layout. When the data is absent, no title, icon or children are added.
 */
using UnityEngine;

public class KingdomsCompetitionWinnersInfo : DynamicControl
{
	private readonly EZData.Property<Texture2D> _privateItemIconProperty = new EZData.Property<Texture2D>();

	private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();

	private CompetitionData _competitionData;

	public EZData.Property<Texture2D> ItemIconProperty => _privateItemIconProperty;

	public Texture2D ItemIcon
	{
		get
		{
			return ItemIconProperty.GetValue();
		}
		set
		{
			ItemIconProperty.SetValue(value);
		}
	}

	public EZData.Property<string> TitleProperty => _privateTitleProperty;

	public string Title
	{
		get
		{
			return TitleProperty.GetValue();
		}
		set
		{
			TitleProperty.SetValue(value);
		}
	}

	public override Transform ContentTransform => base.Instance.transform.Find("childs");

	public override Point PreferableSize
	{
		get
		{
			Bounds myBounds = NGUIMath.CalculateRelativeWidgetBounds(ContentTransform);
			// Width is fixed at 538, and height is the content bounds height plus 306. For
			// example, 300 units of bonus list and time block give 606.
			return new Point(Mathf.RoundToInt(538f), Mathf.RoundToInt(myBounds.size.y) + 306);
		}
	}

	public KingdomsCompetitionWinnersInfo()
		: base("Competitions/Kingdom/KingdomsCompetitionWinnersInfo")
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		_competitionData = Data.Get<CompetitionData>("competition");
		if (_competitionData != null)
		{
			Title = Language.KingdomsWar.ScreenBonusKingdomsCompetition_Text;
			// The web texture load runs only for a non-empty IconUrl, otherwise the icon stays
			// unset.
			if (_competitionData.IconUrl.Length > 0)
			{
				Helper.LoadWebTexture(_competitionData.IconUrl, ItemIconProperty, null, this);
			}
			AddChild<KingdomsCompetitionWinnersBonusList>();
			AddChild<KingdomsCompetitionWinnersTimeBlock>();
			// Update runs after both children are added so that layout can use their sizes.
			Update();
		}
	}
}
