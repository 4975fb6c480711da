/*
 * Shows one bonus row of the winners' list. With bonus data it displays the bonus caption and
 * loads its icon from a URL. With null it shows a fixed gold text and a resource icon.
 */
using UnityEngine;

public class KingdomsCompetitionWinnersBonusItem : DynamicControl
{
	private readonly EZData.Property<Texture2D> _privateItemIconProperty = new EZData.Property<Texture2D>();

	private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

	private readonly CompetitionBonusData _bonus;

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

	public EZData.Property<string> TextProperty => _privateTextProperty;

	public string Text
	{
		get
		{
			return TextProperty.GetValue();
		}
		set
		{
			TextProperty.SetValue(value);
		}
	}

	public KingdomsCompetitionWinnersBonusItem(CompetitionBonusData bonus)
		: base("Competitions/Kingdom/KingdomsCompetitionWinnersBonusItem")
	{
		_bonus = bonus;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// The bonus list passes null for its last row, which takes the fixed text and icon below.
		if (_bonus != null)
		{
			Text = _bonus.GetCaption();
			// An empty IconUrl skips the web load, leaving ItemIcon unset.
			if (_bonus.IconUrl.Length > 0)
			{
				Helper.LoadWebTexture(_bonus.IconUrl, ItemIconProperty, null, this);
			}
		}
		else
		{
			Text = Language.KingdomsWar.NewLocationsGoldOfTheGods_BonusScreen;
			SetImageFromResource(ItemIconProperty, "kvk_winner_gold_icon");
		}
	}
}
