/*
 * Parses a JSON array of competition bonuses into a list, in their original order. Bonuses missing
 * from the dictionary are still added.
 */
using System.Collections.Generic;
using SimpleJson;
using Server;
using UserPoints = System.Collections.Generic.SortedList<int, int>;

public class CompetitionBonusesData : Data.BaseData
{
    public readonly List<CompetitionBonusData> List = new List<CompetitionBonusData>();

    public CompetitionBonusesData(JSONNode data) : base(data)
    {
        JSONArray bonusNodes = data.AsArray;
        // A node that is not an array gives an empty list.
        if (bonusNodes == null) return;

        for (int i = 0; i < bonusNodes.Count; i++)
        {
            JSONNode item = bonusNodes[i];
            var bonus = new CompetitionBonusData(item);
            List.Add(bonus);
        }
    }
}
