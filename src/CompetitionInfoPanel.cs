/*
 * Shows one competition in a captioned panel, found by the timerId in its panel data, and builds
 * its tabs by competition type and membership. Tabs are added in a fixed order (info, kingdoms,
 * rating or clan, clansmen), so an index depends on which tabs were added. The selected index is
 * restored from the panel data and written back on every change. For kingdom competitions,
 * alliance changes add or remove the clansmen tab; deleting the shown competition goes back, and
 * Clean clears the user's opened competition and rating.
 */
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class CompetitionInfoPanel : CaptionPanel
{
  private CompetitionData _competitionData;
  private TabControl _tabs;
	
	public CompetitionInfoPanel()
	{
	}
  
  /// <summary>
  /// Handlers are removed before base.Clean, and CompetitionOpened and CompetitionRating are set to
  /// null afterwards, so later reads of CompetitionOpened return null until another competition is
  /// opened.
  /// </summary>
  public override void Clean()
  {
    CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
    
    CoreBase.Game.CompetitionsManager.Deleted -= CompetitionDeletedHandler;
    base.Clean();
    
    CoreBase.Game.User.CompetitionOpened = null;
    CoreBase.Game.User.CompetitionRating = null;
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    // Set before any tab is built, right after base.CreateControls.
    DontCleanPanel = true;
    
    int timerId= Data.Get<int>("timerId");
    _competitionData = CoreBase.Game.User.Competitions[timerId];
    // Returning here skips the tabs and subscriptions, so AllianceChangedHandler never runs with
    // null data.
    if (_competitionData == null)
      return;

    PanelCaption = _competitionData.GetCaption();

    _tabs = (TabControl)AddChild(new TabControl("TabButton", "TabControl"));
    _tabs.Changed += TabChangedHandler;

    var infoTab = IoCSetup.Resolve<CompetitionInfoTab>();
    _tabs.AddTab(infoTab, TabButtonIcons.Info).Text = Language.DailyCompetitions_Dialog.Tab_Info;

    if (_competitionData.CompetitionsType == CompetitionsType.ALLIANCEKINGDOM)
    {
      var kingdomsTab = new KingdomCompetitionKingdomsRatingTab();
      _tabs.AddTab(kingdomsTab, TabButtonIcons.Kingdoms).Text = Language.DailyCompetitions_Dialog.Tab_Kingdoms;
    }

    // Kingdom competitions show the clan tab only to members; other types always get a rating tab,
    // with the clan rating icon for ALLIANCE.
    if (_competitionData.CompetitionsType == CompetitionsType.ALLIANCEKINGDOM)
    {
      if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsMember)
      {
        var ratingTab = IoCSetup.Resolve<CompetitionRatingsAndAwardsTab>();
        _tabs.AddTab(ratingTab, TabButtonIcons.Rating).Text = Language.DailyCompetitions_Dialog.Tab_Clan;
      }
    }
    else
    {
      var ratingTab = IoCSetup.Resolve<CompetitionRatingsAndAwardsTab>();
      _tabs.AddTab(ratingTab, _competitionData.CompetitionsType == CompetitionsType.ALLIANCE ? TabButtonIcons.ClanRating : TabButtonIcons.Rating).Text = Language.DailyCompetitions_Dialog.Tab_Rating;
    }

    // For a kingdom competition with alliance and membership this yields four tabs, with clansmen
    // at index 3.
    if (_competitionData.CompetitionsType == CompetitionsType.ALLIANCEKINGDOM && CoreBase.Game.User.Alliance != null && CoreBase.Game.CompetitionsManager.KingdomCompetitionIsMember)
      AddClanMembersPointsTab();

    int selectedTabIndex = Data.Get<int>("tabIndex");
    _tabs.SetSelectedIndex(selectedTabIndex);

    CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
    CoreBase.Game.CompetitionsManager.Deleted += CompetitionDeletedHandler;
  }

  protected virtual void TopBorder()
  {
  }

  private void AddClanMembersPointsTab()
  {
    var clanMembersRatingTab = new KingdomCompetitionMembersPointsTab();
    _tabs.AddTab(clanMembersRatingTab, TabButtonIcons.ClanMembersPoints).Text = Language.DailyCompetitions_Dialog.Tab_Clansmen;
  }

  private void CompetitionDeletedHandler(int competitionId)
  {
    int timerId = Data.Get<int>("timerId");
    if (timerId != competitionId)
      return;

    PanelManager.Back();
  }

  private void TabChangedHandler()
  {
    // Storing the index in the panel data lets the next CreateControls reselect the same tab.
    Data.Set("tabIndex", _tabs.SelectedIndex);
  }

  /// <summary>
  /// Only kingdom competitions react. Four tabs means the clansmen tab sits at index 3, so leaving
  /// the alliance removes it. Three tabs means info, kingdoms and clan are present, which already
  /// implies membership, so joining or updating appends the clansmen tab.
  /// </summary>
  private void AllianceChangedHandler(UpdateTypes type)
  {
    if (_competitionData.CompetitionsType != CompetitionsType.ALLIANCEKINGDOM)
      return;

    if (type == UpdateTypes.Remove && CoreBase.Game.User.Alliance == null && _tabs.TabsCount == 4)
      _tabs.RemoveTab(3);
    else if (type == UpdateTypes.Add || type == UpdateTypes.Update)
    {
      if (CoreBase.Game.User.Alliance != null && _tabs.TabsCount == 3)
        AddClanMembersPointsTab();
    }

    Update();
  }
}
