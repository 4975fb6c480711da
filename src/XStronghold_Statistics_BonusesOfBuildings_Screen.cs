/// <summary>
/// Provides localized texts for a statistics screen on building bonuses: single captions read
/// straight from Language.listId on every access, plus three text lists built once. Each list
/// getter checks its backing field, and only when it is null builds a SimpleJson.JSONArray by
/// adding table entries in a fixed order, stores it and returns it. Later reads return that same
/// array instance, so its contents stay as they were at the first read and any change a caller
/// makes to it is seen by every later caller.
/// </summary>
public class XStronghold_Statistics_BonusesOfBuildings_Screen
{
    /// <summary>
    /// Backing fields start null and are set on the first read of the matching property; nothing in
    /// this class resets them.
    /// </summary>
    private SimpleJson.JSONArray _Statistic_MilitaryBlock;
    private SimpleJson.JSONArray _Statistics_ConvoysBlock;
    private SimpleJson.JSONArray _Statistic_CommonBlock;

    public string CaravanStatistics
    {
        get
        {
            return ((Language.listId["id7716"]));
        }
    }

    public string AdditionalInformationAboutAttack
    {
        get
        {
            return ((Language.listId["id2682"]));
        }
    }

    public string SpeedOfResearchesImprovement
    {
        get
        {
            return ((Language.listId["id2551"]));
        }
    }

    public string DefenceOfCity
    {
        get
        {
            return ((Language.listId["id2547"]));
        }
    }

    public string SpeedOfTrainingWarriors
    {
        get
        {
            return ((Language.listId["id2550"]));
        }
    }

    public string CapacityOfForces
    {
        get
        {
            return ((Language.listId["id2549"]));
        }
    }

    public string ProtectionAgainstAttacks
    {
        get
        {
            return ((Language.listId["id2681"]));
        }
    }

    public string SpeedOfMarches
    {
        get
        {
            return ((Language.listId["id2552"]));
        }
    }

    public string AttackOfForces
    {
        get
        {
            return ((Language.listId["id2548"]));
        }
    }

    public SimpleJson.JSONArray Statistic_MilitaryBlock
    {
        get
        {
            // A non-null field means the list was already built, so the cached instance is
            // returned without any new lookups.
            if (_Statistic_MilitaryBlock != null)
            {
                return _Statistic_MilitaryBlock;
            }
            _Statistic_MilitaryBlock = new SimpleJson.JSONArray();
            // Add order fixes positions: this first entry is index 0 and the ninth is index 8, so
            // inserting a line here shifts every later index.
            _Statistic_MilitaryBlock.Add(((Language.listId["id8237"])));
            _Statistic_MilitaryBlock.Add(((Language.listId["id8238"])));
            _Statistic_MilitaryBlock.Add(((Language.listId["id8239"])));
            _Statistic_MilitaryBlock.Add(((Language.listId["id8240"])));
            _Statistic_MilitaryBlock.Add(((Language.listId["id8241"])));
            _Statistic_MilitaryBlock.Add(((Language.listId["id8242"])));
            _Statistic_MilitaryBlock.Add(((Language.listId["id8243"])));
            _Statistic_MilitaryBlock.Add(((Language.listId["id8244"])));
            _Statistic_MilitaryBlock.Add(((Language.listId["id8245"])));
            return _Statistic_MilitaryBlock;
        }
    }

    public SimpleJson.JSONArray Statistics_ConvoysBlock
    {
        get
        {
            if (_Statistics_ConvoysBlock != null)
            {
                return _Statistics_ConvoysBlock;
            }
            // Built the same way as the military list, with four entries at indexes 0 to 3.
            _Statistics_ConvoysBlock = new SimpleJson.JSONArray();
            _Statistics_ConvoysBlock.Add(((Language.listId["id8246"])));
            _Statistics_ConvoysBlock.Add(((Language.listId["id8247"])));
            _Statistics_ConvoysBlock.Add(((Language.listId["id8248"])));
            _Statistics_ConvoysBlock.Add(((Language.listId["id8249"])));
            return _Statistics_ConvoysBlock;
        }
    }

    public SimpleJson.JSONArray Statistic_CommonBlock
    {
        get
        {
            if (_Statistic_CommonBlock != null)
            {
                return _Statistic_CommonBlock;
            }
            _Statistic_CommonBlock = new SimpleJson.JSONArray();
            _Statistic_CommonBlock.Add(((Language.listId["id8250"])));
            _Statistic_CommonBlock.Add(((Language.listId["id8251"])));
            _Statistic_CommonBlock.Add(((Language.listId["id8252"])));
            _Statistic_CommonBlock.Add(((Language.listId["id8253"])));
            // The last two keys come from a different numeric range than the first four, but
            // positions still run 0 to 5 in add order.
            _Statistic_CommonBlock.Add(((Language.listId["id11364"])));
            _Statistic_CommonBlock.Add(((Language.listId["id11365"])));
            return _Statistic_CommonBlock;
        }
    }
}
