/*
 * Builds the army section of a march-details screen: it picks a layout by march type, feeds the
 * shared army block its hero, unit list, unit count and owner, and decides how much of the troop
 * data the player may see. For foreign city or location assaults the unit list is a merged total
 * of every attacking party, built once in CreateControls and then used in place of the march's own
 * survivors. The constructor subscribes to the march queue, and Clean must run to detach that
 * handler; queue updates for this march only refresh the unit display.
 */
using Data;
using Braredex.Vikings.Server.API;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MarchDetailsArmy : ArmyBaseBlock
{
    /// <summary>
    /// Either the player's own MarchData or a ForeignMarchData; several members branch on which one
    /// it is.
    /// </summary>
    protected readonly MarchBaseData _marchBase;
    /// <summary>
    /// Merged units of all battle parties, set only by AddBattlePartyUnits; while null the
    /// survivors of _marchBase are shown instead.
    /// </summary>
    private List<UnitData> _assaultUnitList;
    /// <summary>
    /// Sum of survivors across every merged party, kept alongside _assaultUnitList so UnitsCount
    /// needs no recount.
    /// </summary>
    private int _assaultUnitCount;

    /// <summary>
    /// Hero-monster marches pass the hero-monster layout path to the base; every other type passes
    /// an empty string.
    /// </summary>
    public MarchDetailsArmy(MarchBaseData march)
        : base(march.Type == MarchType.HeroMonsterMarch ? "Common/ArmyHeroMonsterBlock" : string.Empty)
    {
        _marchBase = march;

        // This subscription stays alive until Clean removes it.
        CoreBase.Game.MarchManager.QueueChanged += MarchChangedHandler;
    }

    protected override bool CanShowHero
    {
        get { return DataHelper.CanShowMarchValue(_marchBase, MarchValueType.Hero); }
    }

    protected override BaseData ArmyData
    {
        get { return _marchBase; }
    }

    /// <summary>
    /// For the player's own march with Data present, 0 means no hero; in every other case the id
    /// comes from the march's Hero object.
    /// </summary>
    protected override int FantomId
    {
        get
        {
            MarchData data = _marchBase as MarchData;
            if (data != null && Data != null)
            {
                return _marchBase.HasHero ? _marchBase.FantomId : 0;
            }

            return _marchBase.Hero.FantomId;
        }
    }

    /// <summary>
    /// An own march with a hero shows the city's hero from Data; foreign marches, or a missing
    /// Data, fall back to the hero carried by the march.
    /// </summary>
    protected override HeroData Hero
    {
        get
        {
            MarchData data = _marchBase as MarchData;
            if (data != null && Data != null)
            {
                return _marchBase.HasHero ? Data.City.Hero : null;
            }

            return _marchBase.Hero;
        }
    }

    /// <summary>
    /// The merged total is used only when the merged list exists and the march is a city or
    /// location assault; otherwise survivors come from the march.
    /// </summary>
    protected override int UnitsCount
    {
        get
        {
            if (_assaultUnitList != null)
            {
                if (_marchBase.Type == MarchType.CityAssault ||
                    _marchBase.Type == MarchType.LocationAssault)
                {
                    return _assaultUnitCount;
                }
            }

            return _marchBase.SurvivedUnitCount;
        }
    }

    /// <summary>
    /// Outside the merged-assault case a fresh list is built each call, holding one entry per march
    /// unit with Count set to its survivors, so callers never touch the march's own list; a null
    /// UnitList yields an empty list.
    /// </summary>
    protected override List<UnitData> Units
    {
        get
        {
            if (_assaultUnitList != null)
            {
                if (_marchBase.Type == MarchType.CityAssault ||
                    _marchBase.Type == MarchType.LocationAssault)
                {
                    return _assaultUnitList;
                }
            }

            List<UnitData> list = new List<UnitData>();
            if (_marchBase.UnitList == null)
            {
                return list;
            }

            _marchBase.UnitList.ForEach(unit => list.Add(new UnitData { Id = unit.Id, Count = unit.Survived }));
            return list;
        }
    }

    protected override bool IsMyMarch
    {
        get { return _marchBase is MarchData; }
    }

    protected override int UserId
    {
        get { return _marchBase.User.Id; }
    }

    /// <summary>
    /// Runs base setup first, then for foreign assaults swaps in the merged party units, and
    /// finally overrides the titles, which happens only for Assault and Support marches.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();

        if (_marchBase is ForeignMarchData)
        {
            if (_marchBase.Type == MarchType.CityAssault ||
                _marchBase.Type == MarchType.LocationAssault)
            {
                ForeignMarchData foreignMarch = (ForeignMarchData)_marchBase;
                AddBattlePartyUnits(foreignMarch.AttakersList, foreignMarch.Party);
            }
        }

        if (_marchBase.Type != MarchType.Assault && _marchBase.Type != MarchType.Support)
        {
            return;
        }

        // An own march is titled as the player's troop, a foreign one as the enemy's.
        ArmyTitleText = _marchBase is MarchData ? Language.CommandCenter_MarchMoreDetailed_Screen.Troop : Language.CommandCenter_MarchMoreDetailed_Screen.TroopOfEnemy;
        ArmyCountText = Language.CommandCenter_MarchMoreDetailed_Screen.TotalNumberOfForces;
    }

    /// <summary>
    /// Merges the attacker parties and the main party into one list keyed by unit Id, then
    /// refreshes the hero and units so the block shows the merged data. Example: attackers with Id
    /// 3 x10 and Id 1 x5 plus a main party with Id 3 x4 give two entries, Id 1 then Id 3, and a
    /// total of 19.
    /// </summary>
    private void AddBattlePartyUnits(List<BattlePartyData> battlePartyDatas, BattlePartyData mainPlayerData)
    {
        _assaultUnitList = new List<UnitData>();
        _assaultUnitCount = 0;

        // A copy is extended so the caller's attacker list is not changed by adding the main
        // party.
        List<BattlePartyData> list = new List<BattlePartyData>(battlePartyDatas);
        list.Add(mainPlayerData);

        for (int i = 0; i < list.Count; i++)
        {
            BattlePartyData battlePartyData = list[i];
            int unitCount = battlePartyData.Units.List.Count;
            for (int n = 0; n < unitCount; n++)
            {
                var unit = battlePartyData.Units.List[n];
                bool isContains = false;

                int assaultUnitCount = _assaultUnitList.Count;
                // Linear search by Id; a repeated Id adds its survivors to the existing entry
                // instead of creating a second one.
                for (int j = 0; j < assaultUnitCount; j++)
                {
                    var assaultUnit = _assaultUnitList[j];
                    
                    if (assaultUnit.Id != unit.Id)
                    {
                        continue;
                    }

                    isContains = true;
                    assaultUnit.Count += unit.Survived;
                    _assaultUnitCount += unit.Survived;
                    break;
                }

                if (isContains)
                {
                    continue;
                }

                _assaultUnitList.Add(new UnitData { Id = unit.Id, Count = unit.Survived } );
                _assaultUnitCount += unit.Survived;
            }
        }

        // Subtracting Ids sorts the entries by ascending Id.
        _assaultUnitList.Sort((u1, u2) => u1.Id - u2.Id);

        UpdateHero();
        UpdateUnits();
    }

    public override void Clean()
    {
        CoreBase.Game.MarchManager.QueueChanged -= MarchChangedHandler;
        base.Clean();
    }

    /// <summary>
    /// Reacts only when Data exists, the event is for Data's city and the changed keys include this
    /// march's timer key; of those, only Update events refresh the units.
    /// </summary>
    private void MarchChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        if (Data == null)
        {
            return;
        }

        if (cityId != Data.CityId)
        {
            return;
        }

        if (!list.Contains(_marchBase.TimerKey))
        {
            return;
        }

        if (type == UpdateTypes.Update)
        {
            UpdateUnits();
        }
    }

    /// <summary>
    /// Three visibility tiers: with no troop access only the formatted count and a hint are shown
    /// and the base rendering is skipped; otherwise the counter type is chosen before
    /// base.UpdateUnits runs.
    /// </summary>
    protected override void UpdateUnits()
    {
        if (!DataHelper.CanShowMarchValue(_marchBase, MarchValueType.Troop))
        {
            UnitCount = Helper.FormatNumberWithSeparator(UnitsCount);
            AddChild(new SimpleTextBlock(Language.CommandCenter_MarchMoreDetailed_Screen.ImproveBuildingWatchTowerToGetInformationAboutEnemyTroopThatIsAttackingYou), -1);
            return;
        }

        if (!DataHelper.CanShowMarchValue(_marchBase, MarchValueType.TroopExactValue))
        {
            AddChild(new SimpleTextBlock(Language.CommandCenter_MarchMoreDetailed_Screen.ImproveBuildingWatchTowerToGetInformationAboutExactNumberOfTroopOfEnemyThatIsAttackingYou), -1);
            // Without exact values the counts are hidden and a hint explains how to unlock them.
            _counterType = ArmyUnit.UnitCounterType.Invisible;
        }
        else if (!DataHelper.CanShowMarchValue(_marchBase, MarchValueType.TroopClassValue))
        {
            // Class values hidden but exact access granted gives the Near counter type.
            _counterType = ArmyUnit.UnitCounterType.Near;
        }
        else
        {
            _counterType = ArmyUnit.UnitCounterType.Default;
        }

        base.UpdateUnits();
    }
}
