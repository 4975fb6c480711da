/// <summary>
/// Relocation condition that holds when the current city has no garrisons; its info button opens
/// the garrison panel.
/// </summary>
public class CityRelocationGarrisonConditionContent : CityRelocationConditionContent
{
  public CityRelocationGarrisonConditionContent()
  {
  }

  protected override void UpdateStatus()
  {
    ConditionStatus = DataHelper.CountGarissons(CoreBase.Game.User.CurrentCityId) <= 0;
  }

  public override void ClickInfo()
  {
    PanelManager.OpenGarrisonPanel();
  }
}
