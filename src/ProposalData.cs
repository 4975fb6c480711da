/*
 * Wraps one bank proposal as timed data. The constructor indexes localized titles, description ids
 * and banners from the "ttl", "dsc" and "bnr" arrays, while money, ids and start and finish values
 * are read from the JSON on demand. Remaining time is the finish value captured in ProcessTime,
 * and Proposal looks up the matching bank product to report its dollar price.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;

public class ProposalData : TimerData
{
    private Single _time;

    public readonly Dictionary<String, String> Titles = new Dictionary<String, String>();

    public readonly Dictionary<Int32, Int32> Descriptions = new Dictionary<Int32, Int32>();

    public readonly List<ProposalBannerData> Banners = new List<ProposalBannerData>();

    public Boolean IsValid = true;

    public ProposalData(JSONNode data, DateTime receiveTime) : base(data, receiveTime)
    {
        var titleArray = this.GetJsonNode("ttl").AsArray;
        if (titleArray != null)
        {
            for (int i = 0; i < titleArray.Count; i++)
            {
                var node = titleArray[i];
                // Lowercased so lookups work whatever case the server sends; "EN" and "en" share
                // one entry.
                var id = node["l"].Value.ToLowerInvariant();
                this.Titles[id] = node["t"];
            }
        }

        var descriptionArray = this.GetJsonNode("dsc").AsArray;
        if (descriptionArray != null)
        {
            for (int i = 0; i < descriptionArray.Count; i++)
            {
                var node = descriptionArray[i];
                this.Descriptions[node["l"].AsInt] = node["t"].AsInt;
            }
        }

        var banerArray = this.GetJsonNode("bnr").AsArray;
        if (banerArray != null)
        {
            for (int i = 0; i < banerArray.Count; i++)
                this.Banners.Add(new ProposalBannerData(banerArray[i]));
        }
    }

    public Int32 ProposalId { get { return this.GetCachedInt("ppi"); } }

    public String ProductId { get { return this.GetCachedString("pid"); } }

    public ProposalType Type { get { return (ProposalType)this.GetCachedInt("tid"); } }

    public ProposalIconId IconId { get { return (ProposalIconId)this.GetCachedInt("iid"); } }

    public Single Money { get { return this.GetCachedFloat("m"); } }

    public Single AdditionalMoney { get { return this.GetCachedFloat("am"); } }

    public Single AdditionalPercentage { get { return this.GetCachedFloat("p"); } }

    public Single AdditionalPercentageMoney { get { return this.GetCachedFloat("pg"); } }

    public Single ProposalPrice { get { return this.GetCachedFloat("p"); } }

    public Int32 OldProductId { get { return this.GetCachedInt("oid"); } }

    public String ImgUrl { get { return this.GetCachedString("i"); } }

    public UInt32 InitialTime { get { return this.GetCachedUInt("ds"); } }

    public DateTime DateStart { get { return Helper.UnixTimeToLocal(InitialTime); } }

    public Single FinishTime { get { return this.GetCachedFloat("de"); } }

    public ArrayData<PresentData> Presents { get { return this.GetCached<ArrayData<PresentData>>("prs"); } }

    public override float Time { get { return this._time; } }

    /// <summary>
    /// Finish minus start, truncated to a whole number: de 5000 and ds 2000 give 3000.
    /// </summary>
    public override float TotalTime { get { return (Int32)(FinishTime - InitialTime); } }

    /// <summary>
    /// Base plus extra money, e.g. 100 and 20 give 120.
    /// </summary>
    public Single FullMoney { get { return Money + AdditionalMoney; } }

    protected override void ProcessTime(DateTime receiveTime)
    {
        // Set before base.ProcessTime runs, so Time already returns FinishTime during that call.
        this._time = this.FinishTime;
        base.ProcessTime(receiveTime);
    }

    public float Proposal
    {
        get
        {
            // Linear search of the user's bank products by ProductId; the first match decides.
            List<ProductData> prods = CoreBase.Game.User.BankProduct;
            for (int i = 0; i < prods.Count; i++)
            {
                var proposalProd = prods[i];
                if (proposalProd.ProductId == this.ProductId)
                {
                    float price;
                    // Parsed with en-US rules so "4.99" reads as 4.99 whatever the device culture;
                    // a failed parse leaves price at 0.
                    float.TryParse(proposalProd.ProductPriceUsd, NumberStyles.Any, new CultureInfo("en-US"), out price);
                    return price;
                }
            }

            // No matching product also gives 0.
            return 0;
        }
    }
}
