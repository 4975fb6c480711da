/*
 * Relocation condition for ordinary marches that plays an attention sound when created; its info
 * button opens the march panel.
 */
using UnityEngine;

public class CityRelocationMarchConditionContent : CityRelocationConditionContent
{
  public CityRelocationMarchConditionContent()
  {
  }

  protected override void UpdateStatus()
  {
    // Assault marches are subtracted because their own row checks them; e.g. 3 blocking marches of
    // which 2 are assaults leaves 1, which fails.
    ConditionStatus = DataHelper.CountMarchBlockedCityRelocation(CoreBase.Game.User.CurrentCityId) - DataHelper.CountAssaultMarchBlockedCityRelocation(CoreBase.Game.User.CurrentCityId) <= 0;
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    SoundManager.Instance.PlaySoundByName("attention");
  }

  public override void ClickInfo()
  {
    PanelManager.OpenMarchPanel();
  }
}
