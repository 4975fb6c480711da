using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

/// <summary>
/// One banner of a bank proposal: an image url plus titles from "ttl", where each entry's integer
/// "l" keys its integer "t" and later duplicates overwrite earlier ones.
/// </summary>
public class ProposalBannerData : BaseData
{
    public readonly Dictionary<Int32, Int32> Titles = new Dictionary<Int32, Int32>();

    public ProposalBannerData(JSONNode data) : base(data)
    {
        var titleArray = this.GetJsonNode("ttl").AsArray;
        if (titleArray != null)
        {
            foreach (JSONNode item in titleArray)
                this.Titles[item["l"].AsInt] = item["t"].AsInt;
        }
    }

    public String ImgUrl { get { return this.GetCachedString("i"); } }
}
