/*
 * Turns a JSON array node into a list of BonusData, one per element, in order; a node that is not
 * an array leaves the list empty.
 */
using System.Collections.Generic;
using SimpleJson;

public class BattleBonusesData : Data.BaseData
{
    public readonly List<Data.BonusData> List = new List<Data.BonusData>();

    public BattleBonusesData(JSONNode data) : base(data)
    {
        JSONArray array = data.AsArray;

        if (array == null)
        {
            return;
        }

        for (int i = 0; i < array.Count; i++)
        {
            JSONNode node = array[i];
            Data.BonusData bonus = new Data.BonusData(node);
            
            List.Add(bonus);
        }
    }
}
