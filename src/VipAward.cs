/*
 * VIP point award, declared outside the DictionaryInfo namespace, whose amount comes from
 * vipPoints. Its label and icon come from the bank dialog text and client settings.
 */
using DictionaryInfo;
using Braredex.Vikings.Server.API;
using SimpleJson;

public class VipAward : AwardBase
{
    public VipAward(JSONNode data) : base(data, "vipPoints")
    {
    }

    public override string GetLocalizedDescription()
    {
        return Language.Bank_Dialog.VipPoints;
    }

    public override string GetIconPath()
    {
        return CoreBase.Game.Dictionary.ClientSettings.VipPointsIconPath;
    }
}
