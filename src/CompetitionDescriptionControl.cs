/*
 * Shows the introductory text for the opened competition, with the type of text fixed by the
 * CompetitionsType given to the constructor. PreferableSize measures the rendered label so the
 * layout can size the control to the text.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionDescriptionControl : DynamicControl
{
    #region Constructors

    public CompetitionDescriptionControl(CompetitionsType competitionsType)
        : base("Competitions/CompetitionDescriptionControl")
    {
        _competitionsType = competitionsType;
    }

    #endregion

    #region Properties

    private readonly Property<string> _privateTextProperty = new Property<string>();
    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }
    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Last measured label height; PreferableSize passes it to the size controller.
    /// </summary>
    private int _messageHeight;
    private CompetitionsType _competitionsType;

    #endregion

    #region Methods

    /// <summary>
    /// Reads the local height of the child label named "Text", rounds it and passes it as
    /// "messageHeight" before the base computes the size. The instance must already exist.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            var t = Instance.transform.Find("Text");
            var label = t.GetComponent<UILabel>();
            _messageHeight = Mathf.RoundToInt(label.localSize.y);
            _preferableSizeController.SetParameter("messageHeight", _messageHeight);
            return base.PreferableSize;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // With no competition opened, no text is set, even though the type is already known from
        // the constructor.
        var competitionData = CoreBase.Game.User.CompetitionOpened;
        if (competitionData == null)
        {
            return;
        }

        switch (_competitionsType)
        {
            case CompetitionsType.Solo:
                Text = Language.DailyCompetitions_Dialog.ThisIsAPersonalCompetitionConductedBetweenAllJarlsMeaningOfCompetitionIsSimpleAllJarlsCompetingWithEachOtherTakeAppropriateActionAndGettingPaidForItACertainNumberOfPoints;
                break;
            case CompetitionsType.Alliance:
                Text = Language.DailyCompetitions_Dialog.ThisClanCompetitionConductedAmongAllClansMeaningOfCompetitionIsSimpleAllClansAreCompetingWithEachOtherTakeAppropriateActionAndGettingPaidForItACertainNumberOfPointsPleaseNoteThatThisCompetitionMayParticipateOnlyClan;
                break;
            case CompetitionsType.Kingdoms:
                Text = Language.DailyCompetitions_Dialog.ThisCompetitionBetweenKingdomsWhichAnyJarl_Text;
                break;
            // Unknown gets placeholder text; any type not listed leaves Text unset.
            case CompetitionsType.Unknown:
                Text = "@@";
                break;
        }
    }

    #endregion
}
