/*
 * Serves the display text for a forge or crafting window by reading entries out of the shared
 * Language.listId table under fixed keys. Each string property repeats its lookup and cast on
 * every read, so it reflects the table's current contents. The two JSONArray properties build
 * their list on first read and keep it in a private field. After that they hand back the same
 * instance. Language.listId must therefore be filled before any getter runs, and above all before
 * the first read of the array properties, because entries captured then are never refreshed.
 */
using System;
using UnityEngine;
using SimpleJson;

/// <summary>
/// A plain new instance is ready to use, since there is no constructor or setup step. Its only
/// per-instance state is the two lazily filled arrays, so separate instances each build and keep
/// their own copies.
/// </summary>
public class XForge_Dialog
{
/// <summary>
/// Like every string property in this class, the getter indexes the table with one literal key and
/// casts the result. Nothing is stored, so two reads in a row perform two lookups and can return
/// different text if the table changed in between.
/// </summary>
public string NotEnoughMaterialsToCombine
{
    get
    {
        // The explicit string cast returns a null entry as null, not as an empty string. If the
        // table holds some other type under this key, the read fails here when the cast runs, not
        // when the table was filled.
        return (string)Language.listId["id1978"];
    }
}
/// <summary>
/// SubTab_Materials reads id1964 and Tab_Materials reads id1966. The two labels are separate
/// entries and can differ despite the overlapping names.
/// </summary>
public string SubTab_Materials
{
    get
    {
        return (string)Language.listId["id1964"];
    }
}
/// <summary>
/// The getter yields only a label. It carries no flag or value that a caller could use to filter a
/// list.
/// </summary>
public string All
{
    get
    {
        return (string)Language.listId["id1979"];
    }
}
/// <summary>
/// The entry comes back raw, with no string.Format call. If the text holds a slot for a level
/// number, the caller has to fill it in.
/// </summary>
public string HeroOfNLevel
{
    get
    {
        return (string)Language.listId["id2490"];
    }
}
public string SubTab_Boots
{
    get
    {
        return (string)Language.listId["id1982"];
    }
}
/// <summary>
/// TypeOfItem (id2492) and Type (id2489) are distinct keys. Changing the text behind one does not
/// affect the other.
/// </summary>
public string TypeOfItem
{
    get
    {
        return (string)Language.listId["id2492"];
    }
}
/// <summary>
/// Despite its length, this name behaves exactly like the short ones: one lookup under id5339, with
/// no formatting, trimming or truncation of the returned text.
/// </summary>
public string YouCanChooseMaterialOfAnyTypeOfThoseThatYouHaveMaterialTypeMatchesColorOfBackgroundIfCertainTypeOfMaterialIsMissingWindowOfSlotWillBeBlockedOnTypeOfSelectedMaterialsWillDependQualityOfCraftingItem
{
    get
    {
        return (string)Language.listId["id5339"];
    }
}
/// <summary>
/// CraftingItemInProgress reads id5337, while CreatingInProgress further down reads id1984. They
/// are separate entries and are not interchangeable.
/// </summary>
public string CraftingItemInProgress
{
    get
    {
        return (string)Language.listId["id5337"];
    }
}
/// <summary>
/// Win_Name (id1961) and Connected_Win_Name_CraftingItem (id5333) are two separate titles read from
/// two different keys.
/// </summary>
public string Win_Name
{
    get
    {
        return (string)Language.listId["id1961"];
    }
}
/// <summary>
/// Three near-identical names read three different keys: NotEnoughMaterials id1696,
/// NotEnoughMaterialsToCombine id1978 and NotEnoughMaterialsBuySome id1702. Choose by key, not by
/// name.
/// </summary>
public string NotEnoughMaterials
{
    get
    {
        return (string)Language.listId["id1696"];
    }
}
public string Tab_Items
{
    get
    {
        return (string)Language.listId["id1967"];
    }
}
/// <summary>
/// The getter returns text only. Deciding when something counts as not available is left to whoever
/// reads this property.
/// </summary>
public string NotAvailable
{
    get
    {
        return (string)Language.listId["id5334"];
    }
}
/// <summary>
/// HeroLevel reads id8193 and HeroOfNLevel reads id2490. Only the name of the second hints that a
/// number is meant to go into it, and neither getter inserts one.
/// </summary>
public string HeroLevel
{
    get
    {
        return (string)Language.listId["id8193"];
    }
}
public string SubTab_Helmets
{
    get
    {
        return (string)Language.listId["id1980"];
    }
}
/// <summary>
/// The label is returned without any amount. CreateForResources and CreateForGold supply only
/// words, and any cost shown beside them must be appended by the caller.
/// </summary>
public string CreateForResources
{
    get
    {
        return (string)Language.listId["id5335"];
    }
}
/// <summary>
/// The tab labels Tab_Storage, Tab_Info, Tab_Items and Tab_Materials read four distinct keys in the
/// id1962 to id1967 range.
/// </summary>
public string Tab_Storage
{
    get
    {
        return (string)Language.listId["id1965"];
    }
}
public string Tab_Info
{
    get
    {
        return (string)Language.listId["id1962"];
    }
}
/// <summary>
/// Raw text with nothing appended. A count or quantity shown after it has to be concatenated by the
/// caller.
/// </summary>
public string PlayerHas
{
    get
    {
        return (string)Language.listId["id1971"];
    }
}
/// <summary>
/// The getter only supplies the message. No check of a material's grade happens in this class.
/// </summary>
public string ImpossibleToUpgradeEpicMaterial
{
    get
    {
        return (string)Language.listId["id1806"];
    }
}
public string CombineMaterialsToImproveTheirQuality
{
    get
    {
        return (string)Language.listId["id1963"];
    }
}
public string Tab_Materials
{
    get
    {
        return (string)Language.listId["id1966"];
    }
}
/// <summary>
/// The name marks it as a window title, but it is read and cast the same way as every other string
/// here.
/// </summary>
public string Connected_Win_Name_CraftingItem
{
    get
    {
        return (string)Language.listId["id5333"];
    }
}
public string SubTab_Armors
{
    get
    {
        return (string)Language.listId["id1981"];
    }
}
public string SubTab_Weapon
{
    get
    {
        return (string)Language.listId["id4990"];
    }
}
/// <summary>
/// This message (id12146) and the longer
/// YouCanIncreaseCapacityUsingInventoryExpanderOrDismantlingEquipment (id12148) are separate
/// entries. Editing one leaves the other as it was.
/// </summary>
public string YouCanIncreaseCapacityUsingInventoryExpander
{
    get
    {
        return (string)Language.listId["id12146"];
    }
}
public string NoMaterials
{
    get
    {
        return (string)Language.listId["id1801"];
    }
}
public string ChancesOfGettingItemOfCertainType
{
    get
    {
        return (string)Language.listId["id2491"];
    }
}
public string MaterialMaxLevel
{
    get
    {
        return (string)Language.listId["id2020"];
    }
}
/// <summary>
/// ListBtn (id12143) and TilesBtn (id12142) are two button labels from adjacent keys. Neither
/// getter knows which view is active.
/// </summary>
public string ListBtn
{
    get
    {
        return (string)Language.listId["id12143"];
    }
}
public string ByPurchasingChestsInItemStore
{
    get
    {
        return (string)Language.listId["id1700"];
    }
}
public string Bonuses
{
    get
    {
        return (string)Language.listId["id5331"];
    }
}
public string SubTab_Items
{
    get
    {
        return (string)Language.listId["id1970"];
    }
}
/// <summary>
/// SeparatorPlayerItem (id7864) and SeparatorInvadersItem (id7865) are two separate texts. Callers
/// pick one per group they draw.
/// </summary>
public string SeparatorPlayerItem
{
    get
    {
        return (string)Language.listId["id7864"];
    }
}
public string YouCanIncreaseCapacityUsingInventoryExpanderOrDismantlingEquipment
{
    get
    {
        return (string)Language.listId["id12148"];
    }
}
/// <summary>
/// The text is returned as stored. Any number of uses or items the caller wants to show with it is
/// added outside this getter.
/// </summary>
public string YouHaveForForge
{
    get
    {
        return (string)Language.listId["id12145"];
    }
}
/// <summary>
/// SelectMaterialItAutomaticallyPlaced (id12141) and
/// ChooseAnyMaterialAndItWillAutomaticallyPlacedInSlotsForCombining (id1703) read different keys,
/// so the two hints can diverge.
/// </summary>
public string SelectMaterialItAutomaticallyPlaced
{
    get
    {
        return (string)Language.listId["id12141"];
    }
}
public string ByCapturingResourceLocationsOnGlobalMap
{
    get
    {
        return (string)Language.listId["id1699"];
    }
}
public string YouCanGetMoreMaterialsFollowingWays
{
    get
    {
        return (string)Language.listId["id1697"];
    }
}
public string TilesBtn
{
    get
    {
        return (string)Language.listId["id12142"];
    }
}
/// <summary>
/// No placeholder substitution happens here. If the entry contains slots for a count and a type,
/// the caller fills both before display.
/// </summary>
public string NOfTypeN
{
    get
    {
        return (string)Language.listId["id5332"];
    }
}
public string CreatingInProgress
{
    get
    {
        return (string)Language.listId["id1984"];
    }
}
public string Type
{
    get
    {
        return (string)Language.listId["id2489"];
    }
}
/// <summary>
/// Only the heading text is returned. The combined result itself is not computed or referenced in
/// this class.
/// </summary>
public string ResultOfCombining
{
    get
    {
        return (string)Language.listId["id12144"];
    }
}
public string YourInventoryFull
{
    get
    {
        return (string)Language.listId["id12147"];
    }
}
public string SeparatorInvadersItem
{
    get
    {
        return (string)Language.listId["id7865"];
    }
}
public string NoEquipment
{
    get
    {
        return (string)Language.listId["id1802"];
    }
}
public string CreateForGold
{
    get
    {
        return (string)Language.listId["id5336"];
    }
}
/// <summary>
/// ByCompletingTasksAndReceivingRewards, ByCapturingResourceLocationsOnGlobalMap and
/// ByPurchasingChestsInItemStore read id1698, id1699 and id1700. Together with
/// YouCanGetMoreMaterialsFollowingWays (id1697), they form four consecutive keys.
/// </summary>
public string ByCompletingTasksAndReceivingRewards
{
    get
    {
        return (string)Language.listId["id1698"];
    }
}
public string SubTab_Gloves
{
    get
    {
        return (string)Language.listId["id1983"];
    }
}
public string BtnInForge
{
    get
    {
        return (string)Language.listId["id8204"];
    }
}
public string ChoiceOfMaterialType
{
    get
    {
        return (string)Language.listId["id5338"];
    }
}
/// <summary>
/// A plain lookup like the rest. No hero state is checked when this getter runs.
/// </summary>
public string EquippedOnTheHeroWhoIsOutOfTheTown
{
    get
    {
        return (string)Language.listId["id11352"];
    }
}
public string ChooseAnyMaterialAndItWillAutomaticallyPlacedInSlotsForCombining
{
    get
    {
        return (string)Language.listId["id1703"];
    }
}
public string NotEnoughMaterialsBuySome
{
    get
    {
        return (string)Language.listId["id1702"];
    }
}
/// <summary>
/// Null until Material_Types is first read. From then on it holds the built array for the life of
/// this instance, because nothing in the class resets it.
/// </summary>
private JSONArray _Material_Types;
/// <summary>
/// Returns a 7-entry list whose positions follow the Add order below. Index 0 holds the id1998
/// entry and index 6 the id5512 entry.
/// </summary>
public JSONArray Material_Types
{
    get
    {
        // This null check is the only condition. Once built, the array is reused even if
        // Language.listId has since been refilled with other text.
        if (_Material_Types != null)
        {
            return _Material_Types;
        }
        // The field is assigned before any entry is added. If a lookup throws partway, the next
        // read finds a non-null, partly filled array and returns it without retrying.
        _Material_Types = new JSONArray();
        // Entries are appended with no cast, so whatever object the table holds under each key
        // goes into the JSONArray unchanged.
        _Material_Types.Add(Language.listId["id1998"]);
        _Material_Types.Add(Language.listId["id1999"]);
        _Material_Types.Add(Language.listId["id2000"]);
        _Material_Types.Add(Language.listId["id2001"]);
        _Material_Types.Add(Language.listId["id2002"]);
        _Material_Types.Add(Language.listId["id2003"]);
        // The key jumps from id2003 to id5512. Position comes from call order, not key number, so
        // inserting an Add anywhere but the end shifts every later index by one.
        _Material_Types.Add(Language.listId["id5512"]);
        // Every caller gets this one shared instance. A caller that adds or removes elements
        // changes what later readers of this property see.
        return _Material_Types;
    }
}
/// <summary>
/// Same lazy pattern as the material-type field: null until the first read of
/// BonusesOfMaterialsForCraft, then kept for the rest of this instance's life.
/// </summary>
private JSONArray _BonusesOfMaterialsForCraft;
/// <summary>
/// Builds a 301-entry list in four key runs. 13 keys id3318 to id3330 fill indexes 0 to 12, 3 keys
/// id7956 to id7958 fill 13 to 15, 6 keys id8282 to id8287 fill 16 to 21, and 279 keys id11053 to
/// id11331 fill 22 to 300.
/// </summary>
public JSONArray BonusesOfMaterialsForCraft
{
    get
    {
        // As with Material_Types, a non-null field is returned at once. Text captured on the first
        // read stays fixed for this instance.
        if (_BonusesOfMaterialsForCraft != null)
        {
            return _BonusesOfMaterialsForCraft;
        }
        // The field is set before filling, so a lookup that throws partway through the 301 leaves
        // a partial array. Later reads then return that array as it is.
        _BonusesOfMaterialsForCraft = new JSONArray();
        // The first 13 entries, id3318 to id3330, sit at indexes 0 to 12. Any code reading this
        // list by position depends on them staying first.
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3318"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3319"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3320"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3321"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3322"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3323"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3324"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3325"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3326"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3327"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3328"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3329"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id3330"]);
        // The keys jump from id3330 to id7956 here, but the index carries on without a gap: this
        // entry lands at 13.
        _BonusesOfMaterialsForCraft.Add(Language.listId["id7956"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id7957"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id7958"]);
        // A second jump, from id7958 to id8282, puts this entry at index 16.
        _BonusesOfMaterialsForCraft.Add(Language.listId["id8282"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id8283"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id8284"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id8285"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id8286"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id8287"]);
        // From here to the end the keys run without gaps, so key idN sits at index N minus 11031.
        // For example, id11053 gives 11053 − 11031 = 22.
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11053"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11054"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11055"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11056"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11057"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11058"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11059"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11060"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11061"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11062"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11063"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11064"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11065"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11066"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11067"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11068"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11069"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11070"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11071"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11072"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11073"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11074"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11075"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11076"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11077"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11078"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11079"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11080"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11081"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11082"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11083"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11084"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11085"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11086"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11087"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11088"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11089"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11090"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11091"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11092"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11093"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11094"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11095"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11096"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11097"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11098"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11099"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11100"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11101"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11102"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11103"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11104"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11105"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11106"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11107"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11108"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11109"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11110"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11111"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11112"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11113"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11114"]);
        // Applying the rule above, id11115 is at index 11115 − 11031 = 84, and after this Add the
        // array holds 85 entries.
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11115"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11116"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11117"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11118"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11119"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11120"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11121"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11122"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11123"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11124"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11125"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11126"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11127"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11128"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11129"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11130"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11131"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11132"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11133"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11134"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11135"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11136"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11137"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11138"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11139"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11140"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11141"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11142"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11143"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11144"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11145"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11146"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11147"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11148"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11149"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11150"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11151"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11152"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11153"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11154"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11155"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11156"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11157"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11158"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11159"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11160"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11161"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11162"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11163"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11164"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11165"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11166"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11167"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11168"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11169"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11170"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11171"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11172"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11173"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11174"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11175"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11176"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11177"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11178"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11179"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11180"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11181"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11182"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11183"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11184"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11185"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11186"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11187"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11188"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11189"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11190"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11191"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11192"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11193"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11194"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11195"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11196"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11197"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11198"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11199"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11200"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11201"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11202"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11203"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11204"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11205"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11206"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11207"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11208"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11209"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11210"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11211"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11212"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11213"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11214"]);
        // id11215 lands at 11215 − 11031 = 184, and after this Add the array holds 185 entries.
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11215"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11216"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11217"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11218"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11219"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11220"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11221"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11222"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11223"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11224"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11225"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11226"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11227"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11228"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11229"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11230"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11231"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11232"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11233"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11234"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11235"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11236"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11237"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11238"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11239"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11240"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11241"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11242"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11243"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11244"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11245"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11246"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11247"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11248"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11249"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11250"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11251"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11252"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11253"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11254"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11255"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11256"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11257"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11258"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11259"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11260"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11261"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11262"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11263"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11264"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11265"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11266"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11267"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11268"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11269"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11270"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11271"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11272"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11273"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11274"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11275"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11276"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11277"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11278"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11279"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11280"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11281"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11282"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11283"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11284"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11285"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11286"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11287"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11288"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11289"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11290"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11291"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11292"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11293"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11294"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11295"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11296"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11297"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11298"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11299"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11300"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11301"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11302"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11303"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11304"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11305"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11306"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11307"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11308"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11309"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11310"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11311"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11312"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11313"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11314"]);
        // id11315 lands at 11315 − 11031 = 284, and after this Add the array holds 285 entries.
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11315"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11316"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11317"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11318"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11319"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11320"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11321"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11322"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11323"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11324"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11325"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11326"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11327"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11328"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11329"]);
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11330"]);
        // id11331 lands at 11331 − 11031 = 300, bringing the count to 301. Any failure from an
        // absent or mistyped key can only happen during this first build, because later reads skip
        // the lookups.
        _BonusesOfMaterialsForCraft.Add(Language.listId["id11331"]);
        // Later reads return this same 301-entry instance, unless some caller has since changed
        // the shared array.
        return _BonusesOfMaterialsForCraft;
    }
}
}
