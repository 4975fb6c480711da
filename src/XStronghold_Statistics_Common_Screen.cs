/*
 * Supplies the strings for the common statistics screen. Each property looks up one fixed key in
 * the shared Language.listId table on every read and keeps no copy. The class holds no state, so
 * reading the properties in any order gives the table's current text. Most keys fall in id2688 to
 * id2718 and id2819 to id2824, with a few outliers noted below.
 */
using SimpleJson;

/// <summary>
/// For each of six unit kinds, the Trained, Recovered...InInfirmary and DestroyedOfEnemy properties
/// take three consecutive keys, in this order: infantrymen id2697 to id2699, marksmen id2700 to
/// id2702, cavalry id2703 to id2705, killers id2706 to id2708, siege id2709 to id2711, and spies
/// id2712 to id2714. The Lost properties for the same six kinds run from id2819 to id2824 in that
/// same kind order.
/// </summary>
public class XStronghold_Statistics_Common_Screen
{
        /// <summary>
        /// LostForces reads id2689, between DestroyedEnemyForces at id2688 and RatioKillsLosses at
        /// id2690.
        /// </summary>
        public string LostForces
        {
            get
            {
                return Language.listId["id2689"];
            }
        }

        /// <summary>
        /// Wins, Defeats and RatioWinsDefeats read id2692, id2693 and id2694. The properties with
        /// the same names on XInformation_AboutOtherPlayers_Dialog read other keys, so the two
        /// classes can show different text.
        /// </summary>
        public string Wins
        {
            get
            {
                return Language.listId["id2692"];
            }
        }

        public string DistanceTraveledByArmyKm
        {
            get
            {
                return Language.listId["id2715"];
            }
        }

        /// <summary>
        /// TotalBattles reads id2884, apart from the other battle counts.
        /// </summary>
        public string TotalBattles
        {
            get
            {
                return Language.listId["id2884"];
            }
        }

        public string RecoveredKillersInInfirmary
        {
            get
            {
                return Language.listId["id2707"];
            }
        }

        public string DestroyedOfEnemyKillers
        {
            get
            {
                return Language.listId["id2708"];
            }
        }

        public string RecoveredWarriorsInInfirmary
        {
            get
            {
                return Language.listId["id2695"];
            }
        }

        /// <summary>
        /// UnitInLazaretStatistics reads id7714, far outside the id26xx to id28xx keys used by most
        /// of this class.
        /// </summary>
        public string UnitInLazaretStatistics
        {
            get
            {
                return Language.listId["id7714"];
            }
        }

        public string MaxSizeOfTroop
        {
            get
            {
                return Language.listId["id2696"];
            }
        }

        /// <summary>
        /// Example of the triple pattern: TrainedInfantrymen id2697,
        /// RecoveredInfantrymenInInfirmary id2698, DestroyedOfEnemyInfantrymen id2699. The matching
        /// LostInfantrymen is id2819, the first key of the Lost run.
        /// </summary>
        public string TrainedInfantrymen
        {
            get
            {
                return Language.listId["id2697"];
            }
        }

        public string DestroyedOfEnemyInfantrymen
        {
            get
            {
                return Language.listId["id2699"];
            }
        }

        public string RecoveredCavalryInInfirmary
        {
            get
            {
                return Language.listId["id2704"];
            }
        }

        public string Defeats
        {
            get
            {
                return Language.listId["id2693"];
            }
        }

        public string TrainedSpies
        {
            get
            {
                return Language.listId["id2712"];
            }
        }

        public string TrainedCavalry
        {
            get
            {
                return Language.listId["id2703"];
            }
        }

        /// <summary>
        /// TotalAttacks, SuccessfulAttacks and UnsuccessfulAttacks use id2716 to id2718. The ratio
        /// of successful to unsuccessful attacks uses id2554, far from them.
        /// </summary>
        public string SuccessfulAttacks
        {
            get
            {
                return Language.listId["id2717"];
            }
        }

        public string DestroyedOfEnemySpies
        {
            get
            {
                return Language.listId["id2714"];
            }
        }

        public string RecoveredSiegeInInfirmary
        {
            get
            {
                return Language.listId["id2710"];
            }
        }

        public string TrainedMarksmen
        {
            get
            {
                return Language.listId["id2700"];
            }
        }

        public string TotalAttacks
        {
            get
            {
                return Language.listId["id2716"];
            }
        }

        public string LostSiege
        {
            get
            {
                return Language.listId["id2823"];
            }
        }

        public string RatioOfSuccessfulUnsuccessfulAttacks
        {
            get
            {
                return Language.listId["id2554"];
            }
        }

        public string LostCavalry
        {
            get
            {
                return Language.listId["id2821"];
            }
        }

        /// <summary>
        /// TrainedWarriors (id2691) and RecoveredWarriorsInInfirmary (id2695) fall outside the six
        /// triples and are not adjacent to each other.
        /// </summary>
        public string TrainedWarriors
        {
            get
            {
                return Language.listId["id2691"];
            }
        }

        public string DestroyedOfEnemyMarksmen
        {
            get
            {
                return Language.listId["id2702"];
            }
        }

        public string LostSpies
        {
            get
            {
                return Language.listId["id2824"];
            }
        }

        /// <summary>
        /// Experience and Level read the neighbouring keys id2910 and id2911.
        /// </summary>
        public string Experience
        {
            get
            {
                return Language.listId["id2910"];
            }
        }

        public string RecoveredSpiesInInfirmary
        {
            get
            {
                return Language.listId["id2713"];
            }
        }

        public string RecoveredInfantrymenInInfirmary
        {
            get
            {
                return Language.listId["id2698"];
            }
        }

        /// <summary>
        /// Example from the Lost run: killers are the fourth kind, so LostKillers is id2819 plus 3,
        /// which is id2822.
        /// </summary>
        public string LostKillers
        {
            get
            {
                return Language.listId["id2822"];
            }
        }

        public string DestroyedEnemyForces
        {
            get
            {
                return Language.listId["id2688"];
            }
        }

        public string RecoveredMarksmenInInfirmary
        {
            get
            {
                return Language.listId["id2701"];
            }
        }

        public string DestroyedOfEnemyCavalry
        {
            get
            {
                return Language.listId["id2705"];
            }
        }

        public string TrainedKillers
        {
            get
            {
                return Language.listId["id2706"];
            }
        }

        /// <summary>
        /// SkillN reads id1793, the lowest key in this class. The getter returns the stored text
        /// unchanged.
        /// </summary>
        public string SkillN
        {
            get
            {
                return Language.listId["id1793"];
            }
        }

        public string LostMarksmen
        {
            get
            {
                return Language.listId["id2820"];
            }
        }

        public string LostInfantrymen
        {
            get
            {
                return Language.listId["id2819"];
            }
        }

        public string UnsuccessfulAttacks
        {
            get
            {
                return Language.listId["id2718"];
            }
        }

        public string TrainedSiege
        {
            get
            {
                return Language.listId["id2709"];
            }
        }

        public string RatioKillsLosses
        {
            get
            {
                return Language.listId["id2690"];
            }
        }

        public string Level
        {
            get
            {
                return Language.listId["id2911"];
            }
        }

        public string DestroyedOfEnemySiege
        {
            get
            {
                return Language.listId["id2711"];
            }
        }

        public string RatioWinsDefeats
        {
            get
            {
                return Language.listId["id2694"];
            }
        }
    /// <summary>
    /// Has no fields to initialise, so constructing the screen performs no lookups.
    /// </summary>
    public XStronghold_Statistics_Common_Screen()
    {
    }
}
