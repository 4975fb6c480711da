/*
 * Builds a details panel for the armor item in this.Data, captioned with the armor's localized
 * name and holding a content block and storehouse buttons. A warning is added when the current
 * city's hero is busy and holds this armor. Hero-change events, subscribed here and dropped in
 * Clean, remove the warning once the hero is no longer busy.
 */
using UnityEngine;
using Data;

public class ArmorDetailsPanel : CaptionPanel
{
	private ArmorDetailsContent _content;

	public ArmorDetailsPanel()
	{
	}
	
	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		Caption = Language.Armors.Armors_Name[this.Data.ArmorData.Id];
		bool incity = false;
		// Matches by UniqueId rather than Id, so only this exact item counts, not another armor of
		// the same kind.
		foreach (ArmorData ad in CoreBase.Game.User.CurrentCity.Hero.Armors.List)
		{
			if (ad.UniqueId == this.Data.ArmorData.UniqueId)
				incity = true;
		}
		DontCleanPanel = true;
		AddChild(_content = IoCSetup.Resolve<ArmorDetailsContent>());
		AddChild(IoCSetup.Resolve<StorehouseArmorButtonsBlock>());
		if (CoreBase.Game.User.CurrentCity.Hero.HeroBusy() && incity)
			_content.AddWarning();
		CoreBase.Server.Hero.HeroChanged += HeroChangedHandler;
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Hero.HeroChanged -= HeroChangedHandler;
	}

	private void HeroChangedHandler(UpdateTypes type, Data.HeroEventData data)
	{
		if (!CoreBase.Game.User.CurrentCity.Hero.HeroBusy())
			_content.RemoveWarning();
		Update();
	}
}
