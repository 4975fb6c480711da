/*
 * Supplies text for a statistics view from Language.listId. Many string properties each read one
 * fixed key, and ResourcesStatList collects ten more keys into a JSONArray. The string properties
 * do a fresh lookup and string cast on every read and keep no state. ResourcesStatList is the one
 * stateful member: it fills its backing field on first access and returns that array from then on,
 * so it does not pick up later changes to the table. No call order is required, and any member can
 * be read first.
 */
using UnityEngine;
using SimpleJson;

/// <summary>
/// The only field is the ResourcesStatList cache, so creating an instance does no lookups until a
/// member is read.
/// </summary>
public class XNewStrongholdStatistics
{
    /// <summary>
    /// Properties are not declared in key order: this one reads id12502 while the next reads
    /// id12531. It is the key, not the position in the file, that ties a property to its text.
    /// </summary>
    public string SecondCraftsman
    {
        // Returns null when the table maps this key to null; a non-string value makes the cast
        // throw InvalidCastException instead of returning text.
        get { return (string)Language.listId["id12502"]; }
    }

    public string ScoutOffense
    {
        get { return (string)Language.listId["id12531"]; }
    }

    public string History
    {
        get { return (string)Language.listId["id12506"]; }
    }

    public string RangedDefense
    {
        get { return (string)Language.listId["id12536"]; }
    }

    public string ScoutsDismissed
    {
        get { return (string)Language.listId["id12561"]; }
    }

    public string MarchSpeed
    {
        get { return (string)Language.listId["id12510"]; }
    }

    /// <summary>
    /// Troop defense keys go general, during defense, during attack: id12532, id12533, id12534.
    /// Troop health repeats this pattern at id12541 to id12543, and troop offense at id12522,
    /// id12524 and id12525.
    /// </summary>
    public string TroopDefenseDuringAttack
    {
        get { return (string)Language.listId["id12534"]; }
    }

    public string ScoutHealth
    {
        get { return (string)Language.listId["id12549"]; }
    }

    public string TotalNumberConvoys
    {
        get { return (string)Language.listId["id12503"]; }
    }

    /// <summary>
    /// The per-type offense keys form a run in one fixed order: Melee id12526, Ranged id12527,
    /// Cavalry id12528, Killer id12529, Siege id12530, Scout id12531. Defense (id12535 to id12540),
    /// health (id12544 to id12549) and dismissed counts (id12556 to id12561) follow the same type
    /// order, which makes it easy to check the key for a given type.
    /// </summary>
    public string RangedOffense
    {
        get { return (string)Language.listId["id12527"]; }
    }

    public string CriticalHit
    {
        get { return (string)Language.listId["id12598"]; }
    }

    /// <summary>
    /// Espionage keys fill id12550 to id12555 without gaps, from this one at id12550 to
    /// RatioEspionages at id12555.
    /// </summary>
    public string EspionagesConducted
    {
        get { return (string)Language.listId["id12550"]; }
    }

    public string spentOnTraining
    {
        get { return (string)Language.listId["id12487"]; }
    }

    public string IncreasedFoodProduction
    {
        get { return (string)Language.listId["id12563"]; }
    }

    /// <summary>
    /// Shares the id12567 to id12573 block with the energy, series, speed and offense properties
    /// that are declared scattered through the class.
    /// </summary>
    public string HerosEnergyRestoration
    {
        get { return (string)Language.listId["id12571"]; }
    }

    public string TotalEnemyEspionages
    {
        get { return (string)Language.listId["id12552"]; }
    }

    /// <summary>
    /// The four spent-on keys run id12486 for construction, id12487 for training, id12488 for this
    /// one and id12489 for knowledge.
    /// </summary>
    public string spentOnTroopUpkeep
    {
        get { return (string)Language.listId["id12488"]; }
    }

    public string TroopHealingSpeed
    {
        get { return (string)Language.listId["id12514"]; }
    }

    public string KillerOffense
    {
        get { return (string)Language.listId["id12529"]; }
    }

    public string TroopDefense
    {
        get { return (string)Language.listId["id12532"]; }
    }

    public string MainEnergyReserve
    {
        get { return (string)Language.listId["id12567"]; }
    }

    public string EnemyTroopsDestroyed
    {
        get { return (string)Language.listId["id12601"]; }
    }

    public string RangedDismissed
    {
        get { return (string)Language.listId["id12557"]; }
    }

    public string ReducedInvaderDefense
    {
        get { return (string)Language.listId["id12574"]; }
    }

    /// <summary>
    /// Reads id12484, the lowest key used by any property here; the highest is id12602, read by
    /// InfirmariesCapacity.
    /// </summary>
    public string rewardForTask
    {
        get { return (string)Language.listId["id12484"]; }
    }

    public string KnowledgeLearningCost
    {
        get { return (string)Language.listId["id12500"]; }
    }

    public string KnowledgeLearningSpeed
    {
        get { return (string)Language.listId["id12496"]; }
    }

    public string HerosEnergyReserve
    {
        get { return (string)Language.listId["id12570"]; }
    }

    public string CavalryHealth
    {
        get { return (string)Language.listId["id12546"]; }
    }

    public string EquipmentCraftingSpeed
    {
        get { return (string)Language.listId["id12497"]; }
    }

    public string generalInfo
    {
        get { return (string)Language.listId["id12490"]; }
    }

    public string EnemyTroopOffense
    {
        get { return (string)Language.listId["id12518"]; }
    }

    public string EnemyEspionages
    {
        get { return (string)Language.listId["id12551"]; }
    }

    public string MeleeDismissed
    {
        get { return (string)Language.listId["id12556"]; }
    }

    public string KillersDismissed
    {
        get { return (string)Language.listId["id12559"]; }
    }

    /// <summary>
    /// Reads id12575, just below the run id12576 to id12585 that ResourcesStatList uses; no
    /// property in this class reads any key in that run.
    /// </summary>
    public string buildParams
    {
        get { return (string)Language.listId["id12575"]; }
    }

    public string DecreasedFoodConsumption
    {
        get { return (string)Language.listId["id12562"]; }
    }

    public string TroopHealth
    {
        get { return (string)Language.listId["id12541"]; }
    }

    /// <summary>
    /// Each read repeats the lookup and cast with nothing cached, so the result tracks the table's
    /// current contents.
    /// </summary>
    public string Health
    {
        get { return (string)Language.listId["id12523"]; }
    }

    public string NumberWarriorsInOnslaught
    {
        get { return (string)Language.listId["id12507"]; }
    }

    public string TroopOffenseInOnslaught
    {
        get { return (string)Language.listId["id12520"]; }
    }

    public string spentOnKnowledge
    {
        get { return (string)Language.listId["id12489"]; }
    }

    public string ConstructionCost
    {
        get { return (string)Language.listId["id12499"]; }
    }

    public string spentOnConstruction
    {
        get { return (string)Language.listId["id12486"]; }
    }

    public string SiegeDefense
    {
        get { return (string)Language.listId["id12539"]; }
    }

    public string TrainingCostForGold
    {
        get { return (string)Language.listId["id12516"]; }
    }

    public string CavalryDismissed
    {
        get { return (string)Language.listId["id12558"]; }
    }

    public string Convoys
    {
        get { return (string)Language.listId["id12491"]; }
    }

    public string rewardForQuest
    {
        get { return (string)Language.listId["id12485"]; }
    }

    public string TroopOffenseDuringDefense
    {
        get { return (string)Language.listId["id12524"]; }
    }

    public string PillagedFromMyTown
    {
        get { return (string)Language.listId["id12494"]; }
    }

    public string MeleeHealth
    {
        get { return (string)Language.listId["id12544"]; }
    }

    public string EnemyTroopDefense
    {
        get { return (string)Language.listId["id12517"]; }
    }

    public string RangeHealth
    {
        get { return (string)Language.listId["id12545"]; }
    }

    public string EspionagesPrevented
    {
        get { return (string)Language.listId["id12553"]; }
    }

    public string AdditionalSlots
    {
        get { return (string)Language.listId["id12566"]; }
    }

    public string TroopsLost
    {
        get { return (string)Language.listId["id12600"]; }
    }

    public string Bonus
    {
        get { return (string)Language.listId["id12521"]; }
    }

    public string SiegeDismissed
    {
        get { return (string)Language.listId["id12560"]; }
    }

    public string ResourcesYield
    {
        get { return (string)Language.listId["id12512"]; }
    }

    public string WarriorsTrained
    {
        get { return (string)Language.listId["id12599"]; }
    }

    public string TroopHealthDuringAttack
    {
        get { return (string)Language.listId["id12543"]; }
    }

    public string HerosOffense
    {
        get { return (string)Language.listId["id12573"]; }
    }

    public string TrainingCost
    {
        get { return (string)Language.listId["id12509"]; }
    }

    public string TroopHealthDuringDefense
    {
        get { return (string)Language.listId["id12542"]; }
    }

    /// <summary>
    /// Reads id12586, the first key after the ResourcesStatList run.
    /// </summary>
    public string ScoutSpeed
    {
        get { return (string)Language.listId["id12586"]; }
    }

    public string KillerHealth
    {
        get { return (string)Language.listId["id12547"]; }
    }

    public string Prophet
    {
        get { return (string)Language.listId["id12501"]; }
    }

    public string HerosSpeed
    {
        get { return (string)Language.listId["id12572"]; }
    }

    public string Capacity
    {
        get { return (string)Language.listId["id12511"]; }
    }

    public string ReceivedFromClansmen
    {
        get { return (string)Language.listId["id12492"]; }
    }

    public string TrainingSpeed
    {
        get { return (string)Language.listId["id12508"]; }
    }

    public string SentToClansmen
    {
        get { return (string)Language.listId["id12493"]; }
    }

    public string GemFusingSpeed
    {
        get { return (string)Language.listId["id12498"]; }
    }

    public string TroopDefenseDuringDefense
    {
        get { return (string)Language.listId["id12533"]; }
    }

    public string MeleeOffense
    {
        get { return (string)Language.listId["id12526"]; }
    }

    public string RatioEspionages
    {
        get { return (string)Language.listId["id12555"]; }
    }

    public string TroopOffenseDuringAttack
    {
        get { return (string)Language.listId["id12525"]; }
    }

    public string EnemyTroopHealth
    {
        get { return (string)Language.listId["id12519"]; }
    }

    public string EspionagesNotPrevented
    {
        get { return (string)Language.listId["id12554"]; }
    }

    public string SiegeOffense
    {
        get { return (string)Language.listId["id12530"]; }
    }

    public string TroopOffense
    {
        get { return (string)Language.listId["id12522"]; }
    }

    public string KillerDefense
    {
        get { return (string)Language.listId["id12538"]; }
    }

    public string CavalryDefense
    {
        get { return (string)Language.listId["id12537"]; }
    }

    public string citySkin
    {
        get { return (string)Language.listId["id12597"]; }
    }

    public string CavalryOffense
    {
        get { return (string)Language.listId["id12528"]; }
    }

    public string DefaultNumberSlots
    {
        get { return (string)Language.listId["id12565"]; }
    }

    public string HerosEnergyDepletion
    {
        get { return (string)Language.listId["id12568"]; }
    }

    public string MeleeDefense
    {
        get { return (string)Language.listId["id12535"]; }
    }

    public string Troops
    {
        get { return (string)Language.listId["id12505"]; }
    }

    public string GoldYieldingSpeed
    {
        get { return (string)Language.listId["id12513"]; }
    }

    public string TotalNumberWarriors
    {
        get { return (string)Language.listId["id12504"]; }
    }

    public string TotalSlotsInInventory
    {
        get { return (string)Language.listId["id12564"]; }
    }

    public string NumberAttacksInSeries
    {
        get { return (string)Language.listId["id12569"]; }
    }

    public string ResurrectionCost
    {
        get { return (string)Language.listId["id12515"]; }
    }

    public string ScoutDefense
    {
        get { return (string)Language.listId["id12540"]; }
    }

    public string ConstructionSpeed
    {
        get { return (string)Language.listId["id12495"]; }
    }

    public string InfirmariesCapacity
    {
        get { return (string)Language.listId["id12602"]; }
    }

    public string SiegeHealth
    {
        get { return (string)Language.listId["id12548"]; }
    }

    /// <summary>
    /// Backing field for ResourcesStatList: null until the first read, then the built array for
    /// this instance's lifetime. Separate instances each build and keep their own array.
    /// </summary>
    private JSONArray _ResourcesStatList;
    public JSONArray ResourcesStatList
    {
        get
        {
            // Later reads return this same object, so any change a caller makes to the array, such
            // as an Add, is seen by every later reader of this instance.
            if (_ResourcesStatList != null)
                return _ResourcesStatList;
            _ResourcesStatList = new JSONArray();
            // Ten entries go in at indices 0 through 9, keys id12576 to id12585 in ascending
            // order, each added uncast so it keeps whatever type the table stores. Positional
            // readers rely on this order, so a new key belongs at the end.
            _ResourcesStatList.Add(Language.listId["id12576"]);
            _ResourcesStatList.Add(Language.listId["id12577"]);
            _ResourcesStatList.Add(Language.listId["id12578"]);
            _ResourcesStatList.Add(Language.listId["id12579"]);
            _ResourcesStatList.Add(Language.listId["id12580"]);
            _ResourcesStatList.Add(Language.listId["id12581"]);
            _ResourcesStatList.Add(Language.listId["id12582"]);
            _ResourcesStatList.Add(Language.listId["id12583"]);
            _ResourcesStatList.Add(Language.listId["id12584"]);
            _ResourcesStatList.Add(Language.listId["id12585"]);
            // Returned once all ten Adds finish; the null check above skips this building step on
            // every later access.
            return _ResourcesStatList;
        }
    }
}
