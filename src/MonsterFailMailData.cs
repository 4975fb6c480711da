/*
 * Failure report with a typed HeroMonsterFailReason read from "fid". Attacker and defender come
 * from FailMailData.
 */
using Braredex.Vikings.Server.API;
using SimpleJson;
using Data;


public class MonsterFailMailData : FailMailData
{
    public MonsterFailMailData(JSONNode data)
        : base(data)
    { }

    public HeroMonsterFailReason Reason
    {
        get { return (HeroMonsterFailReason)GetCachedInt("fid"); }
    }
}
