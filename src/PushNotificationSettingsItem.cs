/*
 * One row of push-notification settings, bound to a single PushSettingsType given at construction.
 * When controls are created, it reads that type's on/off flag from PushNotificationManager and
 * picks a localized title and description. When the switch is clicked, it writes the new state
 * back to the same manager flag and plays a click sound. The switch in CreateControls and the one
 * in ClickSwitch each pick a flag by type, so both must list the same types for a row to read and
 * write the same setting.
 */
using Assets.Scripts.NGUIScripts;
using Assets.Scripts.NGUIScripts.Dynamic.Controls.Settings;
using EZData;
using PushSettingsType = Assets.Scripts.NGUIScripts.Dynamic.Controls.Settings.NotificationSettingsPanel.PushSettingsType;

public class PushNotificationSettingsItem : DynamicControl
{
    /// <summary>
    /// Selects which of the eight flags handled here this row reads and writes; fixed for the row's
    /// lifetime.
    /// </summary>
    private readonly PushSettingsType _type;


    public PushNotificationSettingsItem(PushSettingsType type) : base("Settings/PushNotificationSettingsItem")
    {
        _type = type;
    }



    private Property<bool> _privateSwitchedProperty = new Property<bool>();
    public Property<bool> SwitchedProperty
    {
        get { return _privateSwitchedProperty; }
    }
    public bool Switched
    {
        get { return SwitchedProperty.GetValue(); }
        set { SwitchedProperty.SetValue(value); }
    }

    private Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }
    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }

    private Property<string> _privateDescriptionProperty = new Property<string>();
    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    /// <summary>
    /// The cast to bool in each case needs param to be a boxed bool; any other runtime type throws
    /// InvalidCastException. A type with no case changes no flag.
    /// </summary>
    public void ClickSwitch(object param)
    {
        switch (_type)
        {
            case PushSettingsType.CityEvents:
                // For example, switching City Events off passes false here, so IsCityEventsOn
                // becomes false and the next CreateControls shows the switch off.
                PushNotificationManager.IsCityEventsOn = (bool)param;
                break;
            case PushSettingsType.Boosts:
                PushNotificationManager.IsBoostsOn = (bool)param;
                break;
            case PushSettingsType.Mail:
                PushNotificationManager.IsMailOn = (bool)param;
                break;
            case PushSettingsType.Military:
                PushNotificationManager.IsMilitaryOn = (bool)param;
                break;
            case PushSettingsType.Competitions:
                PushNotificationManager.IsCompetitionsOn = (bool)param;
                break;
            case PushSettingsType.AllianceNews:
                PushNotificationManager.IsAllianceNewsOn = (bool)param;
                break;
            case PushSettingsType.AllianceHelp:
                PushNotificationManager.IsAllianceHelpOn = (bool)param;
                break;
            case PushSettingsType.DevelopersNews:
                PushNotificationManager.IsDevelopersNewsOn = (bool)param;
                break;
        }

        // Plays after the switch statement, so it sounds on every click, including types that
        // match no case.
        SoundManager.Instance.PlaySoundByName("click_base");
    }

    #region Overrides of DynamicControl

    /// <summary>
    /// Builds the row from current manager state, so a rebuilt row shows whatever was last written
    /// by ClickSwitch.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        // If _type matches no case, none of Switched, Title or Description is set here.
        switch (_type)
        {
            case PushSettingsType.CityEvents:
                // The switch starts in the stored state rather than a default, so the row reflects
                // the saved setting.
                Switched = PushNotificationManager.IsCityEventsOn;
                Title = Language.Settings_Dialog.EventsInTown;
                Description = Language.Settings_Dialog.CompletionOfConstructionWarriorTrainingKnowledgeLearning;
                break;
            case PushSettingsType.Boosts:
                Switched = PushNotificationManager.IsBoostsOn;
                Title = Language.Settings_Dialog.Boosts;
                Description = Language.Settings_Dialog.ActivationAndDeactivationOfBoosts;
                break;
            case PushSettingsType.Mail:
                Switched = PushNotificationManager.IsMailOn;
                Title = Language.Settings_Dialog.Mail;
                Description = Language.Settings_Dialog.ReceiptOfNewMessagesOnMail;
                break;
            case PushSettingsType.Military:
                Switched = PushNotificationManager.IsMilitaryOn;
                Title = Language.Settings_Dialog.Military;
                Description = Language.Settings_Dialog.ResultsOfBattlesOfYourTroops;
                break;
            case PushSettingsType.Competitions:
                Switched = PushNotificationManager.IsCompetitionsOn;
                Title = Language.Settings_Dialog.Competitions;
                Description = Language.Settings_Dialog.StartAndEndOfCompetitions;
                break;
            case PushSettingsType.AllianceNews:
                Switched = PushNotificationManager.IsAllianceNewsOn;
                Title = Language.Settings_Dialog.ClanNews;
                Description = Language.Settings_Dialog.ChangesInClanMembership;
                break;
            case PushSettingsType.AllianceHelp:
                Switched = PushNotificationManager.IsAllianceHelpOn;
                Title = Language.Settings_Dialog.ClanHelp;
                Description = Language.Settings_Dialog.RequestsForAssistanceFromClanMembers;
                break;
            case PushSettingsType.DevelopersNews:
                Switched = PushNotificationManager.IsDevelopersNewsOn;
                Title = Language.Settings_Dialog.NewsFromDevelopers;
                Description = Language.Settings_Dialog.GameNewsBankOffersNewGameFeatures;
                break;
        }
    }

    #endregion
}
