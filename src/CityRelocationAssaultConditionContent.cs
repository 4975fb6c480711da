/// <summary>
/// Relocation condition that holds when no assault marches from the current city block relocation;
/// its info button opens the assault info panel with a null argument.
/// </summary>
public class CityRelocationAssaultConditionContent : CityRelocationConditionContent
{
  public CityRelocationAssaultConditionContent()
  {
  }

  protected override void UpdateStatus()
  {
    ConditionStatus = DataHelper.CountAssaultMarchBlockedCityRelocation(CoreBase.Game.User.CurrentCityId) <= 0;
  }

  public override void ClickInfo()
  {
    PanelManager.OpenAssaultInfo(null);
  }
}
