/*
 * Reports a fight against a competition monster: monster health, hero spell power values, hit
 * counts, damage, rewards, the attacking party, the monster's dictionary entry and the user at
 * whose place it was fought. Health and damage are doubles, spell powers are floats, and each is
 * read from the node on access.
 */
using Data;
using SimpleJson;


public class MonsterMailData : BaseData
{
    public MonsterMailData(JSONNode data)
        : base(data)
    { }

    public double MonsterHealth
    {
        get { return GetCachedDouble("mh"); }
    }

    public float HeroSpellPower
    {
        get { return GetCachedFloat("sp"); }
    }

    public float HitsSpellPower
    {
        get { return GetCachedFloat("hsp"); }
    }

    public float MaxHeroSpellPower
    {
        get { return GetCachedFloat("msp"); }
    }

    public bool PowerAttack
    {
        get { return GetCachedBool("p"); }
    }

    /// <summary>
    /// TotalHits and CriticalHits are read from separate keys, "th" and "ch". Neither is derived
    /// from the other.
    /// </summary>
    public int TotalHits
    {
        get { return GetCachedInt("th"); }
    }

    public int CriticalHits
    {
        get { return GetCachedInt("ch"); }
    }

    public double Damage
    {
        get { return GetCachedDouble("d"); }
    }

    public ArrayData<PresentData> Presents
    {
        get { return GetCached<ArrayData<PresentData>>("prs"); }
    }

    public BattlePartyData Attacker
    {
        get { return GetCached<BattlePartyData>("atc"); }
    }

    public CompetitionMonsterData DictionaryInfo
    {
        get { return GetCached<CompetitionMonsterData>("mns"); }
    }

    public UserData BattlePlace
    {
        get { return GetCached<UserData>("usr"); }
    }
}
