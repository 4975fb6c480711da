/*
 * Boost entry for city skins. It marks itself active when the current city has a skin and the user
 * holds a boost of the CitySkin category. It then shows that boost's remaining time and progress
 * together with the skin's localized name.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class CityBoostItem : BoostItem
{
  public CityBoostItem()
    : base(BoostType.CitySkin)
  {
  }

  public override void UpdateData()
  {
    IsActive = false;
    if (CoreBase.Game.User.CurrentCity.BoostSkin != null)
    {
      foreach (var eachBoost in CoreBase.Game.User.Boosts)
      {
        // The CitySkin type itself is skipped; only other boost types that fall into the CitySkin
        // category count.
        if (eachBoost.Key == BoostType.CitySkin)
          continue;

        BoostCategory boostCategory = CoreBase.Game.Dictionary.BoostCategories[eachBoost.Key];
        if (boostCategory == BoostCategory.CitySkin)
        {
          Data.BoostData boost;
          CoreBase.Game.User.Boosts.TryGetValue(eachBoost.Key, out boost);
          IsActive = true;

          if (this._contentVisible)
          {
            this.UpdateActiveBoostImage();
          }

          this.ActiveBoostDescription = GetLocalizedActiveBoostDescription(boost);
          TimeSeconds = boost.RemainingTime;
          // Progress is the elapsed fraction, one minus remaining over total; a zero total gives 0
          // instead of a division by zero.
          this.ActiveBoostProgress = boost.TotalTime != 0.0f ? 1.0f - boost.RemainingTime / boost.TotalTime : 0.0f;

          this.ActiveBoostDescription = Language.Boosts.ActiveBoostsCitySkins[CoreBase.Game.User.CurrentCity.BoostSkin.Skin.Id];
        }
      }
    }
  }

  protected override void UpdateActiveBoostImage()
  {
    // The generic CitySkin icon comes from BoostTypes, and the active icon from the current skin's
    // category icon when a skin is active. If CitySkin is missing from BoostTypes, neither icon is
    // set.
    var boostType = BoostType.CitySkin;

    BoostTypeInfo bInfo;
    if (!CoreBase.Game.Dictionary.BoostTypes.TryGetValue(boostType, out bInfo))
      return;

    string iconPath = bInfo.IconPath;

    SetImage(this.IconTextureProperty, iconPath, false);
    if (CoreBase.Game.User.CurrentCity.BoostSkin != null)
    {
      SetImage(this.ActiveIconTextureProperty, CoreBase.Game.User.CurrentCity.BoostSkin.Skin.CategoryIcon, false);
    }
  }
}
