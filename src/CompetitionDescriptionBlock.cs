/*
 * Shows a localized explanation of a competition type and reports a preferred size based on the
 * rendered text. The type is fixed at construction, and CreateControls writes the matching string
 * into the bound Text property. PreferableSize then measures that text and feeds the height to the
 * layout's size controller.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionDescriptionBlock : DynamicControl
{
    private readonly CompetitionsType _competitionType;

    public CompetitionDescriptionBlock(CompetitionsType competitionType)
        : base("Competitions/CompetitionDescriptionBlock")
    {
        _competitionType = competitionType;
    }

    /// <summary>
    /// Reads and writes of Text go through this EZData property, so anything bound to TextProperty
    /// sees the changes.
    /// </summary>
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

    public override Point PreferableSize
    {
        get
        {
            // Needs a child named Text. The measured height is truncated before it is set as
            // messageHeight (57.8 becomes 57), and the base size is computed from it.
            Transform textTransform = Instance.transform.Find("Text");
            Bounds textBounds = NGUIMath.CalculateRelativeWidgetBounds(textTransform);
            var height = (int)textBounds.size.y;
            _preferableSizeController.SetParameter("messageHeight", height);
            return base.PreferableSize;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // A type not listed here leaves Text unchanged. Undefined shows the literal word rather
        // than a localized string.
        switch (_competitionType)
        {
            case CompetitionsType.Personal:
                Text = Language.DailyCompetitions_Dialog.ThisIsAPersonalCompetitionConductedBetweenAllJarlsMeaningOfCompetitionIsSimpleAllJarlsCompetingWithEachOtherTakeAppropriateActionAndGettingPaidForItACertainNumberOfPoints;
                break;
            case CompetitionsType.Alliance:
                Text = Language.DailyCompetitions_Dialog.ThisClanCompetitionConductedAmongAllClansMeaningOfCompetitionIsSimpleAllClansAreCompetingWithEachOtherTakeAppropriateActionAndGettingPaidForItACertainNumberOfPointsPleaseNoteThatThisCompetitionMayParticipateOnlyClan;
                break;
            case CompetitionsType.Kingdom:
                Text = Language.DailyCompetitions_Dialog.ThisCompetitionBetweenKingdomsWhichAnyJarl_Text1;
                break;
            case CompetitionsType.Undefined:
                Text = "Undefined";
                break;
        }
    }
}
