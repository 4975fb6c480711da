/*
 * Variant of the boost item for BoostType.SkinEffects that shows the current city's boost skin,
 * with a localized description chosen by skin Id and the skin's category icon. Timing comes from
 * the first user boost whose dictionary category is Special, in the order Boosts enumerates.
 * UpdateData keeps the item active while the city has a BoostSkin and cleans up once it is null.
 * ActiveBoostClick plays a click and opens the city skin boost dialog.
 */
using Assets.Scripts.Panels.Dialogs.CityRelocation;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

internal class ActiveSkinBoostItem : ActiveBoostItem
{
	public ActiveSkinBoostItem()
		: base(BoostType.SkinEffects)
	{
		// The base constructor has already run the overridden UpdateData, so this repeats the
		// timing setup. If no Special boost exists, TimeSeconds and Progress are left unset.
		foreach (KeyValuePair<BoostType, BoostData> boost in CoreBase.Game.User.Boosts)
		{
			if (CoreBase.Game.Dictionary.BoostCategories[boost.Key] == BoostCategory.Special)
			{
				BoostData boostData = CoreBase.Game.User.Boosts[boost.Key];
				TimeSeconds = boostData.RemainingTime;
				Progress = ((boostData.TotalTime != 0f) ? (1f - boostData.RemainingTime / boostData.TotalTime) : 0f);
				break;
			}
		}
		_isActive = true;
		SetImage(IconTextureProperty, CoreBase.Game.User.CurrentCity.BoostSkin.Skin.CategoryIcon);
	}

	public void ActiveBoostClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base");
		PanelManager.Instance.OpenPanel(typeof(ActiveCitySkinBoostDialog), new PanelData());
	}

	public override void UpdateData()
	{
		if (CoreBase.Game.User.CurrentCity.BoostSkin == null)
		{
			_isActive = false;
			Clean();
			return;
		}
		_isActive = true;
		foreach (KeyValuePair<BoostType, BoostData> boost in CoreBase.Game.User.Boosts)
		{
			if (CoreBase.Game.Dictionary.BoostCategories[boost.Key] == BoostCategory.Special)
			{
				BoostData boostData = CoreBase.Game.User.Boosts[boost.Key];
				TimeSeconds = boostData.RemainingTime;
				Progress = ((boostData.TotalTime != 0f) ? (1f - boostData.RemainingTime / boostData.TotalTime) : 0f);
				break;
			}
		}
		Description = (string)Language.Boosts.ActiveBoostsCitySkins[CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id];
		SetImage(IconTextureProperty, CoreBase.Game.User.CurrentCity.BoostSkin.Skin.CategoryIcon);
	}
}
