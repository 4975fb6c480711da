/*
 * Fixed-size slot that holds at most one CompetitionListItem, letting a list add or drop the item
 * while the slot keeps its size. Enable adds the item only when none is held. Disable cleans it
 * and forgets it. CreateControls sets the pivot to top-left and then enables the slot.
 */
using Assets.Core.Scripts.NGUIScripts.Dynamic.Panels.CompetitionsPanel.Controls;

public class CompetitionListItemContainer : FixedSizeDynamicContent, ICompetitionItemContainer
{
  private readonly CompetitionData _competitionData;
  private CompetitionListItem _item;

  public CompetitionListItemContainer(CompetitionData competitionData, int h = 768, int w = 158)
    : base(null, new Point(h, w, 0))
  {
    _competitionData = competitionData;
  }

  public void Enable()
  {
    if (_item != null)
      return;

    _item = (CompetitionListItem)AddChild(new CompetitionListItem(_competitionData));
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
