/// <summary>
/// Main menu entries numbered in order from HOW_TO_PLAY at 0 to PROMOCODES at 18.
/// </summary>
public enum MainMenuElements
{
    HOW_TO_PLAY = 0,

    HELP,
    
    NEWS,

    SETTINGS,

    PROFILE,

    RATINGS,

    MARCH,

    RESEARCH,

    CRAFT,

    HERO,

    BLACKLIST,

    BOOKMARKS,

    NAVIGATION,
    
    TASKS,

    ABOUT_GAME,

    WORKSHOP,

    GOOGLE_SIGN_IN,

    SOCIALS,

    PROMOCODES
}
