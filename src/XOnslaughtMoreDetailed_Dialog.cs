/// <summary>
/// Provides the localized texts for a joint-attack details dialog, covering its title, slot-unlock
/// prompts, participant and force labels, timers and a confirmation question. Every property reads
/// Language.listId at one fixed key each time it is accessed and returns that string untouched. The
/// class keeps no state, so properties can be read in any order and repeatedly; a later read
/// reflects the table's contents at that moment.
/// </summary>
public class XOnslaughtMoreDetailed_Dialog
{
    public string Connected_Win_Name_DeblockSlot
    {
        get
        {
            return ((Language.listId["id6240"]));
        }
    }

    /// <summary>
    /// Like every getter here, this does no formatting; the raw table entry is the result.
    /// </summary>
    public string AvailableStormIncompleteStructure
    {
        get
        {
            return ((Language.listId["id11679"]));
        }
    }

    public string ParticipantsOfOnslaught
    {
        get
        {
            return ((Language.listId["id6230"]));
        }
    }

    /// <summary>
    /// The name mentions an item, but no item name is substituted here; the getter performs only
    /// the lookup.
    /// </summary>
    public string WithHelpOfItemNYouCanOpenAdditionalSlotForOneMoreParticipantOfOnslaught
    {
        get
        {
            return ((Language.listId["id6242"]));
        }
    }

    public string YouCanDeblockThisSlotForOneMoreJarl
    {
        get
        {
            return ((Language.listId["id6239"]));
        }
    }

    public string ToStartOnslaunghtNeedWarriors
    {
        get
        {
            return ((Language.listId["id11680"]));
        }
    }

    public string Forces
    {
        get
        {
            return ((Language.listId["id6232"]));
        }
    }

    public string AnOnslaughtTroopHasBeenFormed
    {
        get
        {
            return ((Language.listId["id11953"]));
        }
    }

    public string Win_Name
    {
        get
        {
            return ((Language.listId["id6229"]));
        }
    }

    public string YouCanSendYourForcesAndTakePartInJointOnslaught
    {
        get
        {
            return ((Language.listId["id6237"]));
        }
    }

    public string TotalForces
    {
        get
        {
            return ((Language.listId["id6231"]));
        }
    }

    public string TimeUntilBeginningOfOnslaught
    {
        get
        {
            return ((Language.listId["id6233"]));
        }
    }

    public string LevelOfHero
    {
        get
        {
            return ((Language.listId["id6243"]));
        }
    }

    public string YouCanDeblockThisSlotAndLetOneMoreJarlTakePartInOnslaught
    {
        get
        {
            return ((Language.listId["id6241"]));
        }
    }

    public string ForcesArrivedAndAwaitBeginningOfOnslaught
    {
        get
        {
            return ((Language.listId["id6234"]));
        }
    }

    public string YouCanRemoveThisJarlFromListOfParticipants
    {
        get
        {
            return ((Language.listId["id6235"]));
        }
    }

    public string TimeBeforeArrivalToTarget
    {
        get
        {
            return ((Language.listId["id6251"]));
        }
    }

    /// <summary>
    /// Only the question text comes from here; this class shows nothing and handles no answer.
    /// </summary>
    public string YouSureWantStartAssaultIncompleteDetachmentSoldiers
    {
        get
        {
            return ((Language.listId["id11681"]));
        }
    }
}
