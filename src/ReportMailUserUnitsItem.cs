/*
 * Builds one unit row of a battle report mail: the unit's icon plus either a coloured "lost/total"
 * label with a loss bar, a plain remaining count, or a "lost/?" label when the reader may not know
 * the total. CreateControls picks the alliance or the ordinary rule set from Mail.IsAlliance. Each
 * rule set first checks the cases where the total is hidden and returns early, then falls through
 * to the simple or extended layout. Values passed to the constructor take priority over the unit's
 * own Total and Lost, with -1 meaning "not supplied".
 */
using System;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class ReportMailUserUnitsItem : ReportMailBattleBlock
{
    public const int HEIGHT = 166;
    protected readonly Data.UnitData _unit;
    protected readonly bool _attacker;
    protected readonly bool _unitViewIsSimple;
    /// <summary>
    /// Explicit totals from the caller; -1 means the row falls back to _unit.Total or _unit.Lost.
    /// </summary>
    protected readonly int _unitTotal;
    protected readonly int _unitLost;
    protected readonly bool _isMyUnit;
    
    /// <summary>
    /// Fill of the loss bar as lost/total in the range 0 to 1; it stays 0 whenever the total is
    /// hidden.
    /// </summary>
    readonly Property<float> _privateScrollValueProperty = new Property<float>();
    public Property<float> ScrollValueProperty
    {
        get { return _privateScrollValueProperty; }
    }
    
    public float ScrollValue
    {
        get { return ScrollValueProperty.GetValue(); }
        set { ScrollValueProperty.SetValue(value); }
    }
    
    readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }
    
    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }
    
    /// <summary>
    /// Row label text, which may carry NGUI colour tags such as "[ff1c04]...[-]".
    /// </summary>
    readonly Property<string> _privateValueProperty = new Property<string>();
    public Property<string> ValueProperty
    {
        get { return _privateValueProperty; }
    }
    
    public string Value
    {
        get { return ValueProperty.GetValue(); }
        set { ValueProperty.SetValue(value); }
    }

    /// <summary>
    /// Only ever set to true here, for the extended layout and for warehouse results; nothing in
    /// this class sets it back to false.
    /// </summary>
    readonly Property<bool> _privateExtendedViewProperty = new Property<bool>();
    public Property<bool> ExtendedViewProperty
    {
        get { return _privateExtendedViewProperty; }
    }
    
    public bool ExtendedView
    {
        get { return ExtendedViewProperty.GetValue(); }
        set { ExtendedViewProperty.SetValue(value); }
    }

    readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    public Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }
    
    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    /// <summary>
    /// Set only on the hidden-total paths, to flag a row whose explicit loss count is zero
    /// (alliance mails) or zero or less (other mails).
    /// </summary>
    readonly Property<bool> _privateUnknownTypeProperty = new Property<bool>();
    public Property<bool> UnknownTypeProperty
    {
        get { return _privateUnknownTypeProperty; }
    }

    public bool UnknownType
    {
        get { return UnknownTypeProperty.GetValue(); }
        set { UnknownTypeProperty.SetValue(value); }
    }
    
    /// <summary>
    /// A null unit selects the "UserUnitsItemEmpty" prefab, and CreateControls then leaves every
    /// property unset.
    /// </summary>
    public ReportMailUserUnitsItem(Data.UnitData unit, bool attacker, bool unitViewIsSimple, int unitTotal = -1, int unitLost = -1, bool isMyUnit = false) :
        base(unit != null ? "UserUnitsItem" : "UserUnitsItemEmpty")
    {
        _unit = unit;
        _attacker = attacker;
        _unitViewIsSimple = unitViewIsSimple;
        _unitTotal = unitTotal;
        _unitLost = unitLost;
        _isMyUnit = isMyUnit;
    }

    public void Click()
    {
        // Opens the unit details for the current city and passes _unitTotal - _unitLost as the
        // count, using the raw constructor values with no fallback to the unit data.
        PanelManager.OpenUnitDetails(CoreBase.Game.User.CurrentCityId, _unit.Id, _isMyUnit, true, false, false, _unitTotal - _unitLost);
    }

    public void PressStart()
    {
        ClickEffectEnable = true;
    }
    
    public void PressEnd()
    {
        ClickEffectEnable = false;
    }
    
    protected override void CreateControls()
    {
        // The base controls must exist before the properties are filled; an empty row stops right
        // after this call.
        base.CreateControls();

        if (_unit == null)
        {
            return;
        }

        if (Mail.IsAlliance)
        {
            AllianceBattleMail();
        }
        else
        {
            SimpleBattleMail();
        }

        SetUnitIcon();
        
        // Runs after the label, bar and icon have all been set.
        Update();
    }

    protected virtual void SetUnitIcon()
    {
        SetImage(ImageProperty, DataHelper.GetUnitIcon(_unit), false);
    }

    /// <summary>
    /// Virtual NGUI colour tags: the first colour wraps the loss count and the second wraps the
    /// total, so subclasses can recolour both parts of the label.
    /// </summary>
    protected virtual string GetFirstColor()
    {
        return "[ff1c04]";
    }
    
    protected virtual string GetSecondColor()
    {
        return "[81c422]";
    }
    
    /// <summary>
    /// Alliance rule set. When some units survived and the reader sits on a side whose totals stay
    /// hidden, it shows "lost/?". Otherwise it shows the remaining count or "lost/total".
    /// </summary>
    private void AllianceBattleMail()
    {
        // Example: _unitLost = -1 and _unit.Lost = 30 gives 30, while _unitLost = 12 gives 12.
        var unitLost = _unitLost != -1 ? _unitLost : _unit.Lost;
        // When every unit was lost the total equals the loss count and reveals nothing, so the
        // hidden branches are skipped.
        if (_unit.Total != unitLost)
        {
            // Hidden for the defender of a monster attack the attacker did not win.
            if (Battle != null && (Battle.Type == BattleMailType.AttackKingdomMonster || Battle.Type == BattleMailType.AttackNeutralMonster) &&
                Battle.ResultType != BattleResultType.AttackerWon && (!_attacker))
            {
                Value = GetFirstColor() + FormatLost(unitLost) + "[-]" +
                        GetSecondColor() + "/?[-]";

                ScrollValue = 0;
                // Uses _unitLost itself, so a -1 (not supplied) gives false here, unlike the `<=
                // 0` test in SimpleBattleMail.
                UnknownType = _unitLost == 0;
                return;
            }
            else if (Battle != null && (Battle.Type == BattleMailType.AllianceBattleStage1 || Battle.Type == BattleMailType.AllianceBattleStage2) &&
                     ((Mail.AllianceType == MessageType.AllianceBattleInvadeOpen ||
                     Mail.AllianceType == MessageType.AllianceBattleInvadeClose) && Battle.ResultType != BattleResultType.AttackerWon && (!_attacker)))
            {
                Value = GetFirstColor() + FormatLost(unitLost) + "[-]" +
                        GetSecondColor() + "/?[-]";

                ScrollValue = 0;
                UnknownType = _unitLost == 0;
                return;
            }
            else if (Battle != null && (Battle.Type == BattleMailType.AllianceBattleStage1 || Battle.Type == BattleMailType.AllianceBattleStage2) &&
                     ((Mail.AllianceType == MessageType.AllianceBattleDefenceOpen ||
                     Mail.AllianceType == MessageType.AllianceBattleDefenceClose) && Battle.ResultType != BattleResultType.AttackerWon) && (_attacker))
            {
                Value = GetFirstColor() + FormatLost(unitLost) + "[-]" +
                        GetSecondColor() + "/?[-]";

                ScrollValue = 0;
                UnknownType = _unitLost == 0;
                return;
            }
            else if (Battle != null && (Battle.Type == BattleMailType.AttackCityWithAlliance || Battle.Type == BattleMailType.TemplarBattle) &&
                     Battle.ResultType != BattleResultType.AttackerWon && (_attacker))
            {
                Value = GetFirstColor() + FormatLost(unitLost) + "[-]" +
                        GetSecondColor() + "/?[-]";

                ScrollValue = 0;
                UnknownType = _unitLost == 0;
                return;
            }
        }

        // Extended layout: only the remaining count is shown, with no loss bar.
        if (!_unitViewIsSimple)
        {
            ExtendedView = true;

            // This falls back to _unit.Lost when either _unit.Total or _unitLost is -1; the test
            // is on the unit's Total, not on _unitTotal.
            var lostCount = (_unit.Total != -1 && _unitLost != -1 ? _unitLost : _unit.Lost);
            Value = Helper.FormatNumberWithSeparator((_unitTotal != -1 ? _unitTotal : _unit.Total) - lostCount);
        }
        else
        {
            // Example: 50 lost of 200 gives "[ff1c04]50[-][81c422]/200[-]" when
            // ConvertIntNumberToString leaves 200 unchanged.
            Value = GetFirstColor() + FormatLost(unitLost) + "[-]" +
                    GetSecondColor() + "/" + Helper.ConvertIntNumberToString(_unitTotal != -1 ? _unitTotal : _unit.Total) + "[-]";

            var lostCount = _unit.Total != -1 && _unitLost != -1 ? _unitLost : _unit.Lost;
            // Example: 50 of 200 gives 0.25; a Total of 0 or less gives 0 and so avoids a division
            // by zero.
            ScrollValue = (_unit.Total > 0 ? (float) lostCount/_unit.Total : 0);
        }
    }
    
    /// <summary>
    /// Non-alliance rule set, built like AllianceBattleMail but with its own hidden cases and a
    /// warehouse-result layout.
    /// </summary>
    private void SimpleBattleMail()
    {
        var unitLost = _unitLost != -1 ? _unitLost : _unit.Lost;
        if (_unit.Total != unitLost)
        {
            if (Battle != null && (Battle.Type == BattleMailType.AttackKingdomMonster || Battle.Type == BattleMailType.AttackNeutralMonster) &&
                Battle.ResultType != BattleResultType.AttackerWon && (!_attacker))
            {
                Value = GetFirstColor() + FormatLost(unitLost) + "[-]" +
                        GetSecondColor() + "/?[-]";

                ScrollValue = 0;
                // A -1 (not supplied) loss count also counts as unknown here.
                UnknownType = _unitLost <= 0;
                return;
            }
            else if (Battle != null && Battle.Type == BattleMailType.AllianceBattleStage1 &&
                     Battle.ResultType != BattleResultType.AttackerWon && (!_attacker))
            {
                Value = GetFirstColor() + FormatLost(unitLost) + "[-]" +
                        GetSecondColor() + "/?[-]";

                ScrollValue = 0;
                UnknownType = _unitLost <= 0;
                return;
            }
            else if (Battle != null &&
                     (Battle.Type == BattleMailType.AttackCityWithAlliance || Battle.Type == BattleMailType.TemplarBattle || Battle.Type == BattleMailType.AllianceBattleStage2) &&
                     Battle.ResultType != BattleResultType.AttackerWon && (_attacker))
            {
                Value = GetFirstColor() + FormatLost(unitLost) + "[-]" +
                        GetSecondColor() + "/?[-]";

                ScrollValue = 0;
                UnknownType = _unitLost <= 0;
                return;
            }
        }

        var lostCount = 0;
        if (!_unitViewIsSimple)
        {
            ExtendedView = true;

            lostCount = _unit.Total != -1 && _unitLost != -1 ? _unitLost : _unit.Lost;
            Value = Helper.FormatNumberWithSeparator((_unitTotal != -1 ? _unitTotal : _unit.Total) - lostCount);
        }
        else
        {
            // Warehouse results show "x" and the count, with no loss bar.
            if (Mail.Type == MailType.WarehouseResult)
            {
                ExtendedView = true;
                Value = "x" + Helper.FormatNumberWithSeparator(_unitTotal != -1 ? _unitTotal : _unit.Total);
            }
            else
            {
                Value = GetFirstColor() + FormatLost(unitLost) + "[-]" +
                        GetSecondColor() + "/" + Helper.ConvertIntNumberToString(_unitTotal != -1 ? _unitTotal : _unit.Total) + "[-]";

                lostCount = _unit.Total != -1 && _unitLost != -1 ? _unitLost : _unit.Lost;
                ScrollValue = (_unit.Total > 0 ? (float) lostCount/_unit.Total : 0);
            }
        }
    }
    
    /// <summary>
    /// Counts up to 10000 are shown in full with separators, and larger ones go through
    /// ConvertIntNumberToString; for example 9500 takes the first path and 25000 the second.
    /// </summary>
    string FormatLost(int lost)
    {
        return lost <= 10000 ? Helper.FormatNumberWithSeparator(lost) : Helper.ConvertIntNumberToString(lost);
    }
}
