/*
 * Uses the resource-location prefab and wraps the power and clan values in bold markup; everything
 * else comes from WorldUserInfoBlock.
 */
using Data;
using DictionaryInfo;
using Braredex.Vikings.Server.API;

public class WorldUserInfoResourceBlock : WorldUserInfoBlock
{
    public WorldUserInfoResourceBlock() : base("World/UserInfoResourceBlock")
    { }

    protected override string PowerStringPattern
    {
        get { return "[dca563]" + Language.Locations_Dialog.Power + "[-] [FFe49c][b]{0}[/b][-]"; }
    }
    
    protected override string AllianceStringPattern
    {
        get { return "[dca563]" + Language.Bookmarks_Dialog.Alliance + ": [-] [FFe49c][b]{0}[/b][-]"; }
    }
}
