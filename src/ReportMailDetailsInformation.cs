/*
 * Builds the expandable "more details" panel of a report mail and animates its height open and
 * shut. CreateControls starts it at height zero and fills it with content. If the mail has a
 * battle, it adds two side-by-side columns for the player and the opponent, then a bonus
 * comparison block below them. Otherwise it builds a monster report made of hero-skill and
 * research bonus groups. Toggle measures the content and flips the direction, and FrameUpdate then
 * moves the widget height toward that size in steps, asking the parent to re-lay out each frame.
 * Protected virtual hooks let subclasses change spacing, the empty column and where later content
 * goes.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using BattleMailType = Braredex.Vikings.Server.API.BattleMailType;
using BattleResultType = Braredex.Vikings.Server.API.BattleResultType;
using MessageType = Braredex.Vikings.Server.API.MessageType;
using ReportBonus = Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonus;
using ReportBonusType = Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusType;
using ReportMailBonus = Assets.Scripts.Prefabs.UI.MailSystem.Related.OldReport.MailSystem.ReportMail.ReportBonuses.ReportMailBonus;

public class ReportMailDetailsInformation : DynamicControl {
    /// <summary>
    /// Divisor of the target height: each animated frame moves the height by a fifth of it, so a
    /// full open or close takes about five frames plus one clamping frame.
    /// </summary>
    private const int StepCoefficient = 5;
    /// <summary>
    /// True while FrameUpdate is still animating the height toward its open or closed end.
    /// </summary>
    private bool _collapsing;
    protected bool _forward;
    /// <summary>
    /// Content height measured by the last Toggle; it is both the open height and the per-frame
    /// step base.
    /// </summary>
    private int _targetSize;
    protected readonly Data.ReportMailData _mail;

    protected bool _isLeftVisible;
    protected bool _isRightVisible;

    /// <summary>
    /// Shared by every instance: resolved from the IoC container by the first constructor that
    /// finds it null, then passed to each bonus row.
    /// </summary>
    protected static IReportBonusValueFormater ReportValueFormater;

    public ReportMailDetailsInformation(Data.ReportMailData mail)
        : base("Mail/Report/Block/DetailsInformation") {
        _mail = mail;
        if (ReportValueFormater == null) {
            ReportValueFormater = IoCSetup.Resolve<IReportBonusValueFormater>();
        }
    }

    public override Point PreferableSize {
        get {
            // While animating or closed, report the widget's live size so the parent layout
            // follows the animation; only a fully open, idle panel reports the base size.
            if (_collapsing || !_forward) {
                return new Point(UIWidget.width, UIWidget.height, 0);
            }

            return base.PreferableSize;
        }
    }

    public override Transform ContentTransform {
        get {
            // Without an instantiated prefab there is nothing to look up, so no content transform
            // is returned.
            if (!Instance) {
                return null;
            }

            // Content lives under the "view/content" path; if "view" is missing the result is null
            // rather than an exception.
            var viewTransform = Instance.transform.Find("view");
            return viewTransform ? viewTransform.Find("content") : null;
        }
    }

    public bool Forward {
        get {
            return _forward;
        }
    }

    public virtual void Toggle() {
        // Measures the content before flipping direction, so an open reuses the real content
        // height and a close steps down by the same amount.
        _targetSize = (int)NGUIMath.CalculateRelativeWidgetBounds(ContentTransform).size.y;
        _forward = !_forward;
        _collapsing = true;
    }

    protected override void CreateControls() {
        base.CreateControls();
        // Every rebuild resets the panel to closed and idle, whatever state it was in before.
        _collapsing = false;
        _forward = false;
        _targetSize = 0;

        AddUpSpacing();
        if (_mail.Battle != null) {
            AddBattleBlocks();
        }
        else {
            AddMonsterBlocks();
        }

        // Starts collapsed: nothing shows until Toggle and FrameUpdate grow the height.
        UIWidget.height = 0;
    }

    protected virtual void AddUpSpacing() {
        AddChild(new VBorderSpacingControl(10));
    }

    protected override void FrameUpdate() {
        if (!_collapsing) {
            return;
        }
       
        // Example: with _targetSize 300, each frame moves 60; opening goes 60,120…300, and the
        // next frame's 360 is clamped to 300 and ends the animation.
        var height = UIWidget.height; 
        if (!_forward) {
            // Closing overshoots below zero on its last step, is clamped to 0 and stops
            // collapsing.
            height -= _targetSize / StepCoefficient;
            if (height < 0) {
                height = 0;
                _collapsing = false;
            }
        }
        else {
            height += _targetSize / StepCoefficient;
            if (height > _targetSize) {
                height = _targetSize;
                _collapsing = false;
            }
        }
        UIWidget.height = height;
        // The parent must re-lay out each frame, because PreferableSize follows the changing
        // widget height.
        Parent.Update();
    }

    /// <summary>
    /// Empty hook, called once with both column blocks before the battle content is added;
    /// subclasses may insert spacing there.
    /// </summary>
    protected virtual void AddUpSpacing(DynamicControl left, DynamicControl right) {}

    private void AddBattleBlocks() {
        var layout = AddChild(new HorizontalLayout(HorizontalAnchor.Center));

        var battle = _mail.Battle;
        // Only an attacker win counts as victory; the left column gets this flag and the right
        // column its inverse.
        var isVictory = battle.ResultType == BattleResultType.AttackerWon;
        _isLeftVisible = true;
        // The left column shows the player's own side; it is hidden when that side (attacker if
        // IsAttackerMine, else defender) has location type AttackerBase.
        if ((_mail.IsAttackerMine && battle.Attacker.User.Location.Type == LocationType.AttackerBase) ||
            (!_mail.IsAttackerMine && battle.Defender.User.Location.Type == LocationType.AttackerBase)
        ) {
            _isLeftVisible = false;
        }
        // A hidden column still gets a fixed-width spacer, so the visible column keeps its
        // position in the centred layout.
        var userLeftBlock = _isLeftVisible ? layout.AddChild(new UserDetailsBlock(isVictory, left: true)) : layout.AddChild(CreateEmptyBlock());
        _isRightVisible = true;
        // The right column shows the opponent; it is hidden when the opponent's location is
        // AttackerBase, or when the defender is at AttackerBase and has alliance id 0.
        if ((!_mail.IsAttackerMine && battle.Attacker.User.Location.Type == LocationType.AttackerBase) ||
            (_mail.IsAttackerMine && battle.Defender.User.Location.Type == LocationType.AttackerBase) ||
            (battle.Defender.User.Location.Type == LocationType.AttackerBase && _mail.Battle.Defender.User.Alliance.Id == 0)
        ) {
            _isRightVisible = false;
        }
        var userRightBlock = _isRightVisible ? layout.AddChild(new UserDetailsBlock(!isVictory, left: false)) : layout.AddChild(CreateEmptyBlock());
        AddUpSpacing(userLeftBlock, userRightBlock);

        // Alliance mails resolve the builder from the battle type first, and fall back to the
        // mail's alliance type only for battle types not listed.
        if (_mail.IsAlliance) {
            switch (battle.Type) {
                case BattleMailType.Attack:
                    AddBattleAttack(_mail, userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.Defence:
                    AddBattleDefence(userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.AssaultAttack:
                    AddAssaultAttack(_mail, userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.AssaultDefenceAttack:
                    AddAssaultDefenceAttack(_mail, userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.AttackSpy:
                    AddSpyAttack(userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.AttackDefence:
                    AddSpyDefence(userLeftBlock, userRightBlock, isVictory);
                    break;

                default:
                    switch (_mail.AllianceType) {
                        case MessageType.AllianceAttack:
                            AddBattleAttack(_mail, userLeftBlock, userRightBlock, isVictory);
                            break;

                        case MessageType.AllianceDefence:
                            AddBattleDefence(userLeftBlock, userRightBlock, isVictory);
                            break;

                        // Alliance assault mails in this fallback use the plain attack and defence
                        // builders, so their bonuses are filtered as Battle rather than Assault.
                        case MessageType.AllianceAssaultAttack:
                            AddBattleAttack(_mail, userLeftBlock, userRightBlock, isVictory);
                            break;

                        case MessageType.AllianceAssaultDefence:
                            AddBattleDefence(userLeftBlock, userRightBlock, isVictory);
                            break;
                    }
                    break;
            }
        }
        else {
            // Non-alliance mails with an unlisted battle type get only the two column headers and
            // no further content.
            switch (battle.Type) {
                case BattleMailType.Attack:
                    AddBattleAttack(_mail, userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.Defence:
                    AddBattleDefence(userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.AssaultAttack:
                    AddAssaultAttack(_mail, userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.AssaultDefenceAttack:
                    AddAssaultDefenceAttack(_mail, userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.AttackSpy:
                    AddSpyAttack(userLeftBlock, userRightBlock, isVictory);
                    break;

                case BattleMailType.AttackDefence:
                    AddSpyDefence(userLeftBlock, userRightBlock, isVictory);
                    break;
            }
        }

        layout.Update();
    }

    private void AddMonsterBlocks() {
        var layout = AddChild(new HorizontalLayout(HorizontalAnchor.Center));

        // Monster reports have a single left container; nothing is placed in a right column.
        var leftBlock = layout.AddChild<ReportMonsterDetailedContainer>();
        var heroData =_mail.Monster.Attacker.Hero;

        var reportBonuses = new Dictionary<ReportBonusType, ReportBonus>();
        // A skill is skipped when either its dictionary entry or its level entry is missing, so
        // unknown ids add no bonus.
        foreach (var kvp in heroData.Skills) {
            DictionaryInfo.HeroSkill heroSkill;
            if (!(CoreBase.Game.Dictionary.HeroSkills.TryGetValue(kvp.Key, out heroSkill))) {
                continue;
            }

            DictionaryInfo.HeroLevel heroLevel;
            if (!(heroSkill.Levels.TryGetValue(kvp.Value, out heroLevel))) {
                continue;
            }

            Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.AppendBonus(
                reportBonuses,
                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.GetHeroMonsterMailAttackBonus(heroSkill.Id),
                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.None,
                heroLevel.Value,
                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonus.Side.Self
            );
        }

        var allBonuses = new List<ReportBonus>(reportBonuses.Values);
        // Orders rows by ascending ReportBonusType value, so display order follows the enum and
        // not the order the data arrived in.
        allBonuses.Sort((it1, it2) => it1.Type - it2.Type);

        // A group and its title are added only when at least one bonus was collected.
        if (allBonuses.Count > 0) {
            var heroRoot = leftBlock.AddChild<ReportMonsterBonusGroup>();
            heroRoot.Title = Language.ReportsMoreDetailed_Dialogs.HeroSkills;
            foreach (var reportBonus in allBonuses) {
                heroRoot.AddChild(new ReportMonsterBonusItem(reportBonus));
            }
        }

        // A fresh dictionary keeps research bonuses apart from the hero-skill bonuses shown above.
        reportBonuses = new Dictionary<ReportBonusType, ReportBonus>();
        var accountBonuses = _mail.Monster.Attacker.Bonuses.List;
        for (var i = 0; i < accountBonuses.Count; i++) {
            var bonus = accountBonuses[i];
            Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.AppendBonus(
                reportBonuses,
                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.GetBonusMonsterMailBonus(bonus.Id),
                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.None,
                bonus.Value,
                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonus.Side.Self
            );
        }

        allBonuses = new List<ReportBonus>(reportBonuses.Values);
        allBonuses.Sort((it1, it2) => it1.Type - it2.Type);

        // The count is checked before the filter below, so the Researches group is still added
        // even if all its bonuses are filtered out.
        if (allBonuses.Count > 0) {
            var accountRoot = leftBlock.AddChild<ReportMonsterBonusGroup>();
            accountRoot.Title = Language.ReportsMoreDetailed_Dialogs.Researches;
            foreach (var reportBonus in allBonuses) {
                // These three bonus types are left out of the monster research list even when
                // present.
                if ((reportBonus.Type == ReportBonusType.Train3) ||
                    (reportBonus.Type == ReportBonusType.LazaretRecoverSpeedup) ||
                    (reportBonus.Type == ReportBonusType.AttackUnits)) {
                    continue;
                }

                accountRoot.AddChild(new ReportMonsterBonusItem(reportBonus));
            }
        }

        layout.Update();
    }

    /// <summary>
    /// Width 368, height 0: holds a column's horizontal space without adding any height.
    /// </summary>
    protected virtual SpacingControl CreateEmptyBlock() {
        return new SpacingControl(368, 0);
    }

    /// <summary>
    /// The left column shows the player's side with the victory flag and the right column the
    /// opponent with the inverse; each part is added only to visible columns.
    /// </summary>
    private void AddBattleAttack(Data.ReportMailData mail, DynamicControl leftBlock, DynamicControl rightBlock, bool victory) {
        var isAttackerMine = mail.IsAttackerMine;

        if (_isLeftVisible) {
            leftBlock.AddChild(IoCSetup.Resolve<ReportMailUser>(isAttackerMine, "UserDetails"));
            leftBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(isAttackerMine, victory));
        }
        if (_isRightVisible) {
            rightBlock.AddChild(IoCSetup.Resolve<ReportMailUser>(!isAttackerMine, "UserDetails"));
            rightBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(!isAttackerMine, !victory));
        }

        // Hook point: later content goes into whatever blocks GetLeftAndRightBlocks returns, which
        // by default are the same column blocks.
        var newBlocks = GetLeftAndRightBlocks(leftBlock, rightBlock);
        leftBlock = newBlocks.Key;
        rightBlock = newBlocks.Value;

        AddReportMailUserUnitsDetails(leftBlock, rightBlock, isAttackerMine, victory);

        AddBonuses(isAttackerMine, leftBlock, rightBlock, Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Battle);
    }

    /// <summary>
    /// Subclasses can override this to send unit and bonus content to other containers than the
    /// user header columns.
    /// </summary>
    protected virtual KeyValuePair<DynamicControl, DynamicControl> GetLeftAndRightBlocks(DynamicControl oldLeft, DynamicControl oldRight) {
        return new KeyValuePair<DynamicControl, DynamicControl>(oldLeft, oldRight);
    }

    /// <summary>
    /// A hidden side gets a spacer instead of unit details, keeping both columns present at this
    /// row.
    /// </summary>
    protected virtual void AddReportMailUserUnitsDetails(DynamicControl leftBlock, DynamicControl rightBlock, bool isAttackerMine, bool victory) {
        if (_isLeftVisible) {
            leftBlock.AddChild(IoCSetup.Resolve<ReportMailUserUnitsDetails>(isAttackerMine, victory));
        }
        else {
            leftBlock.AddChild(CreateEmptyBlock());
        }
        if (_isRightVisible) {
            rightBlock.AddChild(IoCSetup.Resolve<ReportMailUserUnitsDetails>(!isAttackerMine, !victory));
        }
        else {
            rightBlock.AddChild(CreateEmptyBlock());
        }
    }

    /// <summary>
    /// Same as AddBattleAttack, except bonuses are filtered as Assault.
    /// </summary>
    private void AddAssaultAttack(Data.ReportMailData mail, DynamicControl leftBlock, DynamicControl rightBlock, bool victory) {
        var isAttackerMine = mail.IsAttackerMine;

        if (_isLeftVisible) {
            leftBlock.AddChild(IoCSetup.Resolve<ReportMailUser>(isAttackerMine, "UserDetails"));
            leftBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(isAttackerMine, victory));
        }
        if (_isRightVisible) {
            rightBlock.AddChild(IoCSetup.Resolve<ReportMailUser>(!isAttackerMine, "UserDetails"));
            rightBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(!isAttackerMine, !victory));
        }

        var newBlocks = GetLeftAndRightBlocks(leftBlock, rightBlock);
        leftBlock = newBlocks.Key;
        rightBlock = newBlocks.Value;

        AddReportMailUserUnitsDetails(leftBlock, rightBlock, isAttackerMine, victory);

        AddBonuses(isAttackerMine, leftBlock, rightBlock, Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Assault);
    }

    private void AddAssaultDefenceAttack(Data.ReportMailData mail, DynamicControl leftBlock, DynamicControl rightBlock, bool victory) {
        var isAttackerMine = _mail.IsAttackerMine;
        var reinforces = new List<Data.BattlePartyData>();

        // The left hero is resolved with false and the right with true, the reverse of
        // AddSpyAttack.
        if (_isLeftVisible) {
            leftBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(false, victory));
        }
        else if (!_mail.IsAttackerMine && (_mail.Battle.Defender.User.Location.Type == LocationType.AttackerBase) && (_mail.Battle.Reinforces.Count > 0)) {
            for (var i = 0; i < _mail.Battle.Reinforces.Count; i++) {
                if (CoreBase.Game.User.Id == _mail.Battle.Reinforces[i].User.Id) {
                    reinforces.Add(_mail.Battle.Reinforces[i]);
                }
            }
        }

        // Reinforcements are collected only when the left column is hidden, the player is the
        // defender at AttackerBase, and some reinforcing party's user id matches the current user;
        // each match adds a details row and a 6-pixel gap to the left column's control.
        if (reinforces.Count > 0) {
            for (var i = 0; i < reinforces.Count; i++) {
                leftBlock.AddChild(IoCSetup.Resolve<UserReinforceDetails>(isAttackerMine, victory, reinforces[i]));
                leftBlock.AddChild(new VBorderSpacingControl(6));
            }
        }

        if (_isRightVisible) {
            rightBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(true, !victory));
        }

        var newBlocks = GetLeftAndRightBlocks(leftBlock, rightBlock);
        leftBlock = newBlocks.Key;
        rightBlock = newBlocks.Value;

        AddReportMailUserUnitsDetails(leftBlock, rightBlock, isAttackerMine, victory);

        AddBonuses(isAttackerMine, leftBlock, rightBlock, Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Assault);
    }
   
    /// <summary>
    /// Same construction as AddAssaultDefenceAttack, but bonuses are filtered as Battle.
    /// </summary>
    private void AddBattleDefence(DynamicControl leftBlock, DynamicControl rightBlock, bool victory) {
        var isAttackerMine = _mail.IsAttackerMine;
        var reinforces = new List<Data.BattlePartyData>();

        if (_isLeftVisible) {
            leftBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(false, victory));
        }
        else if (!_mail.IsAttackerMine && (_mail.Battle.Defender.User.Location.Type == LocationType.AttackerBase) && (_mail.Battle.Reinforces.Count > 0)) {
            for (var i = 0; i < _mail.Battle.Reinforces.Count; i++) {
                if (CoreBase.Game.User.Id == _mail.Battle.Reinforces[i].User.Id) {
                    reinforces.Add(_mail.Battle.Reinforces[i]);
                }
            }
        }

        if (reinforces.Count > 0) {
            for (var i = 0; i < reinforces.Count; i++) {
                leftBlock.AddChild(IoCSetup.Resolve<UserReinforceDetails>(isAttackerMine, victory, reinforces[i]));
                leftBlock.AddChild(new VBorderSpacingControl(6));
            }
        }

        if (_isRightVisible) {
            rightBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(true, !victory));
        }

        var newBlocks = GetLeftAndRightBlocks(leftBlock, rightBlock);
        leftBlock = newBlocks.Key;
        rightBlock = newBlocks.Value;

        AddReportMailUserUnitsDetails(leftBlock, rightBlock, isAttackerMine, victory);

        AddBonuses(isAttackerMine, leftBlock, rightBlock, Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Battle);
    }

    /// <summary>
    /// Unlike the defence builders, the left hero is resolved with true and the right with false,
    /// and no reinforcement rows are added.
    /// </summary>
    private void AddSpyAttack(DynamicControl leftBlock, DynamicControl rightBlock, bool victory) {
        var isAttackerMine = _mail.IsAttackerMine;

        if (_isLeftVisible) {
            leftBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(true, victory));
        }
        if (_isRightVisible) {
            rightBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(false, !victory));
        }

        var newBlocks = GetLeftAndRightBlocks(leftBlock, rightBlock);
        leftBlock = newBlocks.Key;
        rightBlock = newBlocks.Value;

        AddReportMailUserUnitsDetails(leftBlock, rightBlock, isAttackerMine, victory);

        AddBonuses(isAttackerMine, leftBlock, rightBlock, Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Spy);
    }

    /// <summary>
    /// Same as the defence builders with a Spy filter, plus a 6-pixel gap added to this control
    /// before the bonus block.
    /// </summary>
    private void AddSpyDefence(DynamicControl leftBlock, DynamicControl rightBlock, bool victory) {
        var isAttackerMine = _mail.IsAttackerMine;
        var reinforces = new List<Data.BattlePartyData>();

        if (_isLeftVisible) {
            leftBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(false, victory));
        }
        else if (!_mail.IsAttackerMine && (_mail.Battle.Defender.User.Location.Type == LocationType.AttackerBase) && (_mail.Battle.Reinforces.Count > 0)) {
            for (var i = 0; i < _mail.Battle.Reinforces.Count; i++) {
                if (CoreBase.Game.User.Id == _mail.Battle.Reinforces[i].User.Id) {
                    reinforces.Add(_mail.Battle.Reinforces[i]);
                }
            }
        }

        if (reinforces.Count > 0) {
            for (var i = 0; i < reinforces.Count; i++) {
                leftBlock.AddChild(IoCSetup.Resolve<UserReinforceDetails>(isAttackerMine, victory, reinforces[i]));
                leftBlock.AddChild(new VBorderSpacingControl(6));
            }
        }

        if (_isRightVisible) {
            rightBlock.AddChild(IoCSetup.Resolve<ReportMailUserHero>(true, !victory));
        }

        var newBlocks = GetLeftAndRightBlocks(leftBlock, rightBlock);
        leftBlock = newBlocks.Key;
        rightBlock = newBlocks.Value;

        AddReportMailUserUnitsDetails(leftBlock, rightBlock, isAttackerMine, victory);
        AddChild(new VBorderSpacingControl(6));

        AddBonuses(isAttackerMine, leftBlock, rightBlock, Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Spy);
    }

    /// <summary>
    /// Collects both sides' bonuses into one dictionary keyed by ReportBonusType, so each type
    /// becomes one row, then appends the block to this control beneath the columns.
    /// </summary>
    protected virtual void AddBonuses(bool isAttackerMine, DynamicControl leftBlock, DynamicControl rightBlock, Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType attackTypeFilter) {
        var mine = isAttackerMine ? _mail.Battle.Attacker : _mail.Battle.Defender;
        var enemy = isAttackerMine ? _mail.Battle.Defender : _mail.Battle.Attacker;

        // Tests the Spy flag bit, so a combined filter that contains Spy still selects the spy
        // variant of the block.
        var spy = ((attackTypeFilter & Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Spy) == Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Spy);
        // Example: with isAttackerMine true and filter Spy, the player's party is appended with
        // Spy|Attacker as Self and the opponent's with Spy|Defender as Enemy.
        var attackerFilter = (isAttackerMine ?
            Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Attacker :
            Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Defender
        );

        var reportBonuses = new Dictionary<ReportBonusType, ReportBonus>();
        // A hidden side contributes no bonuses, so its values never reach the block.
        if (_isLeftVisible) {
            AppendPartyReportBonuses(
                reportBonuses,
                mine,
                (attackTypeFilter | attackerFilter),
                ReportBonus.Side.Self
            );
        }
        if (_isRightVisible) {
            AppendPartyReportBonuses(
                reportBonuses,
                enemy,
                (attackTypeFilter | (isAttackerMine ? Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Defender : Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType.Attacker)),
                ReportBonus.Side.Enemy
            );
        }

        AddBonuses(this, reportBonuses, spy);
    }

    /// <summary>
    /// Adds nothing when no bonus was collected, so no empty header block appears.
    /// </summary>
    private void AddBonuses(DynamicControl parent, Dictionary<ReportBonusType, ReportBonus> allBonuses, bool isSpy) {
        if (allBonuses.Count == 0) {
            return;
        }

        var bonuses = new List<ReportBonus>(allBonuses.Values);
        bonuses.Sort((a, b) => a.Type - b.Type);

        // Arrows only appear when both columns are visible and the attacker did not win.
        var showArrows = (_isRightVisible && _isLeftVisible && (_mail.Battle.ResultType != BattleResultType.AttackerWon));
        var container = parent.AddChild(new ReportMailUserBonusesBlock(_isLeftVisible, _isRightVisible, isSpy));
        for (var i = 0; i < bonuses.Count; i++) {
            container.AddChild(IoCSetup.Resolve<ReportMailBonus>(bonuses[i], ReportValueFormater, showArrows, _isLeftVisible, _isRightVisible));
        }
        // One-pixel spacer after the last row, added to the block's own container.
        container.AddChild(new VBorderSpacingControl(1));
    }

    /// <summary>
    /// Appends one party's bonuses from five sources: its bonus list, VIP boosts, hero skills, hero
    /// armor, and wall defence. Each source value is mapped to a report bonus type by
    /// ReportBonusHelper, using the given filter and side.
    /// </summary>
    private void AppendPartyReportBonuses(
        Dictionary<ReportBonusType, ReportBonus> bonuses,
        Data.BattlePartyData party,
        Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusFilterType filter,
        ReportBonus.Side side
    ) {
        var partyBonuses = party.Bonuses.List;
        if (partyBonuses.Count > 0) {
            for (var i = 0; i < partyBonuses.Count; i++) {
                var bonus = partyBonuses[i];
                
                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.AppendBonus(
                    bonuses,
                    Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.GetBonusMailBonus(bonus.Id),
                    filter,
                    bonus.Value,
                    side
                );
                
            }
        }

        // VIP level 0 is skipped; any other level reads its boosts from the dictionary's VIP level
        // table.
        if (party.User.VipLevel != 0) {
            foreach (var boost in CoreBase.Game.Dictionary.VipLevels[party.User.VipLevel].Boosts) {
                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.AppendBonus(
                    bonuses,
                    Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.GetBoostAttackBonus(boost.Key),
                    filter,
                    boost.Value.BoostValue,
                    side
                );
            }
        }

        var hero = party.Hero;
        if (hero != null) {
            // As in the monster report, skills with no dictionary entry or no level entry are
            // skipped.
            foreach (var kvp in hero.Skills) {
                DictionaryInfo.HeroSkill heroSkill;
                if (!(CoreBase.Game.Dictionary.HeroSkills.TryGetValue(kvp.Key, out heroSkill))) {
                    continue;
                }

                DictionaryInfo.HeroLevel heroLevel;
                if (!(heroSkill.Levels.TryGetValue(kvp.Value, out heroLevel))) {
                    continue;
                }

                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.AppendBonus(
                    bonuses,
                    Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.GetHeroSkillMailAttackBonus(heroSkill.Id),
                    filter,
                    heroLevel.Value,
                    side
                );
            }

            // Armor bonuses are summed per CharacterType across all pieces first, e.g. two pieces
            // giving 5 each to one type become a single appended value of 10.
            var heroBonuses = new Dictionary<CharacterType, float>();
            for (var i = 0; i < hero.Armors.List.Count; i++) {
                var armor = hero.Armors.List[i];
                var allArmorBonuses = DataHelper.GetArmorBonuses(armor);
                foreach (var kvp in allArmorBonuses) {
                    if (heroBonuses.ContainsKey(kvp.Key)) {
                        heroBonuses[kvp.Key] += kvp.Value;
                    }
                    else {
                        heroBonuses[kvp.Key] = kvp.Value;
                    }
                }
            }

            foreach (var kvp in heroBonuses) {
                // Totals that are approximately zero, such as pieces that cancel out, add no row.
                if (Mathf.Approximately(kvp.Value, 0f)) {
                    continue;
                }

                Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.AppendBonus(
                    bonuses,
                    Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.GetHeroArmorAttackBonus(kvp.Key),
                    filter,
                    kvp.Value,
                    side
                );
            }
        }

        // Wall defence counts only when positive and is reported as a Wall building bonus.
        if (party.WallDefence > 0) {
            Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.AppendBonus(
               bonuses,
               Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.GetBuildingAttackBonus(DictionaryInfo.BuildingType.Wall),
               filter,
               party.WallDefence,
               side
           );
        }
    }
}
