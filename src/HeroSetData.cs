/*
 * Wraps one hero equipment set: its id, name and armors come from the JSON, while Skills and the
 * free point counts are derived. Construction and Update both rebuild Skills from "skl" and then
 * recompute points, in that order, because the point totals subtract the skill levels.
 */
using Data;
using SimpleJson;
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HeroSetData : BaseData
{
    public readonly Dictionary<Int32, Int32> Skills = new Dictionary<Int32, Int32>();

    public HeroSetData(JSONNode data) : base(data)
    {
        this.UpdateSkills();
        this.UpdatePoints();
    }

    public Int32 SetId { get { return this.GetCachedInt("sid"); } }

    public String Name { get { return this.GetCachedString("n"); } }

    public ArrayData<ArmorData> Armors { get { return this.GetCached<ArrayData<ArmorData>>("arm"); } }

    public Int32 FreePoints { get; private set; }
    public Int32 FreeMonsterPoints { get; private set; }

    public override void Update(BaseData data)
    {
        base.Update(data);
        this.UpdateSkills();
        this.UpdatePoints();
    }

    private void UpdateSkills()
    {
        // When "skl" or its array is null, Skills keeps its previous contents.
        var jsonNode = this.GetJsonNode("skl");
        if (jsonNode != null)
        {
            var jsonArray = jsonNode.AsArray;
            if (jsonArray != null)
            {
                this.Skills.Clear();
                foreach (JSONNode j in jsonArray) this.Skills[j["sid"].AsInt] = j["l"].AsInt;
            }
        }
    }

    internal void UpdatePoints()
    {
        // Points keep their previous values, zero on a new set, when there is no game or no
        // current hero.
        if (CoreBase.Game == null) return;
        if (CoreBase.Game.User.CurrentCity.Hero == null)
            return;

        var heroData = CoreBase.Game.User.CurrentCity.Hero;

        int points = 0, monsterPoints = 0;
        // The level allowance comes from the current city's hero level, not from this set; levels
        // missing from HeroLevels add nothing.
        for (Int32 i = 1; i <= heroData.Level; i++)
        {
            if (!CoreBase.Game.Dictionary.HeroLevels.ContainsKey(i)) continue;
            var levelInfo = CoreBase.Game.Dictionary.HeroLevels[i];
            monsterPoints += levelInfo.PointsMonstr;
            points += levelInfo.Points;
        }

        var palaceWarriorData = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.PalaceWarrior, 0);
        if (palaceWarriorData != null)
        {
            var building = CoreBase.Game.Dictionary.Buildings[palaceWarriorData.Id];
            // Adds the hero point bonuses of each palace level up to the building's current level.
            for (Int32 i = 1; i <= palaceWarriorData.Level; i++)
            {
                var levelInfo = building.Levels[i];
                points += (Int32)levelInfo.Bonuses[DictionaryInfo.BuildingBonusType.HeroPoints];
                monsterPoints += (Int32)levelInfo.Bonuses[DictionaryInfo.BuildingBonusType.HeroMonsterPoints];
            }
        }

        foreach (var kvp in Skills)
        {
            var dicSkill = CoreBase.Game.Dictionary.HeroSkills[kvp.Key];
            if (dicSkill == null) continue;

            // Monster skills spend monster points; all other categories spend general points.
            switch (dicSkill.Category)
            {
                case HeroSkillCategory.Monster:
                    monsterPoints -= kvp.Value;
                    break;
                default:
                    points -= kvp.Value;
                    break;
            }
        }

        // Example: 12 level points plus 3 from the palace minus 16 spent gives -1, which is
        // clamped to 0.
        if (monsterPoints < 0) monsterPoints = 0;
        if (points < 0) points = 0;

        this.FreePoints = points;
        this.FreeMonsterPoints = monsterPoints;
    }
}
