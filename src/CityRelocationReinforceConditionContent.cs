/// <summary>
/// Relocation condition that holds when the current city has no defence marches. It also records
/// whether assault joins block relocation, so the info button opens the embassy panel with 2 in
/// that case and with 1 otherwise.
/// </summary>
public class CityRelocationReinforceConditionContent : CityRelocationConditionContent
{
  private bool _isAssaultJoin;
  public CityRelocationReinforceConditionContent()
  {
  }

  protected override void UpdateStatus()
  {
    ConditionStatus = CoreBase.Game.User.CurrentCity.DefenceMarch.Count <= 0;
    _isAssaultJoin = DataHelper.CountAssaultJoinBlockedCityRelocation(CoreBase.Game.User.CurrentCityId) > 0;
  }

  public override void ClickInfo()
  {
    PanelManager.OpenEmbassyPanel(_isAssaultJoin? 2:1);
  }
}
