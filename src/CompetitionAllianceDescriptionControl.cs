/*
 * Shows a description whose texts depend on the CompetitionsType given to the constructor.
 * CreateControls sets the alliances button label and then calls the virtual Initialize, which
 * fills Text and, for clan and kingdom types, AllianceText. The button opens the alliance panel on
 * its rating tab, and PreferableSize grows with the rendered height of both text widgets.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class CompetitionAllianceDescriptionControl : DynamicControl
{
  /// <summary>
  /// Fixed at construction; Initialize switches on it.
  /// </summary>
  protected readonly CompetitionsType _competitionsType;

  private readonly EZData.Property<string> _privateAllianceTextProperty = new EZData.Property<string>();
  public EZData.Property<string> AllianceTextProperty
  {
    get { return _privateAllianceTextProperty; }
  }

  public string AllianceText
  {
    get { return AllianceTextProperty.GetValue(); }
    set { AllianceTextProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateAlliancesBtnTextProperty = new EZData.Property<string>();
  public EZData.Property<string> AlliancesBtnTextProperty
  {
    get { return _privateAlliancesBtnTextProperty; }
  }

  public string AlliancesBtnText
  {
    get { return AlliancesBtnTextProperty.GetValue(); }
    set { AlliancesBtnTextProperty.SetValue(value); }
  }

  private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();
  public EZData.Property<string> TextProperty
  {
    get { return _privateTextProperty; }
  }

  public string Text
  {
    get { return TextProperty.GetValue(); }
    set { TextProperty.SetValue(value); }
  }

  public CompetitionAllianceDescriptionControl(CompetitionsType competitionsType)
    : base("Competitions/CompetitionAllianceDescriptionControl")
  {
    _competitionsType = competitionsType;
  }

  /// <summary>
  /// Passes the Rating tab's integer value as tabIndex so AlliancePanel opens on that tab.
  /// </summary>
  public void AlliancesBtnClick()
  {
    var panelData = new PanelData();
    panelData.Set("tabIndex", (int)AlliancePanelTabs.Rating);
    PanelManager.Instance.OpenPanel(typeof(AlliancePanel), panelData);
  }

  /// <summary>
  /// Measures the "Text" and "AllianceText" child widgets with NGUIMath and adds their heights,
  /// each truncated to int. The sum goes to the size controller as messageHeight before the base
  /// size is read. For example, heights 120.6 and 40.2 give 120 + 40 = 160.
  /// </summary>
  public override Point PreferableSize
  {
    get
    {
      var transform = Instance.transform.Find("Text");
      var bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
      int height = (int) bounds.size.y;

      transform = Instance.transform.Find("AllianceText");
      bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
      height += (int) bounds.size.y;

      _preferableSizeController.SetParameter("messageHeight", height);
      return base.PreferableSize;
    }
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    AlliancesBtnText = Language.Common.Alliances;
    Initialize();
  }

  /// <summary>
  /// Virtual so derived controls can supply other texts; PERSONAL and UNDEFINED leave AllianceText
  /// unset, and a type not listed sets nothing.
  /// </summary>
  protected virtual void Initialize()
  {
    switch (_competitionsType)
    {
      case CompetitionsType.PERSONAL:
        Text = Language.DailyCompetitions_Dialog.ThisIsAPersonalCompetitionConductedBetweenAllJarlsMeaningOfCompetitionIsSimpleAllJarlsCompetingWithEachOtherTakeAppropriateActionAndGettingPaidForItACertainNumberOfPoints;
        break;
      case CompetitionsType.ALLIANCE:
        AllianceText = Language.DailyCompetitions_Dialog.ToParticipateInThisKindOfCompetitionYouHaveToJoinClan;
        Text = Language.DailyCompetitions_Dialog.ThisClanCompetitionConductedAmongAllClansMeaningOfCompetitionIsSimpleAllClansAreCompetingWithEachOtherTakeAppropriateActionAndGettingPaidForItACertainNumberOfPointsPleaseNoteThatThisCompetitionMayParticipateOnlyClan;
        break;
      case CompetitionsType.ALLIANCEKINGDOM:
        AllianceText = Language.DailyCompetitions_Dialog.ThisCompetitionBetweenKingdomsWhichAnyJarl_Text;
        Text = Language.DailyCompetitions_Dialog.ThisCompetitionBetweenKingdomsWhichAnyJarl_Text1;
        break;
      case CompetitionsType.UNDEFINED:
        Text = "Undefined";
        break;
    }//switch
  }
}
