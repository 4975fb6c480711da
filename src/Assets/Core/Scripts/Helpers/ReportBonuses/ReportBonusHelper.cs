/*
 * Static tables map each bonus source id to a ReportBonusItemInfo holding the report row type, an
 * item key (source kind plus id) and a filter. The fixed type maps below are the input. FillAll
 * rebuilds the seven info tables from them and from the loaded dictionary's hero skills and
 * buildings. The Get methods only read those tables and give null for an unmapped id or before
 * FillAll has filled them, and AppendBonus drops such a null. GetBonusName and GetItemName supply
 * the labels of rows and of their parts.
 */
using System.Collections.Generic;
using Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusItems;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

namespace Assets.Core.Scripts.Helpers.ReportBonuses
{
    /// <summary>
    /// Maps the sources of a battle's bonuses (account bonuses, VIP boosts, hero skills, hero armor,
    /// the wall) to the report's bonus rows. FillAll builds the tables once the dictionary is loaded;
    /// AppendBonus adds a source's value to its row, as Required where it acts in the report's battle
    /// and side, else as Info.
    /// </summary>
    public static class ReportBonusHelper
    {
        /// <summary>
        /// Filter given to every source built in FillAll except the wall, which gets
        /// AnyBattleDefender instead.
        /// </summary>
        private const ReportBonusFilterType Attack = ReportBonusFilterType.AnyBattle | ReportBonusFilterType.AnySide;

        /// <summary>
        /// The seven info tables below are empty until FillAll runs, and each call clears and
        /// refills them.
        /// </summary>
        private static readonly Dictionary<BonusType, ReportBonusItemInfo> MailBonuses = new Dictionary<BonusType, ReportBonusItemInfo>();
        private static readonly Dictionary<BonusType, ReportBonusItemInfo> MonsterMailBonuses = new Dictionary<BonusType, ReportBonusItemInfo>();
        private static readonly Dictionary<BoostType, ReportBonusItemInfo> BoostBonuses = new Dictionary<BoostType, ReportBonusItemInfo>();
        private static readonly Dictionary<int, ReportBonusItemInfo> HeroSkillBonuses = new Dictionary<int, ReportBonusItemInfo>();
        private static readonly Dictionary<int, ReportBonusItemInfo> HeroMonsterBonuses = new Dictionary<int, ReportBonusItemInfo>();
        private static readonly Dictionary<CharacterType, ReportBonusItemInfo> ArmorBonuses = new Dictionary<CharacterType, ReportBonusItemInfo>();
        private static readonly Dictionary<DictionaryInfo.BuildingType, ReportBonusItemInfo> BuildingBonuses = new Dictionary<DictionaryInfo.BuildingType, ReportBonusItemInfo>();

        /// <summary>
        /// Only these three account bonus types get a row from GetBonusMailBonus. The monster map
        /// below also lists MarchTime and TrainingUnitsTimeDiscount, but it sends the latter to
        /// Train3 instead of Train; both labels are the same in GetBonusName.
        /// </summary>
        private static readonly Dictionary<BonusType, ReportBonusType> BonusTypes = new Dictionary<BonusType, ReportBonusType>
        {
            { BonusType.MarchTime, ReportBonusType.MarchSpeed },
            { BonusType.Capacity, ReportBonusType.MarchLoad },
            { BonusType.TrainingUnitsTimeDiscount, ReportBonusType.Train },
        };

        /// <summary>
        /// Seven damage bonuses fall into the single AttackIncreaseMonstr row. Their keys differ by
        /// bonus id, so each stays a separate part, and the row's total per side is their sum.
        /// </summary>
        private static readonly Dictionary<BonusType, ReportBonusType> MonsterBonusTypes = new Dictionary<BonusType, ReportBonusType>
        {
            { BonusType.MONSTERS_POWER_BONUS, ReportBonusType.AttackIncreaseMonstr },
            { BonusType.DamageToOrkKoySurtur, ReportBonusType.AttackIncreaseMonstr },
            { BonusType.DamageToOrkBalgur, ReportBonusType.AttackIncreaseMonstr },
            { BonusType.DamageToOrkMagdur, ReportBonusType.AttackIncreaseMonstr },
            { BonusType.DamageToOrkMamontor, ReportBonusType.AttackIncreaseMonstr },
            { BonusType.DamageToNatlanRazmozg, ReportBonusType.AttackIncreaseMonstr },
            { BonusType.DamageToNatlanDarmosh, ReportBonusType.AttackIncreaseMonstr },
            { BonusType.MarchTime, ReportBonusType.MarchSpeed },
            { BonusType.TrainingUnitsTimeDiscount, ReportBonusType.Train3 },
            { BonusType.HospitalLive_Or_Die, ReportBonusType.LazaretRecoverSpeedup },
        };

        /// <summary>
        /// VIP boosts share rows with hero skills. For example, VipTroopOffense and TroopsOffense
        /// both go to DamageAll.
        /// </summary>
        private static readonly Dictionary<BoostType, ReportBonusType> BoostTypes = new Dictionary<BoostType, ReportBonusType>
        {
            { BoostType.VipTroopOffense, ReportBonusType.DamageAll },
            { BoostType.VipTroopDefense, ReportBonusType.DefenceAll },
            { BoostType.VipTroopHealth, ReportBonusType.HealthAll },
            { BoostType.VipSkillMarchSpeed, ReportBonusType.MarchSpeed },
            { BoostType.VipSkillUnitsInMarch, ReportBonusType.MarchUnitsQuantity },
        };

        /// <summary>
        /// Keyed by skill type, but FillAll stores the results by skill id. So every dictionary
        /// skill of a listed type gets its own entry, and therefore its own part in the row.
        /// </summary>
        private static readonly Dictionary<HeroSkillsType, ReportBonusType> HeroSkillTypes = new Dictionary<HeroSkillsType, ReportBonusType>
        {
            { HeroSkillsType.TroopsOffense, ReportBonusType.DamageAll },
            { HeroSkillsType.AttackWithMele, ReportBonusType.DamageMelee },
            { HeroSkillsType.RangeAttack, ReportBonusType.DamageRange },
            { HeroSkillsType.CavaleryAttack, ReportBonusType.DamageCavalry },
            { HeroSkillsType.AssasinAttack, ReportBonusType.DamageKiller },
            { HeroSkillsType.SiegeAttack, ReportBonusType.DamageSiege },
            { HeroSkillsType.ScoutsAttack, ReportBonusType.DamageSpy },
            { HeroSkillsType.TroopsDefense, ReportBonusType.DefenceAll },
            { HeroSkillsType.MeleeDefense, ReportBonusType.DefenceMelee },
            { HeroSkillsType.RangeDefense, ReportBonusType.DefenceRange },
            { HeroSkillsType.CavaleryDefense, ReportBonusType.DefenceCavalry },
            { HeroSkillsType.AssasinDefense, ReportBonusType.DefenceKiller },
            { HeroSkillsType.SiegeDefense, ReportBonusType.DefenceSiege },
            { HeroSkillsType.ScoutsDefense, ReportBonusType.DefenceSpy },
            { HeroSkillsType.TroopsHealth, ReportBonusType.HealthAll },
            { HeroSkillsType.MeleeHealth, ReportBonusType.HealthMelee },
            { HeroSkillsType.RangeHealth, ReportBonusType.HealthRange },
            { HeroSkillsType.CavaleryHealth, ReportBonusType.HealthCavalry },
            { HeroSkillsType.AssasinHealth, ReportBonusType.HealthKiller },
            { HeroSkillsType.SiegeHealth, ReportBonusType.HealthSiege },
            { HeroSkillsType.ScoutsHealth, ReportBonusType.HealthSpy },
            { HeroSkillsType.MarchSpeedup, ReportBonusType.MarchSpeed },
            { HeroSkillsType.AssaultTroopNumbers, ReportBonusType.MarchUnitsQuantity },
            { HeroSkillsType.AssaultTroopAttack, ReportBonusType.AssaultCapacity },
            { HeroSkillsType.MilitaryCampAttackBellForReproach, ReportBonusType.EnemyAttackDecr },
            { HeroSkillsType.MilitaryCampDefenseBellForReproach, ReportBonusType.EnemyDefenceDecr },
            { HeroSkillsType.MilitaryCampHealthBellForReproach, ReportBonusType.EnemyHealthDecr },
        };

        /// <summary>
        /// Skill types used only for monster reports. In FillAll this map is tried before
        /// HeroSkillTypes when HeroMonsterBonuses is filled.
        /// </summary>
        private static readonly Dictionary<HeroSkillsType, ReportBonusType> HeroMonsterSkillTypes = new Dictionary<HeroSkillsType, ReportBonusType>
        {
            { HeroSkillsType.HstSpellDamage, ReportBonusType.HeroAttackIncreaseMonstr },
            { HeroSkillsType.HstMorale, ReportBonusType.HeroMonstrDefenceDecrease },
            { HeroSkillsType.LeshiSorcerer, ReportBonusType.HeroRestoreSpellPower },
            { HeroSkillsType.Volos, ReportBonusType.HeroConsumptionSpellPower },
            { HeroSkillsType.Jarovit, ReportBonusType.HeroMaximumSpellPower },
            { HeroSkillsType.Tur, ReportBonusType.HeroAttackSeriesCount },
        };

        /// <summary>
        /// Armor characteristics map to per-unit rows, except Defence and Health, which map to the
        /// all-troops rows.
        /// </summary>
        private static readonly Dictionary<CharacterType, ReportBonusType> ArmorTypes = new Dictionary<CharacterType, ReportBonusType>
        {
            { CharacterType.MeleeAttack, ReportBonusType.DamageMelee },
            { CharacterType.RangeAttack, ReportBonusType.DamageRange },
            { CharacterType.CavaleryAttack, ReportBonusType.DamageCavalry },
            { CharacterType.KillerAttack, ReportBonusType.DamageKiller },
            { CharacterType.SiegeAttack, ReportBonusType.DamageSiege },
            { CharacterType.ScoutsAttack, ReportBonusType.DamageSpy },
            { CharacterType.MeleeDefence, ReportBonusType.DefenceMelee },
            { CharacterType.RangeDefence, ReportBonusType.DefenceRange },
            { CharacterType.CavaleryDefence, ReportBonusType.DefenceCavalry },
            { CharacterType.KillerDefence, ReportBonusType.DefenceKiller },
            { CharacterType.SiegeDefence, ReportBonusType.DefenceSiege },
            { CharacterType.ScoutsDefence, ReportBonusType.DefenceSpy },
            { CharacterType.MeleeHealth, ReportBonusType.HealthMelee },
            { CharacterType.RangeHealth, ReportBonusType.HealthRange },
            { CharacterType.CavaleryHealth, ReportBonusType.HealthCavalry },
            { CharacterType.KillerHealth, ReportBonusType.HealthKiller },
            { CharacterType.SiegeHealth, ReportBonusType.HealthSiege },
            { CharacterType.ScoutHealth, ReportBonusType.HealthSpy },
            { CharacterType.Defence, ReportBonusType.DefenceAll },
            { CharacterType.Health, ReportBonusType.HealthAll },
            { CharacterType.MarchSpeedUp, ReportBonusType.MarchSpeed },
        };

        /// <summary>Builds the tables from the dictionary (called once the dictionary is loaded).</summary>
        public static void FillAll()
        {
            // Clearing first means that a repeated call rebuilds from the current dictionary and
            // leaves no entries for skills or buildings it no longer holds.
            MailBonuses.Clear();
            MonsterMailBonuses.Clear();
            BoostBonuses.Clear();
            HeroSkillBonuses.Clear();
            HeroMonsterBonuses.Clear();
            ArmorBonuses.Clear();
            BuildingBonuses.Clear();

            foreach (var pair in BonusTypes)
            {
                // These keys take the BonusType value as id. GetItemName has no case for the Bonus
                // item type, so these parts all get the generic Bonus label.
                MailBonuses[pair.Key] = Info(pair.Value, ReportBonusItemType.Bonus, (int)pair.Key, Attack);
            }

            foreach (var pair in MonsterBonusTypes)
            {
                MonsterMailBonuses[pair.Key] = Info(pair.Value, ReportBonusItemType.Bonus, (int)pair.Key, Attack);
            }

            foreach (var pair in BoostTypes)
            {
                // The id here is the BoostType value, which GetItemName uses to index
                // Language.Boosts.BoostsName.
                BoostBonuses[pair.Key] = Info(pair.Value, ReportBonusItemType.Vip, (int)pair.Key, Attack);
            }

            foreach (var skill in CoreBase.Game.Dictionary.HeroSkills.Values)
            {
                ReportBonusType type;
                // A skill whose type is not in HeroSkillTypes gets no entry here, so
                // GetHeroSkillMailAttackBonus returns null for it.
                if (HeroSkillTypes.TryGetValue(skill.Type, out type))
                {
                    HeroSkillBonuses[skill.Id] = Info(type, ReportBonusItemType.HeroSkill, skill.Id, Attack);
                }

                // The || runs the second lookup only when the monster map has no entry, and type
                // keeps the result that matched. For example, TroopsOffense gives DamageAll in
                // both tables, while HstSpellDamage appears only here, as
                // HeroAttackIncreaseMonstr.
                if (HeroMonsterSkillTypes.TryGetValue(skill.Type, out type) || HeroSkillTypes.TryGetValue(skill.Type, out type))
                {
                    HeroMonsterBonuses[skill.Id] = Info(type, ReportBonusItemType.HeroSkill, skill.Id, Attack);
                }
            }

            foreach (var pair in ArmorTypes)
            {
                // The id is the CharacterType value, which GetItemName uses to index
                // BonusesOfMaterialsForCraft.
                ArmorBonuses[pair.Key] = Info(pair.Value, ReportBonusItemType.Armor, (int)pair.Key, Attack);
            }

            foreach (var building in CoreBase.Game.Dictionary.Buildings.Values)
            {
                // ContainsKey keeps the first wall met while the dictionary is enumerated. Every
                // wall building then shares one info, whose id is that building's id and is used
                // for its name.
                if (building.Type == DictionaryInfo.BuildingType.Wall && !BuildingBonuses.ContainsKey(building.Type))
                {
                    BuildingBonuses[building.Type] = Info(ReportBonusType.DefenceAll, ReportBonusItemType.Building, building.Id,
                        ReportBonusFilterType.AnyBattleDefender);
                }
            }
        }

        /// <summary>
        /// The Get methods return null for an id that has no row, so their result can go straight
        /// into AppendBonus.
        /// </summary>
        public static ReportBonusItemInfo GetBonusMailBonus(BonusType id)
        {
            return Get(MailBonuses, id);
        }

        public static ReportBonusItemInfo GetBonusMonsterMailBonus(BonusType id)
        {
            return Get(MonsterMailBonuses, id);
        }

        public static ReportBonusItemInfo GetBoostAttackBonus(BoostType id)
        {
            return Get(BoostBonuses, id);
        }

        /// <summary>
        /// Both hero skill tables are keyed by skill id, not by skill type.
        /// </summary>
        public static ReportBonusItemInfo GetHeroSkillMailAttackBonus(int skillId)
        {
            return Get(HeroSkillBonuses, skillId);
        }

        public static ReportBonusItemInfo GetHeroMonsterMailAttackBonus(int skillId)
        {
            return Get(HeroMonsterBonuses, skillId);
        }

        public static ReportBonusItemInfo GetHeroArmorAttackBonus(CharacterType type)
        {
            return Get(ArmorBonuses, type);
        }

        public static ReportBonusItemInfo GetBuildingAttackBonus(DictionaryInfo.BuildingType type)
        {
            return Get(BuildingBonuses, type);
        }

        /// <summary>Adds a source's value to its report row (made on first use); a source without a row
        /// (info null) is left out.</summary>
        public static void AppendBonus(Dictionary<ReportBonusType, ReportBonus> bonuses, ReportBonusItemInfo info,
            ReportBonusFilterType filter, float value, ReportBonus.Side side = ReportBonus.Side.Self)
        {
            // A null here comes from a Get method given an unmapped id, so callers can pass those
            // results in without checking them.
            if (info == null)
            {
                return;
            }

            ReportBonus bonus;
            // Rows are keyed by ReportBonusType alone, so different sources mapped to one type,
            // such as a VIP boost and a hero skill mapped to DamageAll, add parts to the same row.
            if (!bonuses.TryGetValue(info.Type, out bonus))
            {
                bonus = new ReportBonus(info.Type);
                bonuses.Add(info.Type, bonus);
            }

            // A value that fails the filter is still stored, marked Info, so the part stays listed
            // with its kind of value recorded.
            var valueType = info.Matches(filter) ? ReportBonusValueType.Required : ReportBonusValueType.Info;
            // ReportBonus.Add looks up the part by key, so a later value for the same source and
            // side goes to the part made earlier.
            bonus.Add(info.Key, side, new ReportBonusValue(value, valueType));
        }

        /// <summary>
        /// Some rows share a label, such as Train and Train3, or a hero row and the matching plain
        /// row. Any type without a case is shown by its enum name.
        /// </summary>
        public static string GetBonusName(ReportBonusType type)
        {
            var texts = Language.NewStrongholdStatistics;
            switch (type)
            {
                case ReportBonusType.DamageAll: return texts.TroopOffense;
                case ReportBonusType.DamageMelee: return texts.MeleeOffense;
                case ReportBonusType.DamageRange: return texts.RangedOffense;
                case ReportBonusType.DamageCavalry: return texts.CavalryOffense;
                case ReportBonusType.DamageKiller: return texts.KillerOffense;
                case ReportBonusType.DamageSiege: return texts.SiegeOffense;
                case ReportBonusType.DamageSpy: return texts.ScoutOffense;
                case ReportBonusType.DefenceAll: return texts.TroopDefense;
                case ReportBonusType.DefenceMelee: return texts.MeleeDefense;
                case ReportBonusType.DefenceRange: return texts.RangedDefense;
                case ReportBonusType.DefenceCavalry: return texts.CavalryDefense;
                case ReportBonusType.DefenceKiller: return texts.KillerDefense;
                case ReportBonusType.DefenceSiege: return texts.SiegeDefense;
                case ReportBonusType.DefenceSpy: return texts.ScoutDefense;
                case ReportBonusType.HealthAll: return texts.TroopHealth;
                case ReportBonusType.HealthMelee: return texts.MeleeHealth;
                case ReportBonusType.HealthRange: return texts.RangeHealth;
                case ReportBonusType.HealthCavalry: return texts.CavalryHealth;
                case ReportBonusType.HealthKiller: return texts.KillerHealth;
                case ReportBonusType.HealthSiege: return texts.SiegeHealth;
                case ReportBonusType.HealthSpy: return texts.ScoutHealth;
                case ReportBonusType.MarchSpeed: return texts.MarchSpeed;
                case ReportBonusType.MarchLoad: return texts.Capacity;
                case ReportBonusType.Train:
                case ReportBonusType.Train3: return texts.TrainingSpeed;
                case ReportBonusType.MarchUnitsQuantity:
                case ReportBonusType.MarchQuantity2: return texts.NumberWarriorsInOnslaught;
                case ReportBonusType.AssaultCapacity: return texts.TroopOffenseInOnslaught;
                case ReportBonusType.EnemyAttackDecr: return texts.EnemyTroopOffense;
                case ReportBonusType.EnemyDefenceDecr: return texts.EnemyTroopDefense;
                case ReportBonusType.EnemyHealthDecr: return texts.EnemyTroopHealth;
                case ReportBonusType.RestoreSpellPower:
                case ReportBonusType.HeroRestoreSpellPower: return texts.HerosEnergyRestoration;
                case ReportBonusType.HeroMarchSpeed: return texts.HerosSpeed;
                case ReportBonusType.HeroCriticalDamage: return texts.CriticalHit;
                case ReportBonusType.SpellPowerCost:
                case ReportBonusType.HeroConsumptionSpellPower: return texts.HerosEnergyDepletion;
                case ReportBonusType.AttackSeriesCount:
                case ReportBonusType.HeroAttackSeriesCount: return texts.NumberAttacksInSeries;
                case ReportBonusType.AttackIncreaseMonstr:
                case ReportBonusType.HeroAttackIncreaseMonstr:
                case ReportBonusType.AttackUnits: return texts.HerosOffense;
                case ReportBonusType.MaximumSpellPower:
                case ReportBonusType.HeroMaximumSpellPower: return texts.HerosEnergyReserve;
                case ReportBonusType.MonstrDefenceDecrease:
                case ReportBonusType.HeroMonstrDefenceDecrease: return texts.ReducedInvaderDefense;
                case ReportBonusType.LazaretRecoverSpeedup: return texts.TroopHealingSpeed;
                // DefenceUnits2 has the same label as DefenceAll but stays a separate row, because
                // rows are keyed by type.
                case ReportBonusType.DefenceUnits2: return texts.TroopDefense;
                default: return type.ToString();
            }
        }

        /// <summary>
        /// What the id means depends on the item kind: a BoostType value, a hero skill id, a
        /// CharacterType value or a building id. Any other kind gets the generic Bonus label and
        /// ignores the id.
        /// </summary>
        public static string GetItemName(ReportBonusItemType type, int id)
        {
            switch (type)
            {
                case ReportBonusItemType.Vip: return Language.Boosts.BoostsName[id];
                case ReportBonusItemType.HeroSkill: return Language.Hero_Skills.Name[id];
                case ReportBonusItemType.Armor: return Language.Forge_Dialog.BonusesOfMaterialsForCraft[id];
                case ReportBonusItemType.Building: return Language.Buildings.Name[id];
                default: return Language.NewStrongholdStatistics.Bonus;
            }
        }

        private static ReportBonusItemInfo Info(ReportBonusType type, ReportBonusItemType itemType, int id, ReportBonusFilterType filter)
        {
            // The key (item kind plus id) tells apart the parts within a row and is the key used
            // by ReportBonus.Add.
            return new ReportBonusItemInfo(type, new ReportBonusItemKey(itemType, id), filter);
        }

        private static ReportBonusItemInfo Get<T>(Dictionary<T, ReportBonusItemInfo> table, T key)
        {
            ReportBonusItemInfo info;
            // TryGetValue makes a missing key give null instead of an exception.
            return table.TryGetValue(key, out info) ? info : null;
        }
    }
}
