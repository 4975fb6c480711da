/*
 * Categories of push notification settings, from city events to developer news, numbered from
 * zero.
 */
namespace Assets.Scripts.NGUIScripts.Dynamic.Controls.Settings.NotificationSettingsPanel
{
    public enum PushSettingsType
    {
        CityEvents,
        Boosts,
        Mail,
        Military,
        Competitions,
        AllianceNews,
        AllianceHelp,
        DevelopersNews
    }
}
