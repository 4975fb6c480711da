/*
 * Displays a message that the user's kingdom is not in the competition, and sizes the block to the
 * measured height of its text.
 */
using EZData;
using UnityEngine;

public class KingdomsCompetitionIsNotParticipateBlock : DynamicControl
{
	private readonly Property<string> _privateTextProperty = new Property<string>();

	public KingdomsCompetitionIsNotParticipateBlock() : base("Competitions/Kingdom/KingdomsCompetitionIsNotParticipateBlock")
	{
		Text = Language.KingdomsWar.YourKingdomNotTakePartInCompetitionBecouseYoursKingdomYoung;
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

	public override Point PreferableSize
	{
		get
		{
			var textTransform = Instance.transform.Find("Text");
			var messageBounds = NGUIMath.CalculateRelativeWidgetBounds(textTransform);
			// The height is truncated to an int, so 47.8 becomes 47, and handed to the size
			// controller as "messageHeight" before the base size is computed from it.
			var messageHeight = (int) messageBounds.size.y;
				
			_preferableSizeController.SetParameter("messageHeight", messageHeight);

			return base.PreferableSize;
		}
	}
}
