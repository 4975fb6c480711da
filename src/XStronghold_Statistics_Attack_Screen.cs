/// <summary>
/// Supplies the localized captions for a table of attack statistics on cities and resource
/// locations, each getter returning Language.listId at its own fixed key on every access.
/// </summary>
public class XStronghold_Statistics_Attack_Screen
{
    /// <summary>
    /// Success and failure captions use separate keys, so each can be translated independently.
    /// </summary>
    public string SuccessfulAttacksOnResourceLocations
    {
        get
        {
            return ((Language.listId["id2562"]));
        }
    }

    public string TotalAttacksOnCitiesMade
    {
        get
        {
            return ((Language.listId["id2557"]));
        }
    }

    public string UnsuccessfulAttacksOnResourceLocations
    {
        get
        {
            return ((Language.listId["id2563"]));
        }
    }

    public string TotalAttacksMade
    {
        get
        {
            return ((Language.listId["id2553"]));
        }
    }

    public string UnsuccessfulAttacksOnCities
    {
        get
        {
            return ((Language.listId["id2559"]));
        }
    }

    /// <summary>
    /// Only the caption is returned; any ratio shown beside it is not computed in this class.
    /// </summary>
    public string RatioWinsDefeatsOfAttacksOnResourseLocations
    {
        get
        {
            return ((Language.listId["id2564"]));
        }
    }

    public string TotalAttacksMadeOnResourseLocations
    {
        get
        {
            return ((Language.listId["id2561"]));
        }
    }

    public string RatioOfSuccessfulUnsuccessfulAttacksOnCities
    {
        get
        {
            return ((Language.listId["id2555"]));
        }
    }

    public string SuccessfulAttacksOnCities
    {
        get
        {
            return ((Language.listId["id2558"]));
        }
    }
}
