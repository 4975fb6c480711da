/*
 * Fixed-size slot that creates one SpecialCompetitionListItem on Enable and cleans it on Disable.
 * Enable picks the prefab path from the competition type: Dragon and Kingdom each have their own
 * prefab, and every other type uses the generic special item. CreateControls sets the pivot to
 * top-left and then enables the slot.
 */
using Assets.Core.Scripts.NGUIScripts.Dynamic.Panels.CompetitionsPanel.Controls;
using Braredex.Vikings.Server.API.Dictionary;

public class SpecialCompetitionListItemContainer : FixedSizeDynamicContent, ICompetitionItemContainer
{
  private readonly CompetitionData _competitionData;
  private SpecialCompetitionListItem _item;

  public SpecialCompetitionListItemContainer(CompetitionData competitionData, int h = 768, int w = 142)
    : base(null, new Point(h, w, 0))
  {
    _competitionData = competitionData;
  }

  public void Enable()
  {
    // A repeated Enable does nothing while an item is held; Disable must run first to rebuild it.
    if (_item != null)
      return;

    string prefab;
    switch (_competitionData.CompetitionsType)
    {
      case CompetitionsType.Dragon:
        prefab = "Competitions/MonsterCompetitionListItem";
        break;
      case CompetitionsType.Kingdom:
        prefab = "Competitions/Kingdom/KingdomCompetitionWinnerListItem";
        break;
      default:
        prefab = "Competitions/SpecialCompetitionListItem";
        break;
    }

    _item = (SpecialCompetitionListItem)AddChild(new SpecialCompetitionListItem(_competitionData, prefab));
  }

  public void Disable()
  {
    if (_item != null)
      _item.Clean();
    _item = null;
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    UIWidget.pivot = UIWidget.Pivot.TopLeft;
    Enable();
  }
}
