/*
 * Supplies the display text for a hero skills screen. Each read-only property looks up its own
 * fixed key in the shared Language.listId table on every read, with nothing cached, so the strings
 * follow whatever the table holds at that moment.
 */
using SimpleJson;

public class XPalaceWarrior_HeroSkills_Screen
{
    public string TabMainSkills
    {
        get
        {
            return Language.listId["id7925"];
        }
    }

    public string Tab_AdditionalSkills
    {
        get
        {
            return Language.listId["id2637"];
        }
    }

    public string Level
    {
        get
        {
            return Language.listId["id2639"];
        }
    }

    public string PointsOfSkills
    {
        get
        {
            return Language.listId["id2638"];
        }
    }

    public string YouCanInstantlyRestoreHeroEnergy
    {
        get
        {
            return Language.listId["id12594"];
        }
    }

    public string Win_Name
    {
        get
        {
            return Language.listId["id2635"];
        }
    }

    public string Tab_Skills
    {
        get
        {
            return Language.listId["id2636"];
        }
    }
    /// <summary>
    /// This tab label is looked up on each read, like the other tab labels.
    /// </summary>
    public string TabInvadersSkills
    {
        get
        {
            return Language.listId["id7926"];
        }
    }
}
