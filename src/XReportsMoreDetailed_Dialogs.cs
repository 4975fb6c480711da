/*
 * Supplies localized texts for detailed report dialogs by looking up fixed keys in
 * Language.listId. The plain string properties repeat their lookup on every read, so each result
 * reflects what listId holds at that moment. The JSONArray properties work differently: each
 * builds its array on first read and keeps it in a matching private field. Later reads return that
 * same instance, so the array's texts stay as they were at the first read. No property takes
 * arguments or reads another property.
 */
using SimpleJson;

/// <summary>
/// Its only state is the eight cached arrays, one per list property. Each instance therefore builds
/// its own arrays on its first read of each list, and a new instance starts with all eight fields
/// null.
/// </summary>
public class XReportsMoreDetailed_Dialogs
{
    /// <summary>
    /// 45 of the 75 string properties read keys between id2321 and id2370, from YouAttackedCity at
    /// id2321 to SentResources at id2370; the other 30 use keys from scattered ranges.
    /// </summary>
    public string EspionageInCity
    {
        get { return Language.listId["id2345"]; }
    }

    public string AttackPowerPlaceCanOnlyClanMember
    {
        get { return Language.listId["id7743"]; }
    }

    /// <summary>
    /// HideMoreDetailedInformation reads id2333 and ShowMoreDetailedInformation reads id2329, so
    /// the two texts come from separate keys, and changing one key leaves the other text as it was.
    /// </summary>
    public string HideMoreDetailedInformation
    {
        get { return Language.listId["id2333"]; }
    }

    /// <summary>
    /// This single text reads id1772. The next keys, id1773 and id1774, belong to
    /// WhilePerformingMarch and YourTroopCouldntReachTargetAndReturnedToCity, and id1775 starts
    /// ActionNotCompleted_Attack. Don't confuse it with the four ActionNotCompleted_ list
    /// properties, which return arrays.
    /// </summary>
    public string ActionNotCompleted
    {
        get { return Language.listId["id1772"]; }
    }

    /// <summary>
    /// TargetInvaders, InvaderDestroyByJarl, TimeLifeInvaderOver and
    /// ForAttackInvadersJarlMustJoinClan read the consecutive keys id7860 to id7863, in that key
    /// order, although they are declared far apart.
    /// </summary>
    public string TimeLifeInvaderOver
    {
        get { return Language.listId["id7862"]; }
    }

    public string NoLosses
    {
        get { return Language.listId["id2357"]; }
    }

    public string Fail
    {
        get { return Language.listId["id2352"]; }
    }

    public string ReceivedResources
    {
        get { return Language.listId["id2369"]; }
    }

    public string Forces
    {
        get { return Language.listId["id2349"]; }
    }

    public string NoBonuses
    {
        get { return Language.listId["id8041"]; }
    }

    /// <summary>
    /// NoBonuses (id8041), ShowHeroBonus (id8042) and HideHeroBonus (id8043) use consecutive keys.
    /// Together they fill the stretch that begins right after id8040, the last key of BonusesList's
    /// second run.
    /// </summary>
    public string ShowHeroBonus
    {
        get { return Language.listId["id8042"]; }
    }

    public string ForcesInReinforcement
    {
        get { return Language.listId["id2363"]; }
    }

    public string Attacked
    {
        get { return Language.listId["id2324"]; }
    }

    public string YourTroopCouldntReachTargetAndReturnedToCity
    {
        get { return Language.listId["id1774"]; }
    }

    /// <summary>
    /// YourTroopsWereAttackedByEnemyNumberOfAttacks reads id5581, while
    /// YourForcesWereAttackedByEnemy reads id2359. These are separate properties with separate
    /// keys.
    /// </summary>
    public string YourTroopsWereAttackedByEnemyNumberOfAttacks
    {
        get { return Language.listId["id5581"]; }
    }

    /// <summary>
    /// ArrivedResourcesToN (id201), EnemyAttackedYourLocationN (id200),
    /// YouSentEspionageIntoCityJarlN (id213) and YouSentEspionageToLocationN (id214) return the
    /// stored text unchanged; this class fills in nothing.
    /// </summary>
    public string ArrivedResourcesToN
    {
        get { return Language.listId["id201"]; }
    }

    public string Received
    {
        get { return Language.listId["id2368"]; }
    }

    public string Power
    {
        get { return Language.listId["id2327"]; }
    }

    public string TargetInvaders
    {
        get { return  Language.listId["id7860"]; }
    }

    public string Results
    {
        get { return Language.listId["id2347"]; }
    }

    public string YouSentEspionageToLocationN
    {
        get { return Language.listId["id214"]; }
    }

    public string EspionageSentFromCity
    {
        get { return Language.listId["id2353"]; }
    }

    public string Hero
    {
        get { return Language.listId["id2334"]; }
    }

    public string Success
    {
        get { return Language.listId["id2346"]; }
    }

    public string Materials
    {
        get { return Language.listId["id2356"]; }
    }

    public string YouRepelledAttackOfPlayer
    {
        get { return Language.listId["id2360"]; }
    }

    public string Spied
    {
        get { return Language.listId["id2351"]; }
    }

    public string SentReinforcement
    {
        get { return Language.listId["id2365"]; }
    }

    public string InvaderDestroyByJarl
    {
        get { return Language.listId["id7861"]; }
    }

    public string Gained
    {
        get { return Language.listId["id2355"]; }
    }

    public string HeroIsMissing
    {
        get { return Language.listId["id3405"]; }
    }

    public string YouAttackedLocation
    {
        get { return Language.listId["id2343"]; }
    }

    public string OnlyMembersClanCanSendReinforcementsPlacePower
    {
        get { return Language.listId["id11919"]; }
    }

    public string Defended
    {
        get { return Language.listId["id2325"]; }
    }

    public string HeroSkills
    {
        get { return Language.listId["id2338"]; }
    }

    public string Victory
    {
        get { return Language.listId["id2323"]; }
    }

    public string WhilePerformingMarch
    {
        get { return Language.listId["id1773"]; }
    }

    public string Resources
    {
        get { return Language.listId["id2348"]; }
    }

    public string Trophies
    {
        get { return Language.listId["id2847"]; }
    }

    public string CollectingResourcesInLocation
    {
        get { return Language.listId["id2354"]; }
    }

    public string Reinforcements
    {
        get { return Language.listId["id2326"]; }
    }

    public string MembersOfReinforcement
    {
        get { return Language.listId["id2362"]; }
    }

    public string ArrivedTo
    {
        get { return Language.listId["id2361"]; }
    }

    public string Bonuses
    {
        get { return Language.listId["id2336"]; }
    }

    public string Total
    {
        get { return Language.listId["id2350"]; }
    }

    public string ShowMoreDetailedInformation
    {
        get { return Language.listId["id2329"]; }
    }

    public string WithdrawnFrom
    {
        get { return Language.listId["id2366"]; }
    }

    public string Level
    {
        get { return Language.listId["id3406"]; }
    }

    public string TotalLoss
    {
        get { return Language.listId["id2328"]; }
    }

    public string TroopReturnedTo
    {
        get { return Language.listId["id1088"]; }
    }

    public string EnemyAttackedYourLocationN
    {
        get { return Language.listId["id200"]; }
    }

    public string TroopLeftFrom
    {
        get { return Language.listId["id970"]; }
    }

    public string Boosts
    {
        get { return Language.listId["id2849"]; }
    }

    public string Buildings
    {
        get { return Language.listId["id2339"]; }
    }

    public string Defence
    {
        get { return Language.listId["id2341"]; }
    }

    public string DuringStayingInLocationYourForcesWerentAttacked
    {
        get { return Language.listId["id2358"]; }
    }

    public string Defeat
    {
        get { return Language.listId["id2344"]; }
    }

    public string HideHeroBonus
    {
        get { return Language.listId["id8043"]; }
    }

    public string PlayersProfit
    {
        get { return Language.listId["id2322"]; }
    }

    public string NoDefenders
    {
        get { return Language.listId["id7449"]; }
    }

    public string PowerPlaceInStatusDefencePlayrCannotAttack
    {
        get { return Language.listId["id7503"]; }
    }

    public string City
    {
        get { return Language.listId["id2367"]; }
    }

    public string ForAttackInvadersJarlMustJoinClan
    {
        get { return Language.listId["id7863"]; }
    }

    public string ScoutHealth
    {
        get { return  Language.listId["id11501"]; }
    }

    public string NoForces
    {
        get { return Language.listId["id2850"]; }
    }

    /// <summary>
    /// A2Of9 reads id2152 like any other plain property: the lookup is repeated on every read and
    /// nothing is cached.
    /// </summary>
    public string A2Of9
    {
        get { return Language.listId["id2152"]; }
    }

    public string ReceivedReinforcement
    {
        get { return Language.listId["id2364"]; }
    }

    public string Target
    {
        get { return Language.listId["id3459"]; }
    }

    public string SentResources
    {
        get { return Language.listId["id2370"]; }
    }

    public string YouSentEspionageIntoCityJarlN
    {
        get { return Language.listId["id213"]; }
    }

    public string YouAttackedCity
    {
        get { return Language.listId["id2321"]; }
    }

    public string OnslaugthMembers
    {
        get { return Language.listId["id7505"]; }
    }

    public string Losses
    {
        get { return Language.listId["id2335"]; }
    }

    public string Researches
    {
        get { return Language.listId["id2340"]; }
    }

    public string YourForcesWereAttackedByEnemy
    {
        get { return Language.listId["id2359"]; }
    }

    /// <summary>
    /// Null on a new instance and until ActionNotCompleted_Onslaught is first read. After that it
    /// holds the built array. The getter's null test is the only thing that decides whether to
    /// build, so setting this field back to null would make the next read look up all eleven keys
    /// again.
    /// </summary>
    private JSONArray _ActionNotCompleted_Onslaught;
    /// <summary>
    /// Returns 11 texts for keys id6302 through id6312 in ascending order. Index 0 reads id6302,
    /// index 4 reads id6306 and index 10 reads id6312.
    /// </summary>
    public JSONArray ActionNotCompleted_Onslaught
    {
        get
        {
            // Every read after the first returns here with the same instance. A caller that adds
            // to, removes from or changes the returned array therefore changes what every later
            // reader on this instance sees.
            if (_ActionNotCompleted_Onslaught != null) return _ActionNotCompleted_Onslaught;
            _ActionNotCompleted_Onslaught = new JSONArray();
            // Insertion order sets the indices. A new line added after id6304 would move id6305
            // from index 3 to index 4 and shift every later entry up by one.
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6302"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6303"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6304"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6305"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6306"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6307"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6308"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6309"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6310"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6311"]);
            _ActionNotCompleted_Onslaught.Add(Language.listId["id6312"]);
            return _ActionNotCompleted_Onslaught;
        }
    }
    
    /// <summary>
    /// Cache for HeroInvadersBonusList; null until that property's first read, then the seven-entry
    /// array.
    /// </summary>
    private JSONArray _HeroInvadersBonusList;
    /// <summary>
    /// Returns 7 texts, id8073 through id8079 at indices 0 to 6. These keys follow straight after
    /// id8072, which ends HeroMilitaryBonusList's first run, and that run starts at id8061, right
    /// after id8060 ends HeroEconomicBonusList's first run. The first runs of the three hero lists
    /// thus cover id8052 to id8079 without overlap.
    /// </summary>
    public JSONArray HeroInvadersBonusList
    {
        get
        {
            if (_HeroInvadersBonusList != null) return _HeroInvadersBonusList;
            _HeroInvadersBonusList = new JSONArray();
            _HeroInvadersBonusList.Add(Language.listId["id8073"]);
            _HeroInvadersBonusList.Add(Language.listId["id8074"]);
            _HeroInvadersBonusList.Add(Language.listId["id8075"]);
            _HeroInvadersBonusList.Add(Language.listId["id8076"]);
            _HeroInvadersBonusList.Add(Language.listId["id8077"]);
            _HeroInvadersBonusList.Add(Language.listId["id8078"]);
            _HeroInvadersBonusList.Add(Language.listId["id8079"]);
            return _HeroInvadersBonusList;
        }
    }
    
    /// <summary>
    /// Cache for ActionNotCompleted_Attack; after the first read it holds the nine-entry array
    /// built below.
    /// </summary>
    private JSONArray _ActionNotCompleted_Attack;
    /// <summary>
    /// Returns 9 texts in two runs: indices 0 to 5 read id1775 to id1780, and indices 6 to 8 read
    /// id11643 to id11645. The jump in keys leaves no gap in the indices.
    /// </summary>
    public JSONArray ActionNotCompleted_Attack
    {
        get
        {
            if (_ActionNotCompleted_Attack != null) return _ActionNotCompleted_Attack;
            _ActionNotCompleted_Attack = new JSONArray();
            _ActionNotCompleted_Attack.Add(Language.listId["id1775"]);
            _ActionNotCompleted_Attack.Add(Language.listId["id1776"]);
            _ActionNotCompleted_Attack.Add(Language.listId["id1777"]);
            _ActionNotCompleted_Attack.Add(Language.listId["id1778"]);
            _ActionNotCompleted_Attack.Add(Language.listId["id1779"]);
            _ActionNotCompleted_Attack.Add(Language.listId["id1780"]);
            // The second run starts here at index 6. id11646, the key after id11645, is the last
            // entry of ActionNotCompleted_Espionage, not of this list.
            _ActionNotCompleted_Attack.Add(Language.listId["id11643"]);
            _ActionNotCompleted_Attack.Add(Language.listId["id11644"]);
            _ActionNotCompleted_Attack.Add(Language.listId["id11645"]);
            return _ActionNotCompleted_Attack;
        }
    }

    /// <summary>
    /// Cache for ActionNotCompleted_Reinforcements; null until first read, then the four-entry
    /// array.
    /// </summary>
    private JSONArray _ActionNotCompleted_Reinforcements;
    /// <summary>
    /// Returns 4 texts, id1787 to id1790 at indices 0 to 3. These keys lie between id1786 and
    /// id1791, both read by ActionNotCompleted_Espionage, so the two lists draw from one stretch of
    /// keys without sharing any key.
    /// </summary>
    public JSONArray ActionNotCompleted_Reinforcements
    {
        get
        {
            if (_ActionNotCompleted_Reinforcements != null) return _ActionNotCompleted_Reinforcements;
            _ActionNotCompleted_Reinforcements = new JSONArray();
            _ActionNotCompleted_Reinforcements.Add(Language.listId["id1787"]);
            _ActionNotCompleted_Reinforcements.Add(Language.listId["id1788"]);
            _ActionNotCompleted_Reinforcements.Add(Language.listId["id1789"]);
            _ActionNotCompleted_Reinforcements.Add(Language.listId["id1790"]);
            return _ActionNotCompleted_Reinforcements;
        }
    }

    /// <summary>
    /// Cache for HeroMilitaryBonusList; holds the 33-entry array once built.
    /// </summary>
    private JSONArray _HeroMilitaryBonusList;
    /// <summary>
    /// Returns 33 texts in four runs: id8061 to id8072 at indices 0 to 11, id11962 to id11968 at
    /// indices 12 to 18, id12032 to id12044 at indices 19 to 31, and id12149 alone at index 32.
    /// </summary>
    public JSONArray HeroMilitaryBonusList
    {
        get
        {
            if (_HeroMilitaryBonusList != null) return _HeroMilitaryBonusList;
            _HeroMilitaryBonusList = new JSONArray();
            _HeroMilitaryBonusList.Add(Language.listId["id8061"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8062"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8063"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8064"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8065"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8066"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8067"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8068"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8069"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8070"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8071"]);
            _HeroMilitaryBonusList.Add(Language.listId["id8072"]);
            // Index 12 starts here. id11962 follows id11961, the key that closes the second run of
            // HeroEconomicBonusList.
            _HeroMilitaryBonusList.Add(Language.listId["id11962"]);
            _HeroMilitaryBonusList.Add(Language.listId["id11963"]);
            _HeroMilitaryBonusList.Add(Language.listId["id11964"]);
            _HeroMilitaryBonusList.Add(Language.listId["id11965"]);
            _HeroMilitaryBonusList.Add(Language.listId["id11966"]);
            _HeroMilitaryBonusList.Add(Language.listId["id11967"]);
            _HeroMilitaryBonusList.Add(Language.listId["id11968"]);
            // Index 19 starts here with id12032, after a jump from id11968 at index 18.
            _HeroMilitaryBonusList.Add(Language.listId["id12032"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12033"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12034"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12035"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12036"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12037"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12038"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12039"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12040"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12041"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12042"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12043"]);
            _HeroMilitaryBonusList.Add(Language.listId["id12044"]);
            // Last entry, at index 32. A key appended after it would become index 33 and leave
            // every existing index unchanged.
            _HeroMilitaryBonusList.Add(Language.listId["id12149"]);
            return _HeroMilitaryBonusList;
        }
    }

    /// <summary>
    /// Cache for ActionNotCompleted_Espionage; set on first read and kept for the life of the
    /// instance.
    /// </summary>
    private JSONArray _ActionNotCompleted_Espionage;
    /// <summary>
    /// Returns 10 texts: id1781 to id1786 at indices 0 to 5, id1791 at index 6, id8116 and id8117
    /// at indices 7 and 8, and id11646 at index 9. Keys id1787 to id1790 are skipped here;
    /// ActionNotCompleted_Reinforcements reads them.
    /// </summary>
    public JSONArray ActionNotCompleted_Espionage
    {
        get
        {
            if (_ActionNotCompleted_Espionage != null) return _ActionNotCompleted_Espionage;
            _ActionNotCompleted_Espionage = new JSONArray();
            _ActionNotCompleted_Espionage.Add(Language.listId["id1781"]);
            _ActionNotCompleted_Espionage.Add(Language.listId["id1782"]);
            _ActionNotCompleted_Espionage.Add(Language.listId["id1783"]);
            _ActionNotCompleted_Espionage.Add(Language.listId["id1784"]);
            _ActionNotCompleted_Espionage.Add(Language.listId["id1785"]);
            _ActionNotCompleted_Espionage.Add(Language.listId["id1786"]);
            // Index 6 reads id1791 directly after id1786 at index 5, so the index does not jump
            // with the key.
            _ActionNotCompleted_Espionage.Add(Language.listId["id1791"]);
            _ActionNotCompleted_Espionage.Add(Language.listId["id8116"]);
            _ActionNotCompleted_Espionage.Add(Language.listId["id8117"]);
            _ActionNotCompleted_Espionage.Add(Language.listId["id11646"]);
            return _ActionNotCompleted_Espionage;
        }
    }

    /// <summary>
    /// Cache for HeroEconomicBonusList; null until the first read, then the fifteen-entry array.
    /// </summary>
    private JSONArray _HeroEconomicBonusList;
    /// <summary>
    /// Returns 15 texts: id8052 to id8060 at indices 0 to 8, id11957 to id11961 at indices 9 to 13,
    /// and id12151 at index 14. For the first run the key is 8052 plus the index, e.g. index 3
    /// reads id8055.
    /// </summary>
    public JSONArray HeroEconomicBonusList
    {
        get
        {
            if (_HeroEconomicBonusList != null) return _HeroEconomicBonusList;
            _HeroEconomicBonusList = new JSONArray();
            _HeroEconomicBonusList.Add(Language.listId["id8052"]);
            _HeroEconomicBonusList.Add(Language.listId["id8053"]);
            _HeroEconomicBonusList.Add(Language.listId["id8054"]);
            _HeroEconomicBonusList.Add(Language.listId["id8055"]);
            _HeroEconomicBonusList.Add(Language.listId["id8056"]);
            _HeroEconomicBonusList.Add(Language.listId["id8057"]);
            _HeroEconomicBonusList.Add(Language.listId["id8058"]);
            _HeroEconomicBonusList.Add(Language.listId["id8059"]);
            _HeroEconomicBonusList.Add(Language.listId["id8060"]);
            _HeroEconomicBonusList.Add(Language.listId["id11957"]);
            _HeroEconomicBonusList.Add(Language.listId["id11958"]);
            _HeroEconomicBonusList.Add(Language.listId["id11959"]);
            _HeroEconomicBonusList.Add(Language.listId["id11960"]);
            _HeroEconomicBonusList.Add(Language.listId["id11961"]);
            // Last entry, at index 14; id12151 stands apart from the other runs.
            _HeroEconomicBonusList.Add(Language.listId["id12151"]);
            return _HeroEconomicBonusList;
        }
    }

    /// <summary>
    /// Cache for BonusesList, the largest list here. After the first read it holds the 167-entry
    /// array, so later reads skip all 167 lookups.
    /// </summary>
    private JSONArray _BonusesList;
    /// <summary>
    /// Returns 167 texts in three runs: id3221 to id3294 at indices 0 to 73, id7982 to id8040 at
    /// indices 74 to 132, and id11988 to id12021 at indices 133 to 166. To get the key for index i,
    /// add 3221 in the first run (index 10 reads id3231), 7908 in the second (index 74 reads
    /// id7982) and 11855 in the third (index 150 reads id12005).
    /// </summary>
    public JSONArray BonusesList
    {
        get
        {
            if (_BonusesList != null) return _BonusesList;
            _BonusesList = new JSONArray();
            _BonusesList.Add(Language.listId["id3221"]);
            _BonusesList.Add(Language.listId["id3222"]);
            _BonusesList.Add(Language.listId["id3223"]);
            _BonusesList.Add(Language.listId["id3224"]);
            _BonusesList.Add(Language.listId["id3225"]);
            _BonusesList.Add(Language.listId["id3226"]);
            _BonusesList.Add(Language.listId["id3227"]);
            _BonusesList.Add(Language.listId["id3228"]);
            _BonusesList.Add(Language.listId["id3229"]);
            _BonusesList.Add(Language.listId["id3230"]);
            _BonusesList.Add(Language.listId["id3231"]);
            _BonusesList.Add(Language.listId["id3232"]);
            _BonusesList.Add(Language.listId["id3233"]);
            _BonusesList.Add(Language.listId["id3234"]);
            _BonusesList.Add(Language.listId["id3235"]);
            _BonusesList.Add(Language.listId["id3236"]);
            _BonusesList.Add(Language.listId["id3237"]);
            _BonusesList.Add(Language.listId["id3238"]);
            _BonusesList.Add(Language.listId["id3239"]);
            _BonusesList.Add(Language.listId["id3240"]);
            _BonusesList.Add(Language.listId["id3241"]);
            _BonusesList.Add(Language.listId["id3242"]);
            _BonusesList.Add(Language.listId["id3243"]);
            _BonusesList.Add(Language.listId["id3244"]);
            _BonusesList.Add(Language.listId["id3245"]);
            _BonusesList.Add(Language.listId["id3246"]);
            _BonusesList.Add(Language.listId["id3247"]);
            _BonusesList.Add(Language.listId["id3248"]);
            _BonusesList.Add(Language.listId["id3249"]);
            _BonusesList.Add(Language.listId["id3250"]);
            _BonusesList.Add(Language.listId["id3251"]);
            _BonusesList.Add(Language.listId["id3252"]);
            _BonusesList.Add(Language.listId["id3253"]);
            _BonusesList.Add(Language.listId["id3254"]);
            _BonusesList.Add(Language.listId["id3255"]);
            _BonusesList.Add(Language.listId["id3256"]);
            _BonusesList.Add(Language.listId["id3257"]);
            _BonusesList.Add(Language.listId["id3258"]);
            _BonusesList.Add(Language.listId["id3259"]);
            _BonusesList.Add(Language.listId["id3260"]);
            _BonusesList.Add(Language.listId["id3261"]);
            _BonusesList.Add(Language.listId["id3262"]);
            _BonusesList.Add(Language.listId["id3263"]);
            _BonusesList.Add(Language.listId["id3264"]);
            _BonusesList.Add(Language.listId["id3265"]);
            _BonusesList.Add(Language.listId["id3266"]);
            _BonusesList.Add(Language.listId["id3267"]);
            _BonusesList.Add(Language.listId["id3268"]);
            _BonusesList.Add(Language.listId["id3269"]);
            _BonusesList.Add(Language.listId["id3270"]);
            _BonusesList.Add(Language.listId["id3271"]);
            _BonusesList.Add(Language.listId["id3272"]);
            _BonusesList.Add(Language.listId["id3273"]);
            _BonusesList.Add(Language.listId["id3274"]);
            _BonusesList.Add(Language.listId["id3275"]);
            _BonusesList.Add(Language.listId["id3276"]);
            _BonusesList.Add(Language.listId["id3277"]);
            _BonusesList.Add(Language.listId["id3278"]);
            _BonusesList.Add(Language.listId["id3279"]);
            _BonusesList.Add(Language.listId["id3280"]);
            _BonusesList.Add(Language.listId["id3281"]);
            _BonusesList.Add(Language.listId["id3282"]);
            _BonusesList.Add(Language.listId["id3283"]);
            _BonusesList.Add(Language.listId["id3284"]);
            _BonusesList.Add(Language.listId["id3285"]);
            _BonusesList.Add(Language.listId["id3286"]);
            _BonusesList.Add(Language.listId["id3287"]);
            _BonusesList.Add(Language.listId["id3288"]);
            _BonusesList.Add(Language.listId["id3289"]);
            _BonusesList.Add(Language.listId["id3290"]);
            _BonusesList.Add(Language.listId["id3291"]);
            _BonusesList.Add(Language.listId["id3292"]);
            _BonusesList.Add(Language.listId["id3293"]);
            _BonusesList.Add(Language.listId["id3294"]);
            // Index 74 begins here with id7982, right after id3294 at index 73.
            _BonusesList.Add(Language.listId["id7982"]);
            _BonusesList.Add(Language.listId["id7983"]);
            _BonusesList.Add(Language.listId["id7984"]);
            _BonusesList.Add(Language.listId["id7985"]);
            _BonusesList.Add(Language.listId["id7986"]);
            _BonusesList.Add(Language.listId["id7987"]);
            _BonusesList.Add(Language.listId["id7988"]);
            _BonusesList.Add(Language.listId["id7989"]);
            _BonusesList.Add(Language.listId["id7990"]);
            _BonusesList.Add(Language.listId["id7991"]);
            _BonusesList.Add(Language.listId["id7992"]);
            _BonusesList.Add(Language.listId["id7993"]);
            _BonusesList.Add(Language.listId["id7994"]);
            _BonusesList.Add(Language.listId["id7995"]);
            _BonusesList.Add(Language.listId["id7996"]);
            _BonusesList.Add(Language.listId["id7997"]);
            _BonusesList.Add(Language.listId["id7998"]);
            _BonusesList.Add(Language.listId["id7999"]);
            _BonusesList.Add(Language.listId["id8000"]);
            _BonusesList.Add(Language.listId["id8001"]);
            _BonusesList.Add(Language.listId["id8002"]);
            _BonusesList.Add(Language.listId["id8003"]);
            _BonusesList.Add(Language.listId["id8004"]);
            _BonusesList.Add(Language.listId["id8005"]);
            _BonusesList.Add(Language.listId["id8006"]);
            _BonusesList.Add(Language.listId["id8007"]);
            _BonusesList.Add(Language.listId["id8008"]);
            _BonusesList.Add(Language.listId["id8009"]);
            _BonusesList.Add(Language.listId["id8010"]);
            _BonusesList.Add(Language.listId["id8011"]);
            _BonusesList.Add(Language.listId["id8012"]);
            _BonusesList.Add(Language.listId["id8013"]);
            _BonusesList.Add(Language.listId["id8014"]);
            _BonusesList.Add(Language.listId["id8015"]);
            _BonusesList.Add(Language.listId["id8016"]);
            _BonusesList.Add(Language.listId["id8017"]);
            _BonusesList.Add(Language.listId["id8018"]);
            _BonusesList.Add(Language.listId["id8019"]);
            _BonusesList.Add(Language.listId["id8020"]);
            _BonusesList.Add(Language.listId["id8021"]);
            _BonusesList.Add(Language.listId["id8022"]);
            _BonusesList.Add(Language.listId["id8023"]);
            _BonusesList.Add(Language.listId["id8024"]);
            _BonusesList.Add(Language.listId["id8025"]);
            _BonusesList.Add(Language.listId["id8026"]);
            _BonusesList.Add(Language.listId["id8027"]);
            _BonusesList.Add(Language.listId["id8028"]);
            _BonusesList.Add(Language.listId["id8029"]);
            _BonusesList.Add(Language.listId["id8030"]);
            _BonusesList.Add(Language.listId["id8031"]);
            _BonusesList.Add(Language.listId["id8032"]);
            _BonusesList.Add(Language.listId["id8033"]);
            _BonusesList.Add(Language.listId["id8034"]);
            _BonusesList.Add(Language.listId["id8035"]);
            _BonusesList.Add(Language.listId["id8036"]);
            _BonusesList.Add(Language.listId["id8037"]);
            _BonusesList.Add(Language.listId["id8038"]);
            _BonusesList.Add(Language.listId["id8039"]);
            _BonusesList.Add(Language.listId["id8040"]);
            // Index 133 begins here. The second run ended at id8040 on the line above, and the
            // next key, id8041, belongs to NoBonuses, not to this list.
            _BonusesList.Add(Language.listId["id11988"]);
            _BonusesList.Add(Language.listId["id11989"]);
            _BonusesList.Add(Language.listId["id11990"]);
            _BonusesList.Add(Language.listId["id11991"]);
            _BonusesList.Add(Language.listId["id11992"]);
            _BonusesList.Add(Language.listId["id11993"]);
            _BonusesList.Add(Language.listId["id11994"]);
            _BonusesList.Add(Language.listId["id11995"]);
            _BonusesList.Add(Language.listId["id11996"]);
            _BonusesList.Add(Language.listId["id11997"]);
            _BonusesList.Add(Language.listId["id11998"]);
            _BonusesList.Add(Language.listId["id11999"]);
            _BonusesList.Add(Language.listId["id12000"]);
            _BonusesList.Add(Language.listId["id12001"]);
            _BonusesList.Add(Language.listId["id12002"]);
            _BonusesList.Add(Language.listId["id12003"]);
            _BonusesList.Add(Language.listId["id12004"]);
            _BonusesList.Add(Language.listId["id12005"]);
            _BonusesList.Add(Language.listId["id12006"]);
            _BonusesList.Add(Language.listId["id12007"]);
            _BonusesList.Add(Language.listId["id12008"]);
            _BonusesList.Add(Language.listId["id12009"]);
            _BonusesList.Add(Language.listId["id12010"]);
            _BonusesList.Add(Language.listId["id12011"]);
            _BonusesList.Add(Language.listId["id12012"]);
            _BonusesList.Add(Language.listId["id12013"]);
            _BonusesList.Add(Language.listId["id12014"]);
            _BonusesList.Add(Language.listId["id12015"]);
            _BonusesList.Add(Language.listId["id12016"]);
            _BonusesList.Add(Language.listId["id12017"]);
            _BonusesList.Add(Language.listId["id12018"]);
            _BonusesList.Add(Language.listId["id12019"]);
            _BonusesList.Add(Language.listId["id12020"]);
            _BonusesList.Add(Language.listId["id12021"]);
            // All 167 entries are in place before this first return. No code here shrinks or
            // refills the array afterwards, so its length stays 167 unless a caller changes the
            // shared instance.
            return _BonusesList;
        }
    }
}
