/*
 * Builds the set info screen: a background control holding the set name block above the set info
 * block, separated by spacers of 16, 7 and 16. The panel is flexible in both directions and
 * flagged not to be cleaned.
 */
using static Language;
using UnityEngine;

public class HeroSetInfoPanel : CaptionPanel
{
	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		DontCleanPanel = true;
		PanelCaption = Language.SetHero.SetHeroCaption;
		var captionPanel = AddChild<BackgroundControl>();
		captionPanel.AddChild(new VBorderSpacingControl(16));
		captionPanel.AddChild<HeroSetChangeNameBlock>();
		captionPanel.AddChild(new VBorderSpacingControl(7));
		captionPanel.AddChild<HeroSetInfoBlock>();
		captionPanel.AddChild(new VBorderSpacingControl(16));
	}
}
