/*
 * Supplies the strings for the hero bonuses screen. Each property looks up one fixed key in the
 * shared Language.listId table whenever it is read and stores nothing. Results therefore track the
 * table's current contents, and properties can be read in any order.
 */
using SimpleJson;

/// <summary>
/// Keys id2620 to id2634 form one unbroken run covering fifteen properties, from PowerOfHero
/// through Win_Name, each used once. Only Economic and Military sit apart, at id2913 and id2914.
/// </summary>
public class XPalaceWarrior_HeroBonuses_Screen
{
        public string Economic
        {
            get
            {
                return Language.listId["id2913"];
            }
        }

        public string SpeedOfResearches
        {
            get
            {
                return Language.listId["id2627"];
            }
        }

        public string SpeedOfCuring
        {
            get
            {
                return Language.listId["id2633"];
            }
        }

        public string CapacityOfForces
        {
            get
            {
                return Language.listId["id2625"];
            }
        }

        public string PowerOfHero
        {
            get
            {
                return Language.listId["id2620"];
            }
        }

        public string PowerOfForces
        {
            get
            {
                return Language.listId["id2621"];
            }
        }

        public string MightOfHero
        {
            get
            {
                return Language.listId["id2630"];
            }
        }

        public string WeakeningDefenceOfMonster
        {
            get
            {
                return Language.listId["id2632"];
            }
        }

        /// <summary>
        /// Win_Name takes the last key of the run, id2634, just after SpeedOfCuring at id2633.
        /// </summary>
        public string Win_Name
        {
            get
            {
                return Language.listId["id2634"];
            }
        }

        public string SpeedOfConstruction
        {
            get
            {
                return Language.listId["id2626"];
            }
        }

        public string AttackOfCavalry
        {
            get
            {
                return Language.listId["id2622"];
            }
        }

        /// <summary>
        /// Military reads id2914, one above Economic's id2913, so the two headings are neighbours
        /// in the table.
        /// </summary>
        public string Military
        {
            get
            {
                return Language.listId["id2914"];
            }
        }

        public string SpeedOfTraining
        {
            get
            {
                return Language.listId["id2628"];
            }
        }

        public string DefenceOfInfantry
        {
            get
            {
                return Language.listId["id2623"];
            }
        }

        public string AttackOfForces
        {
            get
            {
                return Language.listId["id2624"];
            }
        }

        public string SpeedOfMarch
        {
            get
            {
                return Language.listId["id2629"];
            }
        }

        public string CritOfHero
        {
            get
            {
                return Language.listId["id2631"];
            }
        }
    /// <summary>
    /// Has no state, so every instance returns identical results for the same table contents.
    /// </summary>
    public XPalaceWarrior_HeroBonuses_Screen()
    {
    }
}
