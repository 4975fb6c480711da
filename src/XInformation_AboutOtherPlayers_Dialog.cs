/*
 * Supplies the strings for a dialog that shows information about another player. Most properties
 * look up one fixed key in the shared Language.listId table on every read and keep nothing.
 * Statistics_List is the exception: on its first read it builds a JSONArray of 176 table entries
 * in a fixed key order, stores it in _Statistics_List, and hands back that same array on each
 * later read. The string properties therefore follow changes to the table, while the array keeps
 * the values read the first time and is shared by every caller of the same instance.
 */
using SimpleJson;

/// <summary>
/// Keys for related properties sit in runs: Tab_Player, Tab_Hero and Tab_Mail use id2166 to id2168,
/// and the six Slot_ properties use id2202 to id2207. The entries for one group can therefore be
/// found together in the table even though the declarations are scattered.
/// </summary>
public class XInformation_AboutOtherPlayers_Dialog
{
		/// <summary>
		/// Cache for Statistics_List. It is null until that property is first read and then holds
		/// the array it built. Only that getter writes it, so once set it refers to the same array
		/// for the life of the instance.
		/// </summary>
		private JSONArray _Statistics_List;

        /// <summary>
        /// Slot_ keys in table order: Decoration1 id2202, Decoration2 id2203, Helmet id2204, Armor
        /// id2205, Weapon id2206, Boots id2207. The properties are declared out of that order.
        /// </summary>
        public string Slot_Weapon
        {
            get
            {
                return Language.listId["id2206"];
            }
        }

        /// <summary>
        /// Wins, Defeats, SuccessfulAttacks and UnsuccessfulAttacks read id2176 to id2179.
        /// XStronghold_Statistics_Common_Screen has properties with the same names that read other
        /// keys, so changing the entry behind one class's property does not change the other's.
        /// </summary>
        public string Wins
        {
            get
            {
                return Language.listId["id2176"];
            }
        }

        public string Slot_Armor
        {
            get
            {
                return Language.listId["id2205"];
            }
        }

        /// <summary>
        /// Misc and StatisticsOfBattles use id1771 and id1770, while Miscellanea uses id2185 and
        /// Statistics uses id2175. Similar names here do not mean shared or neighbouring keys.
        /// </summary>
        public string Misc
        {
            get
            {
                return Language.listId["id1771"];
            }
        }

        /// <summary>
        /// The block and deblock strings run from id2196 to id2201 in this order: BlockPlayer,
        /// BlockedPlayerWontSendYouLettersAndYouWontSeeHisChatMessages,
        /// YouSureYouWantToBlockThisPlayer, DeblockPlayer,
        /// IfYouDeblockPlayerYouWillSeeHisMessagesAgainInChatAndReceiveLettersFromHim, and then
        /// this one.
        /// </summary>
        public string YouSureYouWantToDeblockThisPlayer
        {
            get
            {
                return Language.listId["id2201"];
            }
        }

        public string AddContact
        {
            get
            {
                return Language.listId["id2170"];
            }
        }

        /// <summary>
        /// ArmyBlockStats, BattleBlockStats and MainBlockStats take id7709, id7708 and id7707.
        /// Together with WasInGame at id7722, they sit apart from the id21xx and id22xx keys that
        /// most other properties here use.
        /// </summary>
        public string ArmyBlockStats
        {
            get
            {
                return Language.listId["id7709"];
            }
        }

        public string StatisticsOfBattles
        {
            get
            {
                return Language.listId["id1770"];
            }
        }

        public string Miscellanea
        {
            get
            {
                return Language.listId["id2185"];
            }
        }

        public string Defeats
        {
            get
            {
                return Language.listId["id2177"];
            }
        }

        public string WasInGame
        {
            get
            {
                return Language.listId["id7722"];
            }
        }

        public string SuccessfulAttacks
        {
            get
            {
                return Language.listId["id2178"];
            }
        }

        public string Tab_Player
        {
            get
            {
                return Language.listId["id2166"];
            }
        }

        public string VipStatus
        {
            get
            {
                return Language.listId["id2174"];
            }
        }

        public string Power
        {
            get
            {
                return Language.listId["id2173"];
            }
        }

        public string Slot_Decoration2
        {
            get
            {
                return Language.listId["id2203"];
            }
        }

        public string MainBlockStats
        {
            get
            {
                return Language.listId["id7707"];
            }
        }

        public string DestroyedForces
        {
            get
            {
                return Language.listId["id2182"];
            }
        }

        public string Slot_Boots
        {
            get
            {
                return Language.listId["id2207"];
            }
        }

        public string Slot_Decoration1
        {
            get
            {
                return Language.listId["id2202"];
            }
        }

        public string CommentContact
        {
            get
            {
                return Language.listId["id2194"];
            }
        }

        /// <summary>
        /// PositionsInRankings reads id2180 and this property reads id2181. The suffix names a
        /// separate table entry; the getter does not build one string from the other.
        /// </summary>
        public string PositionsInRankings_Power
        {
            get
            {
                return Language.listId["id2181"];
            }
        }

        public string Statistics
        {
            get
            {
                return Language.listId["id2175"];
            }
        }

        public string City
        {
            get
            {
                return Language.listId["id2171"];
            }
        }

        public string YouSureYouWantToBlockThisPlayer
        {
            get
            {
                return Language.listId["id2198"];
            }
        }

        public string Alliance
        {
            get
            {
                return Language.listId["id2172"];
            }
        }

        public string IfYouDeblockPlayerYouWillSeeHisMessagesAgainInChatAndReceiveLettersFromHim
        {
            get
            {
                return Language.listId["id2200"];
            }
        }

        /// <summary>
        /// Name reads id2193, next to CommentContact at id2194, while AddContact is at id2170 with
        /// the player-tab keys.
        /// </summary>
        public string Name
        {
            get
            {
                return Language.listId["id2193"];
            }
        }

        public string UnsuccessfulAttacks
        {
            get
            {
                return Language.listId["id2179"];
            }
        }

        public string BlockedPlayerWontSendYouLettersAndYouWontSeeHisChatMessages
        {
            get
            {
                return Language.listId["id2197"];
            }
        }

        public string Tab_Mail
        {
            get
            {
                return Language.listId["id2168"];
            }
        }

        public string BlockPlayer
        {
            get
            {
                return Language.listId["id2196"];
            }
        }

        public string DeblockPlayer
        {
            get
            {
                return Language.listId["id2199"];
            }
        }

        public string BattleBlockStats
        {
            get
            {
                return Language.listId["id7708"];
            }
        }

        public string RatioKillsDeaths
        {
            get
            {
                return Language.listId["id2183"];
            }
        }

        public string Slot_Helmet
        {
            get
            {
                return Language.listId["id2204"];
            }
        }

        public string Tab_Hero
        {
            get
            {
                return Language.listId["id2167"];
            }
        }

        public string RatioWinsDefeats
        {
            get
            {
                return Language.listId["id2184"];
            }
        }

        public string PositionsInRankings
        {
            get
            {
                return Language.listId["id2180"];
            }
        }

        /// <summary>
        /// Returns a JSONArray whose position i holds the table entry for one key. Positions 0 to
        /// 167 use id5344 to id5511 in order, and positions 168 to 175 use id8118 followed by
        /// id8154 to id8160. Callers that read by position depend on this order, so inserting or
        /// removing an Add shifts every later position.
        /// </summary>
        public JSONArray Statistics_List
        {
            get
            {
                // A non-null field means the array is already built. Returning it skips all 176
                // lookups and gives back the very object earlier callers received, including any
                // changes they made to it.
                if (this._Statistics_List != null)
                {
                    return this._Statistics_List;
                }
                // Each dialog instance creates its own array here. Two instances never share one,
                // so each builds and caches its list on its own first read.
                this._Statistics_List = new JSONArray();
                // Position 0. Throughout this run, position i reads key id5344 plus i, so position
                // 10 reads id5354 and position 100 reads id5444.
                this._Statistics_List.Add(Language.listId["id5344"]);
                this._Statistics_List.Add(Language.listId["id5345"]);
                this._Statistics_List.Add(Language.listId["id5346"]);
                this._Statistics_List.Add(Language.listId["id5347"]);
                this._Statistics_List.Add(Language.listId["id5348"]);
                this._Statistics_List.Add(Language.listId["id5349"]);
                this._Statistics_List.Add(Language.listId["id5350"]);
                this._Statistics_List.Add(Language.listId["id5351"]);
                this._Statistics_List.Add(Language.listId["id5352"]);
                this._Statistics_List.Add(Language.listId["id5353"]);
                this._Statistics_List.Add(Language.listId["id5354"]);
                this._Statistics_List.Add(Language.listId["id5355"]);
                this._Statistics_List.Add(Language.listId["id5356"]);
                this._Statistics_List.Add(Language.listId["id5357"]);
                this._Statistics_List.Add(Language.listId["id5358"]);
                this._Statistics_List.Add(Language.listId["id5359"]);
                this._Statistics_List.Add(Language.listId["id5360"]);
                this._Statistics_List.Add(Language.listId["id5361"]);
                this._Statistics_List.Add(Language.listId["id5362"]);
                this._Statistics_List.Add(Language.listId["id5363"]);
                this._Statistics_List.Add(Language.listId["id5364"]);
                this._Statistics_List.Add(Language.listId["id5365"]);
                this._Statistics_List.Add(Language.listId["id5366"]);
                this._Statistics_List.Add(Language.listId["id5367"]);
                this._Statistics_List.Add(Language.listId["id5368"]);
                this._Statistics_List.Add(Language.listId["id5369"]);
                this._Statistics_List.Add(Language.listId["id5370"]);
                this._Statistics_List.Add(Language.listId["id5371"]);
                this._Statistics_List.Add(Language.listId["id5372"]);
                this._Statistics_List.Add(Language.listId["id5373"]);
                this._Statistics_List.Add(Language.listId["id5374"]);
                this._Statistics_List.Add(Language.listId["id5375"]);
                this._Statistics_List.Add(Language.listId["id5376"]);
                this._Statistics_List.Add(Language.listId["id5377"]);
                this._Statistics_List.Add(Language.listId["id5378"]);
                this._Statistics_List.Add(Language.listId["id5379"]);
                this._Statistics_List.Add(Language.listId["id5380"]);
                this._Statistics_List.Add(Language.listId["id5381"]);
                this._Statistics_List.Add(Language.listId["id5382"]);
                this._Statistics_List.Add(Language.listId["id5383"]);
                this._Statistics_List.Add(Language.listId["id5384"]);
                this._Statistics_List.Add(Language.listId["id5385"]);
                this._Statistics_List.Add(Language.listId["id5386"]);
                this._Statistics_List.Add(Language.listId["id5387"]);
                this._Statistics_List.Add(Language.listId["id5388"]);
                this._Statistics_List.Add(Language.listId["id5389"]);
                // Position 46, since 5390 minus 5344 is 46. Each key in the run is exactly one
                // above the previous one, with no gaps.
                this._Statistics_List.Add(Language.listId["id5390"]);
                this._Statistics_List.Add(Language.listId["id5391"]);
                this._Statistics_List.Add(Language.listId["id5392"]);
                this._Statistics_List.Add(Language.listId["id5393"]);
                this._Statistics_List.Add(Language.listId["id5394"]);
                this._Statistics_List.Add(Language.listId["id5395"]);
                this._Statistics_List.Add(Language.listId["id5396"]);
                this._Statistics_List.Add(Language.listId["id5397"]);
                this._Statistics_List.Add(Language.listId["id5398"]);
                this._Statistics_List.Add(Language.listId["id5399"]);
                this._Statistics_List.Add(Language.listId["id5400"]);
                this._Statistics_List.Add(Language.listId["id5401"]);
                this._Statistics_List.Add(Language.listId["id5402"]);
                this._Statistics_List.Add(Language.listId["id5403"]);
                this._Statistics_List.Add(Language.listId["id5404"]);
                this._Statistics_List.Add(Language.listId["id5405"]);
                this._Statistics_List.Add(Language.listId["id5406"]);
                this._Statistics_List.Add(Language.listId["id5407"]);
                this._Statistics_List.Add(Language.listId["id5408"]);
                this._Statistics_List.Add(Language.listId["id5409"]);
                this._Statistics_List.Add(Language.listId["id5410"]);
                this._Statistics_List.Add(Language.listId["id5411"]);
                this._Statistics_List.Add(Language.listId["id5412"]);
                this._Statistics_List.Add(Language.listId["id5413"]);
                this._Statistics_List.Add(Language.listId["id5414"]);
                this._Statistics_List.Add(Language.listId["id5415"]);
                this._Statistics_List.Add(Language.listId["id5416"]);
                this._Statistics_List.Add(Language.listId["id5417"]);
                this._Statistics_List.Add(Language.listId["id5418"]);
                this._Statistics_List.Add(Language.listId["id5419"]);
                this._Statistics_List.Add(Language.listId["id5420"]);
                this._Statistics_List.Add(Language.listId["id5421"]);
                this._Statistics_List.Add(Language.listId["id5422"]);
                this._Statistics_List.Add(Language.listId["id5423"]);
                this._Statistics_List.Add(Language.listId["id5424"]);
                this._Statistics_List.Add(Language.listId["id5425"]);
                this._Statistics_List.Add(Language.listId["id5426"]);
                this._Statistics_List.Add(Language.listId["id5427"]);
                this._Statistics_List.Add(Language.listId["id5428"]);
                this._Statistics_List.Add(Language.listId["id5429"]);
                this._Statistics_List.Add(Language.listId["id5430"]);
                this._Statistics_List.Add(Language.listId["id5431"]);
                this._Statistics_List.Add(Language.listId["id5432"]);
                this._Statistics_List.Add(Language.listId["id5433"]);
                this._Statistics_List.Add(Language.listId["id5434"]);
                this._Statistics_List.Add(Language.listId["id5435"]);
                this._Statistics_List.Add(Language.listId["id5436"]);
                this._Statistics_List.Add(Language.listId["id5437"]);
                this._Statistics_List.Add(Language.listId["id5438"]);
                this._Statistics_List.Add(Language.listId["id5439"]);
                // Position 96 (5440 minus 5344). An Add inserted above this line would move this
                // entry to position 97.
                this._Statistics_List.Add(Language.listId["id5440"]);
                this._Statistics_List.Add(Language.listId["id5441"]);
                this._Statistics_List.Add(Language.listId["id5442"]);
                this._Statistics_List.Add(Language.listId["id5443"]);
                this._Statistics_List.Add(Language.listId["id5444"]);
                this._Statistics_List.Add(Language.listId["id5445"]);
                this._Statistics_List.Add(Language.listId["id5446"]);
                this._Statistics_List.Add(Language.listId["id5447"]);
                this._Statistics_List.Add(Language.listId["id5448"]);
                this._Statistics_List.Add(Language.listId["id5449"]);
                this._Statistics_List.Add(Language.listId["id5450"]);
                this._Statistics_List.Add(Language.listId["id5451"]);
                this._Statistics_List.Add(Language.listId["id5452"]);
                this._Statistics_List.Add(Language.listId["id5453"]);
                this._Statistics_List.Add(Language.listId["id5454"]);
                this._Statistics_List.Add(Language.listId["id5455"]);
                this._Statistics_List.Add(Language.listId["id5456"]);
                this._Statistics_List.Add(Language.listId["id5457"]);
                this._Statistics_List.Add(Language.listId["id5458"]);
                this._Statistics_List.Add(Language.listId["id5459"]);
                this._Statistics_List.Add(Language.listId["id5460"]);
                this._Statistics_List.Add(Language.listId["id5461"]);
                this._Statistics_List.Add(Language.listId["id5462"]);
                this._Statistics_List.Add(Language.listId["id5463"]);
                this._Statistics_List.Add(Language.listId["id5464"]);
                this._Statistics_List.Add(Language.listId["id5465"]);
                this._Statistics_List.Add(Language.listId["id5466"]);
                this._Statistics_List.Add(Language.listId["id5467"]);
                this._Statistics_List.Add(Language.listId["id5468"]);
                this._Statistics_List.Add(Language.listId["id5469"]);
                this._Statistics_List.Add(Language.listId["id5470"]);
                this._Statistics_List.Add(Language.listId["id5471"]);
                this._Statistics_List.Add(Language.listId["id5472"]);
                this._Statistics_List.Add(Language.listId["id5473"]);
                this._Statistics_List.Add(Language.listId["id5474"]);
                this._Statistics_List.Add(Language.listId["id5475"]);
                this._Statistics_List.Add(Language.listId["id5476"]);
                this._Statistics_List.Add(Language.listId["id5477"]);
                this._Statistics_List.Add(Language.listId["id5478"]);
                this._Statistics_List.Add(Language.listId["id5479"]);
                this._Statistics_List.Add(Language.listId["id5480"]);
                this._Statistics_List.Add(Language.listId["id5481"]);
                this._Statistics_List.Add(Language.listId["id5482"]);
                this._Statistics_List.Add(Language.listId["id5483"]);
                this._Statistics_List.Add(Language.listId["id5484"]);
                this._Statistics_List.Add(Language.listId["id5485"]);
                this._Statistics_List.Add(Language.listId["id5486"]);
                this._Statistics_List.Add(Language.listId["id5487"]);
                this._Statistics_List.Add(Language.listId["id5488"]);
                this._Statistics_List.Add(Language.listId["id5489"]);
                // Position 146 (5490 minus 5344).
                this._Statistics_List.Add(Language.listId["id5490"]);
                this._Statistics_List.Add(Language.listId["id5491"]);
                this._Statistics_List.Add(Language.listId["id5492"]);
                this._Statistics_List.Add(Language.listId["id5493"]);
                this._Statistics_List.Add(Language.listId["id5494"]);
                this._Statistics_List.Add(Language.listId["id5495"]);
                this._Statistics_List.Add(Language.listId["id5496"]);
                this._Statistics_List.Add(Language.listId["id5497"]);
                this._Statistics_List.Add(Language.listId["id5498"]);
                this._Statistics_List.Add(Language.listId["id5499"]);
                this._Statistics_List.Add(Language.listId["id5500"]);
                this._Statistics_List.Add(Language.listId["id5501"]);
                this._Statistics_List.Add(Language.listId["id5502"]);
                this._Statistics_List.Add(Language.listId["id5503"]);
                this._Statistics_List.Add(Language.listId["id5504"]);
                this._Statistics_List.Add(Language.listId["id5505"]);
                this._Statistics_List.Add(Language.listId["id5506"]);
                this._Statistics_List.Add(Language.listId["id5507"]);
                this._Statistics_List.Add(Language.listId["id5508"]);
                this._Statistics_List.Add(Language.listId["id5509"]);
                this._Statistics_List.Add(Language.listId["id5510"]);
                // Position 167, the last entry of the contiguous run. The array holds 168 entries
                // at this point.
                this._Statistics_List.Add(Language.listId["id5511"]);
                // Position 168. From here the keys stop following the run: id8118 is followed
                // directly by id8154, so position 169 reads id8154 and the keys between them are
                // not read into the list.
                this._Statistics_List.Add(Language.listId["id8118"]);
                this._Statistics_List.Add(Language.listId["id8154"]);
                this._Statistics_List.Add(Language.listId["id8155"]);
                this._Statistics_List.Add(Language.listId["id8156"]);
                this._Statistics_List.Add(Language.listId["id8157"]);
                this._Statistics_List.Add(Language.listId["id8158"]);
                this._Statistics_List.Add(Language.listId["id8159"]);
                // Position 175, the final entry, which gives 176 entries in all.
                this._Statistics_List.Add(Language.listId["id8160"]);
                // The stored reference is what gets returned, so its strings are those the table
                // held at this first read. Later changes to Language.listId never reach this
                // array, unlike the string properties, which look up again on every read.
                return this._Statistics_List;
            }
        }
    /// <summary>
    /// Leaves _Statistics_List null, so constructing the dialog performs no lookups. The cost of
    /// building the array falls on the first read of Statistics_List instead.
    /// </summary>
    public XInformation_AboutOtherPlayers_Dialog()
    {
    }
}
