/*
 * Offers the rewards for taking part in the kingdom battle competition, with two item icons, a
 * formatted description and a Take button. CreateControls fills the block only when the battle
 * competition exists, presents are not yet received and at least two presents are listed, and only
 * then subscribes to the presents and status events. Those events re-read the competition and hide
 * the block once its presents are gone, received or processed.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class KingdomsCompetitionBonusItemsBlock : DynamicControl
{
	/// <summary>
	/// NGUI colour tags; each coloured span is closed with "[-]".
	/// </summary>
	protected const string ItemColor = "[FFD21F]";
	protected const string CountColor = "[ffe49c]";
	
	private CompetitionData _competition;

	private readonly Property<Texture2D> _privateItemIcon1Property = new Property<Texture2D>();
	private readonly Property<Texture2D> _privateItemIcon2Property = new Property<Texture2D>();
	private readonly Property<string> _privateTextProperty = new Property<string>();
	private readonly Property<string> _privateTakeBtnClickTextProperty = new Property<string>();

	public KingdomsCompetitionBonusItemsBlock() : base("Competitions/Kingdom/KingdomsCompetitionBonusItemsBlock")
	{
	}

	public Property<Texture2D> ItemIcon1Property
	{
		get { return _privateItemIcon1Property; }
	}

	public Texture2D ItemIcon1
	{
		get { return ItemIcon1Property.GetValue(); }
		set { ItemIcon1Property.SetValue(value); }
	}

	public Property<Texture2D> ItemIcon2Property
	{
		get { return _privateItemIcon2Property; }
	}

	public Texture2D ItemIcon2
	{
		get { return ItemIcon2Property.GetValue(); }
		set { ItemIcon2Property.SetValue(value); }
	}

	public Property<string> TextProperty
	{
		get { return _privateTextProperty; }
	}

	public string Text
	{
		get { return TextProperty.GetValue(); }
		set { TextProperty.SetValue(value); }
	}

	public Property<string> TakeBtnClickTextProperty
	{
		get { return _privateTakeBtnClickTextProperty; }
	}

	public string TakeBtnClickText
	{
		get { return TakeBtnClickTextProperty.GetValue(); }
		set { TakeBtnClickTextProperty.SetValue(value); }
	}

	public void TakeBtnClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", false);

		// The take request goes out only if a competition was found at creation; the result
		// arrives through the UpdatePresents or UpdateStatus handler.
		if (_competition != null)
		{
			CoreBase.Server.Competitions.KingdomsBattleTakePresents(_competition.TimerId);
		}
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.CompetitionsManager.UpdatePresents -= CompetitionUpdateChangedHandler;
		CoreBase.Game.CompetitionsManager.UpdateStatus -= CompetitionUpdateChangedHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		_competition = CoreBase.Game.CompetitionsManager.KingdomBattleCompetition;

		// Requires more than one present because the first two are shown; with fewer, the block
		// stays empty and no events are subscribed.
		if (_competition != null && _competition.ReceivedPresents == false && _competition.Presents != null && _competition.Presents.Count > 1)
		{
			var firstPresent = _competition.Presents[0];
			SetImage(ItemIcon1Property, CoreBase.Game.Dictionary.Items[firstPresent.ItemId].IconURL);

			var secondPresent = _competition.Presents[1];
			SetImage(ItemIcon2Property, CoreBase.Game.Dictionary.Items[secondPresent.ItemId].IconURL);

			// Format arguments are passed as first item name, first count, second item name,
			// second count, each wrapped in its own colour.
			Text = string.Format("[dca563]" + Language.KingdomsWar.YouGetItemsForTakingPartInTheCompetition + "[-]",
				ItemColor + Language.Items.Name[firstPresent.ItemId] + "[-]",
				CountColor + firstPresent.Value + "[-]",
				ItemColor + Language.Items.Name[secondPresent.ItemId] + "[-]",
				CountColor + secondPresent.Value + "[-]");

			TakeBtnClickText = Language.Common.Take;

			CoreBase.Game.CompetitionsManager.UpdatePresents += CompetitionUpdateChangedHandler;
			CoreBase.Game.CompetitionsManager.UpdateStatus += CompetitionUpdateChangedHandler;
		}
	}

	private void CompetitionUpdateChangedHandler(CompetitionData data)
	{
		// Events for other competitions, or before a competition was captured, are ignored by
		// comparing timer ids.
		if (_competition == null || data == null || _competition.TimerId != data.TimerId)
		{
			return;
		}

		// Refreshes the reference from the manager so the visibility check sees the latest
		// presents and received flag.
		_competition = CoreBase.Game.CompetitionsManager.KingdomBattleCompetition;

		Visible = _competition != null && _competition.ReceivedPresents == false && _competition.Presents != null &&
		          _competition.Presents.Count > 0 && data.CompetitionStatus != CompetitionStatus.Processed;
		// The parent relayouts because hiding the block changes the space it needs.
		Parent.Update();
	}
}
