/*
 * Header label for the kingdom members list. Its title is a fixed localized string assigned in
 * CreateControls after the base has built the prefab's controls.
 */
using EZData;

public class KingdomCompetitionMembersListTitle : DynamicControl
{
    private readonly Property<string> _privateTitleProperty = new Property<string>();

    public KingdomCompetitionMembersListTitle()
      : base("Competitions/Kingdom/KingdomCompetitionMembersListTitle")
    {
    }

    public Property<string> TitleProperty
    {
      get
      {
        return _privateTitleProperty;
      }
    }

    public string Title
    {
      get
      {
        return TitleProperty.GetValue();
      }
      set
      {
        TitleProperty.SetValue(value);
      }
    }

    protected override void CreateControls()
    {
      base.CreateControls();
      Title = Language.KingdomsWar.JarlsWithoutPoints;
    }
}
