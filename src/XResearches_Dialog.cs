/*
 * Supplies the text for a research dialog by reading entries from the shared Language.listId
 * table. The single strings are expression-bodied properties that repeat the lookup and cast on
 * each read, so they reflect whatever table is loaded at that moment. The three list properties
 * are built lazily on first read into JSONArray fields and then served from that cache. Their
 * contents therefore come from the table as it stood on that first read, and they keep a fixed
 * order that callers can index by position.
 */
using SimpleJson;

public class XResearches_Dialog
{
    /// <summary>
    /// Each property of this form indexes Language.listId by a fixed key and casts the entry to
    /// string. Nothing is stored, so two reads can return different text if the table changed
    /// between them. An entry that is not a string makes the cast throw InvalidCastException.
    /// </summary>
    public string Tab_Research => (string)Language.listId["id663"];

    public string Learned => (string)Language.listId["id6085"];

    public string ResearchCancel => (string)Language.listId["id871"];

    public string Bonuses => (string)Language.listId["id215"];

    public string YouSureYouWantCancelResearch => (string)Language.listId["id922"];

    public string RequirementsForResearch => (string)Language.listId["id920"];

    public string Research => (string)Language.listId["id923"];

    public string Value => (string)Language.listId["id1067"];

    public string Window_Name => (string)Language.listId["id661"];

    public string Experience => (string)Language.listId["id1065"];

    public string Power => (string)Language.listId["id1066"];

    public string NOfN => (string)Language.listId["id6086"];

    public string Tab_Info => (string)Language.listId["id662"];

    public string ResearchInProgress => (string)Language.listId["id919"];

    public string SaveOnTimeAndResources => (string)Language.listId["id918"];

    public string SkillLevel => (string)Language.listId["id914"];

    public string YouCantResearchNowAnotherOneIsInProgress => (string)Language.listId["id1032"];

    public string KnowledgeLearningAllowsYouToSubstantially => (string)Language.listId["id12139"];

    public string CostOfResearch => (string)Language.listId["id916"];

    public string Level => (string)Language.listId["id951"];

    public string LearnForResources => (string)Language.listId["id917"];

    public string LearnedOf => (string)Language.listId["id667"];

    public string RewardForImprove => (string)Language.listId["id915"];

    /// <summary>
    /// Backing caches for the list properties below. Each stays null until its getter first runs,
    /// and that null check is the only signal that the list still has to be built.
    /// </summary>
    private JSONArray _BonusesFromResearches;

    private JSONArray _ResearchClassDescription;

    private JSONArray _ResearchClassName;

    /// <summary>
    /// Returns the bonus texts as one ordered JSONArray of 114 entries, built on the first read and
    /// reused after that. The keys run in five contiguous blocks: id3157 to id3219, id6272 to
    /// id6283, id7922 to id7924, id7934 to id7955 and id11921 to id11934. A caller's index picks
    /// its entry by position, so inserting or removing a line shifts every later index.
    /// </summary>
    public JSONArray BonusesFromResearches
    {
        get
        {
            // A non-null field means the list was built earlier, and the cached instance itself is
            // returned rather than a fresh one, so every caller shares it.
            if (_BonusesFromResearches != null)
            {
                return _BonusesFromResearches;
            }
            // The entries are added without a cast, so each element is whatever object the table
            // holds for that key rather than a converted string.
            _BonusesFromResearches = new JSONArray();
            // The first block of 63 keys, id3157 through id3219, fills indices 0 to 62.
            _BonusesFromResearches.Add(Language.listId["id3157"]);
            _BonusesFromResearches.Add(Language.listId["id3158"]);
            _BonusesFromResearches.Add(Language.listId["id3159"]);
            _BonusesFromResearches.Add(Language.listId["id3160"]);
            _BonusesFromResearches.Add(Language.listId["id3161"]);
            _BonusesFromResearches.Add(Language.listId["id3162"]);
            _BonusesFromResearches.Add(Language.listId["id3163"]);
            _BonusesFromResearches.Add(Language.listId["id3164"]);
            _BonusesFromResearches.Add(Language.listId["id3165"]);
            _BonusesFromResearches.Add(Language.listId["id3166"]);
            _BonusesFromResearches.Add(Language.listId["id3167"]);
            _BonusesFromResearches.Add(Language.listId["id3168"]);
            _BonusesFromResearches.Add(Language.listId["id3169"]);
            _BonusesFromResearches.Add(Language.listId["id3170"]);
            _BonusesFromResearches.Add(Language.listId["id3171"]);
            _BonusesFromResearches.Add(Language.listId["id3172"]);
            _BonusesFromResearches.Add(Language.listId["id3173"]);
            _BonusesFromResearches.Add(Language.listId["id3174"]);
            _BonusesFromResearches.Add(Language.listId["id3175"]);
            _BonusesFromResearches.Add(Language.listId["id3176"]);
            _BonusesFromResearches.Add(Language.listId["id3177"]);
            _BonusesFromResearches.Add(Language.listId["id3178"]);
            _BonusesFromResearches.Add(Language.listId["id3179"]);
            _BonusesFromResearches.Add(Language.listId["id3180"]);
            _BonusesFromResearches.Add(Language.listId["id3181"]);
            _BonusesFromResearches.Add(Language.listId["id3182"]);
            _BonusesFromResearches.Add(Language.listId["id3183"]);
            _BonusesFromResearches.Add(Language.listId["id3184"]);
            _BonusesFromResearches.Add(Language.listId["id3185"]);
            _BonusesFromResearches.Add(Language.listId["id3186"]);
            _BonusesFromResearches.Add(Language.listId["id3187"]);
            _BonusesFromResearches.Add(Language.listId["id3188"]);
            _BonusesFromResearches.Add(Language.listId["id3189"]);
            _BonusesFromResearches.Add(Language.listId["id3190"]);
            _BonusesFromResearches.Add(Language.listId["id3191"]);
            _BonusesFromResearches.Add(Language.listId["id3192"]);
            _BonusesFromResearches.Add(Language.listId["id3193"]);
            _BonusesFromResearches.Add(Language.listId["id3194"]);
            _BonusesFromResearches.Add(Language.listId["id3195"]);
            _BonusesFromResearches.Add(Language.listId["id3196"]);
            _BonusesFromResearches.Add(Language.listId["id3197"]);
            _BonusesFromResearches.Add(Language.listId["id3198"]);
            _BonusesFromResearches.Add(Language.listId["id3199"]);
            _BonusesFromResearches.Add(Language.listId["id3200"]);
            _BonusesFromResearches.Add(Language.listId["id3201"]);
            _BonusesFromResearches.Add(Language.listId["id3202"]);
            _BonusesFromResearches.Add(Language.listId["id3203"]);
            _BonusesFromResearches.Add(Language.listId["id3204"]);
            _BonusesFromResearches.Add(Language.listId["id3205"]);
            _BonusesFromResearches.Add(Language.listId["id3206"]);
            _BonusesFromResearches.Add(Language.listId["id3207"]);
            _BonusesFromResearches.Add(Language.listId["id3208"]);
            _BonusesFromResearches.Add(Language.listId["id3209"]);
            _BonusesFromResearches.Add(Language.listId["id3210"]);
            _BonusesFromResearches.Add(Language.listId["id3211"]);
            _BonusesFromResearches.Add(Language.listId["id3212"]);
            _BonusesFromResearches.Add(Language.listId["id3213"]);
            _BonusesFromResearches.Add(Language.listId["id3214"]);
            _BonusesFromResearches.Add(Language.listId["id3215"]);
            _BonusesFromResearches.Add(Language.listId["id3216"]);
            _BonusesFromResearches.Add(Language.listId["id3217"]);
            _BonusesFromResearches.Add(Language.listId["id3218"]);
            _BonusesFromResearches.Add(Language.listId["id3219"]);
            // Indices 63 to 74 hold the twelve keys id6272 through id6283.
            _BonusesFromResearches.Add(Language.listId["id6272"]);
            _BonusesFromResearches.Add(Language.listId["id6273"]);
            _BonusesFromResearches.Add(Language.listId["id6274"]);
            _BonusesFromResearches.Add(Language.listId["id6275"]);
            _BonusesFromResearches.Add(Language.listId["id6276"]);
            _BonusesFromResearches.Add(Language.listId["id6277"]);
            _BonusesFromResearches.Add(Language.listId["id6278"]);
            _BonusesFromResearches.Add(Language.listId["id6279"]);
            _BonusesFromResearches.Add(Language.listId["id6280"]);
            _BonusesFromResearches.Add(Language.listId["id6281"]);
            _BonusesFromResearches.Add(Language.listId["id6282"]);
            _BonusesFromResearches.Add(Language.listId["id6283"]);
            // Indices 75 to 77 hold id7922 to id7924. The key run then jumps to id7934, but the
            // positions continue without a gap.
            _BonusesFromResearches.Add(Language.listId["id7922"]);
            _BonusesFromResearches.Add(Language.listId["id7923"]);
            _BonusesFromResearches.Add(Language.listId["id7924"]);
            // Indices 78 to 99 hold the 22 keys id7934 through id7955.
            _BonusesFromResearches.Add(Language.listId["id7934"]);
            _BonusesFromResearches.Add(Language.listId["id7935"]);
            _BonusesFromResearches.Add(Language.listId["id7936"]);
            _BonusesFromResearches.Add(Language.listId["id7937"]);
            _BonusesFromResearches.Add(Language.listId["id7938"]);
            _BonusesFromResearches.Add(Language.listId["id7939"]);
            _BonusesFromResearches.Add(Language.listId["id7940"]);
            _BonusesFromResearches.Add(Language.listId["id7941"]);
            _BonusesFromResearches.Add(Language.listId["id7942"]);
            _BonusesFromResearches.Add(Language.listId["id7943"]);
            _BonusesFromResearches.Add(Language.listId["id7944"]);
            _BonusesFromResearches.Add(Language.listId["id7945"]);
            _BonusesFromResearches.Add(Language.listId["id7946"]);
            _BonusesFromResearches.Add(Language.listId["id7947"]);
            _BonusesFromResearches.Add(Language.listId["id7948"]);
            _BonusesFromResearches.Add(Language.listId["id7949"]);
            _BonusesFromResearches.Add(Language.listId["id7950"]);
            _BonusesFromResearches.Add(Language.listId["id7951"]);
            _BonusesFromResearches.Add(Language.listId["id7952"]);
            _BonusesFromResearches.Add(Language.listId["id7953"]);
            _BonusesFromResearches.Add(Language.listId["id7954"]);
            _BonusesFromResearches.Add(Language.listId["id7955"]);
            // Indices 100 to 113 hold id11921 through id11934, so the last valid index is 113. For
            // example, reading index 100 yields the entry for id11921.
            _BonusesFromResearches.Add(Language.listId["id11921"]);
            _BonusesFromResearches.Add(Language.listId["id11922"]);
            _BonusesFromResearches.Add(Language.listId["id11923"]);
            _BonusesFromResearches.Add(Language.listId["id11924"]);
            _BonusesFromResearches.Add(Language.listId["id11925"]);
            _BonusesFromResearches.Add(Language.listId["id11926"]);
            _BonusesFromResearches.Add(Language.listId["id11927"]);
            _BonusesFromResearches.Add(Language.listId["id11928"]);
            _BonusesFromResearches.Add(Language.listId["id11929"]);
            _BonusesFromResearches.Add(Language.listId["id11930"]);
            _BonusesFromResearches.Add(Language.listId["id11931"]);
            _BonusesFromResearches.Add(Language.listId["id11932"]);
            _BonusesFromResearches.Add(Language.listId["id11933"]);
            _BonusesFromResearches.Add(Language.listId["id11934"]);
            return _BonusesFromResearches;
        }
    }

    /// <summary>
    /// Returns six description texts by position, built once and cached the same way as the bonus
    /// list. It has the same length as ResearchClassName, so an index from 0 to 5 is in range for
    /// both. Their key numbers do not line up one to one, though: index 3 reads id1275 here and
    /// id1277 there.
    /// </summary>
    public JSONArray ResearchClassDescription
    {
        get
        {
            if (_ResearchClassDescription != null)
            {
                return _ResearchClassDescription;
            }
            // Entries go in the order id668, id669, id670, id1275, id1276, id7766, so the jumps
            // between key numbers leave no gap in the positions 0 to 5.
            _ResearchClassDescription = new JSONArray();
            _ResearchClassDescription.Add(Language.listId["id668"]);
            _ResearchClassDescription.Add(Language.listId["id669"]);
            _ResearchClassDescription.Add(Language.listId["id670"]);
            _ResearchClassDescription.Add(Language.listId["id1275"]);
            _ResearchClassDescription.Add(Language.listId["id1276"]);
            _ResearchClassDescription.Add(Language.listId["id7766"]);
            return _ResearchClassDescription;
        }
    }

    /// <summary>
    /// Returns six name texts, built on first read and cached. The order of the Add calls, not the
    /// key numbers, decides which index returns which text.
    /// </summary>
    public JSONArray ResearchClassName
    {
        get
        {
            if (_ResearchClassName != null)
            {
                return _ResearchClassName;
            }
            // For example, index 5 here is the entry for id7767, and index 0 is the entry for
            // id664.
            _ResearchClassName = new JSONArray();
            _ResearchClassName.Add(Language.listId["id664"]);
            _ResearchClassName.Add(Language.listId["id665"]);
            _ResearchClassName.Add(Language.listId["id666"]);
            _ResearchClassName.Add(Language.listId["id1277"]);
            _ResearchClassName.Add(Language.listId["id1278"]);
            _ResearchClassName.Add(Language.listId["id7767"]);
            return _ResearchClassName;
        }
    }
}
