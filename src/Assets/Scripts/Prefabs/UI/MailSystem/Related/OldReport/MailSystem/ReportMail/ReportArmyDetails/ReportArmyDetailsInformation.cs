/*
 * Builds a collapsible panel that lists the attacker's combat bonuses for one march in a battle
 * report. CreateControls lays out spacing and a centred background that holds a vertical list. The
 * list gets one ArmyBonusItem per bonus that GetPartyCommonBonuses gathers from the march's party.
 * Toggle flips Forward and starts a height animation; FrameUpdate advances it once per frame and
 * asks the parent to relayout at each step. HasBonuses is only set inside CreateControls, so it
 * should be read after the controls exist.
 */
namespace Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportArmyDetails
{
    using System.Collections.Generic;
    using Assets.Core.Scripts.Helpers.ReportBonuses;
    using Data;
    using Braredex.Vikings.Server.API;
    using Braredex.Vikings.Server.API.Dictionary;
    using UnityEngine;

    public class ReportArmyDetailsInformation : DynamicControl
    {
        /// <summary>
        /// Each animation frame moves the height by _targetSize / StepCoefficient, using integer
        /// division. With _targetSize 100 the step is 20, so a full expand or collapse takes five
        /// steps plus one clamping frame.
        /// </summary>
        private const int StepCoefficient = 5;

        /// <summary>
        /// True while the height animation runs in either direction; Forward gives the direction.
        /// FrameUpdate clears it once the height reaches 0 or _targetSize.
        /// </summary>
        private bool _collapsing;
        private int _targetSize;

        private ArmyInformationBackground _background;

        private readonly MarchBaseData _marchData;

        public ReportArmyDetailsInformation(MarchBaseData marchData, string prefabName = "Mail/Report/Block/DetailsInformation")
            : base(prefabName)
        {
            _marchData = marchData;
        }

        /// <summary>
        /// Looks up view/content under the prefab instance on every call. Returns null when there
        /// is no instance or no "view" child.
        /// </summary>
        public override Transform ContentTransform
        {
            get
            {
                if (!Instance)
                {
                    return null;
                }

                var view = Instance.transform.Find("view");
                return view ? view.Find("content") : null;
            }
        }

        /// <summary>
        /// True when the panel is open or opening. Reset to false by every CreateControls.
        /// </summary>
        public bool Forward { get; private set; }

        public bool HasBonuses { get; private set; }

        /// <summary>
        /// Visible follows Forward at once, while the height animation runs over later frames
        /// through FrameUpdate.
        /// </summary>
        public void Toggle()
        {
            Forward = !Forward;
            _collapsing = true;
            Visible = Forward;
        }

        protected override void CreateControls()
        {
            base.CreateControls();

            // Resets the animation state each time the controls are rebuilt, so the panel always
            // starts collapsed and still.
            _collapsing = false;
            Forward = false;
            _targetSize = 0;

            AddSeparatorSpacing();
            AddBlocks();
            _targetSize = (int)NGUIMath.CalculateRelativeWidgetBounds(ContentTransform).size.y;

            Visible = Forward;
        }

        /// <summary>
        /// Example with _targetSize 100 while opening: the height goes 20, 40, 60, 80, 100. The
        /// next frame computes 120, clamps it to 100 and stops. Closing mirrors this: the height
        /// goes down to 0, the next frame computes -20, clamps it to 0 and stops.
        /// </summary>
        protected override void FrameUpdate()
        {
            if (!_collapsing)
            {
                return;
            }

            var originalHeight = UIWidget.height;

            if (!Forward)
            {
                originalHeight -= _targetSize / StepCoefficient;
                if (originalHeight < 0)
                {
                    originalHeight = 0;
                    _collapsing = false;
                }
            }
            else
            {
                originalHeight += _targetSize / StepCoefficient;
                if (originalHeight > _targetSize)
                {
                    originalHeight = _targetSize;
                    _collapsing = false;
                }
            }

            UIWidget.height = originalHeight;

            // The parent must re-measure every frame, or siblings below would not follow the
            // changing height.
            Parent.Update();
        }

        //// ArmyDetails bonuses block
        private void AddBlocks()
        {
            // The background sits inside a centred horizontal layout, and the bonus rows go into a
            // vertical layout resolved from IoCSetup.
            AddBlockSpacing();

            var layout = AddChild(new HorizontalLayout(HorizontalAnchor.Center));
            _background = layout.AddChild<ArmyInformationBackground>();

            var content = IoCSetup.Resolve<VerticalLayout>();
            _background.AddChild(content);

            var bonuses = GetPartyCommonBonuses(_marchData.Party);

            // With no bonuses the method returns before layout.Update, leaving the background with
            // an empty list.
            HasBonuses = bonuses.Count != 0;
            if (!HasBonuses)
            {
                return;
            }

            // Rows keep the order of the list, which GetPartyCommonBonuses has already sorted by
            // bonus type.
            for (var i = 0; i < bonuses.Count; i++)
            {
                var bonus = bonuses[i];
                content.AddChild(new ArmyBonusItem(bonus));
            }

            layout.Update();
        }

        //// Return common bonuses data
        private List<ReportBonus> GetPartyCommonBonuses(BattlePartyData party)
        {
            // A missing party yields an empty list, so HasBonuses becomes false and no rows are
            // built.
            if (party == null)
            {
                return new List<ReportBonus>();
            }

            // The watchtower is looked up in the march's own city. Without one, both gates below
            // stay false.
            var watchtower = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.Watchtower, _marchData.CityId);

            // All three gates require a clan-shield march held as ForeignMarchData. Party bonuses
            // need a watchtower above level 16; hero skills and armor need one above level 18.
            var isClanShieldBonusActive = _marchData.Type == MarchType.MarchTypeClanShield && _marchData is ForeignMarchData && watchtower != null && watchtower.Level > 16;
            var isHeroSkillsBonusActive = _marchData.Type == MarchType.MarchTypeClanShield && _marchData is ForeignMarchData && watchtower != null && watchtower.Level > 18;

            // Keyed by bonus type, so the result holds at most one ReportBonus per type; each
            // contribution goes through AppendBonus.
            var bonusesDictionary = new Dictionary<ReportBonusType, ReportBonus>();

            var bonusDataList = party.Bonuses.List;
            if (isClanShieldBonusActive && bonusDataList.Count > 0)
            {
                for (var i = 0; i < bonusDataList.Count; i++)
                {
                    var bonusData = bonusDataList[i];
                    var bonusType = ReportBonusHelper.GetBonusMailBonus(bonusData.Id);

                    ReportBonusHelper.AppendBonus(bonusesDictionary, bonusType, ReportBonusFilterType.BattleAttacker, bonusData.Value);
                }
            }

            var hero = party.Hero;
            if (isHeroSkillsBonusActive && hero != null)
            {
                foreach (var skillPair in hero.Skills)
                {
                    DictionaryInfo.HeroSkill skill;
                    // Skills whose id or level is not in the game dictionary are skipped without
                    // error.
                    if (!CoreBase.Game.Dictionary.HeroSkills.TryGetValue(skillPair.Key, out skill))
                    {
                        continue;
                    }

                    DictionaryInfo.HeroLevel level;
                    if (!skill.Levels.TryGetValue(skillPair.Value, out level))
                    {
                        continue;
                    }

                    var bonusType = ReportBonusHelper.GetHeroSkillMailAttackBonus(skill.Id);
                    ReportBonusHelper.AppendBonus(bonusesDictionary, bonusType, ReportBonusFilterType.BattleAttacker, level.Value);
                }

                //// Looking through armors in dictionary is faster, than in list
                var materialBoosts = new Dictionary<CharacterType, float>();

                // Sums armor material boosts per CharacterType across all of the hero's armors.
                // Only boosts whose ClassType matches the worn armor's ClassType count. For
                // example, two armors each giving 5 to the same character type add up to 10.
                for (var i = 0; i < hero.Armors.List.Count; i++)
                {
                    var armor = hero.Armors.List[i];

                    DictionaryInfo.Armor armorDictionary;
                    if (!CoreBase.Game.Dictionary.Armors.TryGetValue(armor.Id, out armorDictionary))
                    {
                        continue;
                    }

                    foreach (var materialBoost in armorDictionary.MaterialBoosts)
                    {
                        var summaryValue = 0f;
                        for (var j = 0; j < materialBoost.Value.Count; j++)
                        {
                            var boost = materialBoost.Value[j];
                            if (boost.ClassType != armor.ClassType)
                            {
                                continue;
                            }

                            summaryValue += boost.Value;
                        }

                        // A material key is recorded even when no boost matched and its sum is 0;
                        // such entries are dropped below.
                        if (materialBoosts.ContainsKey(materialBoost.Key))
                        {
                            materialBoosts[materialBoost.Key] += summaryValue;
                        }
                        else
                        {
                            materialBoosts[materialBoost.Key] = summaryValue;
                        }
                    }
                }

                foreach (var boost in materialBoosts)
                {
                    // Zero or near-zero sums are ignored, so they never create a bonus row.
                    if (Mathf.Approximately(boost.Value, 0.0f))
                    {
                        continue;
                    }

                    var bonusType = ReportBonusHelper.GetHeroArmorAttackBonus(boost.Key);
                    ReportBonusHelper.AppendBonus(bonusesDictionary, bonusType, ReportBonusFilterType.BattleAttacker, boost.Value);
                }
            }

            // The wall bonus needs only a clan-shield foreign march and a positive WallDefence,
            // with no watchtower level. It is added with ReportBonusFilterType.All rather than
            // BattleAttacker.
            if (_marchData.Type == MarchType.MarchTypeClanShield && _marchData is ForeignMarchData && party.WallDefence > 0)
            {
                ReportBonusHelper.AppendBonus(bonusesDictionary, ReportBonusHelper.GetBuildingAttackBonus(DictionaryInfo.BuildingType.Wall), ReportBonusFilterType.All, party.WallDefence);
            }

            var result = new List<ReportBonus>(bonusesDictionary.Values);
            // Subtracting the enum values gives an ascending sort by ReportBonusType.
            result.Sort((it1, it2) => it1.Type - it2.Type);
            return result;
        }

        /// <summary>
        /// Virtual, so a subclass can change the gap placed before the bonuses block.
        /// </summary>
        protected virtual void AddBlockSpacing()
        {
            AddChild(new VBorderSpacingControl(4));
        }

        protected virtual void AddSeparatorSpacing()
        {
            AddChild(new VBorderSpacingControl(7));
        }

        private struct CommonBonusData
        {
            public ReportBonusType Type;
            public float Value;
        }
    }
}
