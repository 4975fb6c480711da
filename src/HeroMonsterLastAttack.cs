/*
 * Reads a hero's last monster attack: map coordinates, kingdom, timer and monster ids, the time of
 * the last attack and the attack quantity, each 0 when its key is missing.
 */
using Data;
using SimpleJson;

public class HeroMonsterLastAttack:BaseData
{
    public HeroMonsterLastAttack(JSONNode data)
        :base(data)
    { 
    }

    public int X { get { return this.GetCachedInt("x"); } }

    public int Y { get { return this.GetCachedInt("y"); } }

    public int KingdomId { get { return this.GetCachedInt("kid"); } }

    public int TimerId { get { return this.GetCachedInt("tid"); } }

    public int MonsterId { get { return this.GetCachedInt("mid"); } }

    public int LastAttack { get { return this.GetCachedInt("lt"); } }

    public int AttackQuantity { get { return this.GetCachedInt("q"); } }
}
