/*
 * Shows a captioned block of army units in rows of up to four, with a total count and an
 * empty-state text. SetUnits stores the list and redraws at once only after creation; before that,
 * CreateControls draws it. The view reads the bound caption, count, count string and content
 * position. PreferableSize passes the unit count to the size controller before the base computes
 * the size.
 */
using System.Collections.Generic;
using Data;
using EZData;
using UnityEngine;

public class CommandCenterUnitsBlock : DynamicControl
{
    #region Properties

    private readonly Property<string> _privateCaptionProperty = new Property<string>();

    private readonly Property<string> _privateUnitCountStringProperty = new Property<string>();

    private readonly Property<int> _privateUnitCountProperty = new Property<int>();

    private readonly Property<Vector3> _privateContentPositionProperty = new Property<Vector3>();

    #endregion

    #region Property wrappers

    public Property<string> CaptionProperty
    {
        get { return _privateCaptionProperty; }
    }

    public string Caption
    {
        get { return CaptionProperty.GetValue(); }
        set { CaptionProperty.SetValue(value); }
    }

    public Property<string> UnitCountStringProperty
    {
        get { return _privateUnitCountStringProperty; }
    }

    public string UnitCountString
    {
        get { return UnitCountStringProperty.GetValue(); }
        set { UnitCountStringProperty.SetValue(value); }
    }

    public Property<int> UnitCountProperty
    {
        get { return _privateUnitCountProperty; }
    }

    public int UnitCount
    {
        get { return UnitCountProperty.GetValue(); }
        set { UnitCountProperty.SetValue(value); }
    }

    public Property<Vector3> ContentPositionProperty
    {
        get { return _privateContentPositionProperty; }
    }

    public Vector3 ContentPosition
    {
        get { return ContentPositionProperty.GetValue(); }
        set { ContentPositionProperty.SetValue(value); }
    }

    public override Transform ContentTransform
    {
        // Children are placed under "units/content" in the view instance.
        get { return Instance.transform.Find("units/content"); }
    }

    public override Point PreferableSize
    {
        get
        {
            // Set before the base size is computed, so the size follows the latest count.
            _preferableSizeController.SetParameter("unitCount", UnitCount);

            return base.PreferableSize;
        }
    }

    #endregion

    #region Actions

    private List<ArmyBaseBlock.UnitData> _units;
    private readonly bool _showDetails;
    private readonly bool _isMyUnit;
    private readonly bool _isDismissal;

    /// <summary>
    /// Before creation the list is only stored; CreateControls draws it later.
    /// </summary>
    public void SetUnits(List<ArmyBaseBlock.UnitData> units)
    {
        _units = units;
        if (!IsCreated) return;

        UpdateUnits();
    }

    protected virtual void UpdateUnits()
    {
        // A null list leaves the current children; an empty list clears them and shows the
        // no-forces text.
        if (_units == null) return;

        LockUpdate(true);

        // All children are rebuilt while layout updates are locked; the lock is released at the
        // end.
        CleanChilds();

        // - Layout can adding 4 units
        int totalCount = 0;
        DynamicControl currentLayout = null;
        foreach (var unit in _units)
        {
            // Starts a new row when none exists or the current one already holds four units.
            // Example: six units with counts above zero give rows of four and two, with a 10-high
            // gap between them.
            if (currentLayout == null || currentLayout.GetChildsCount<ArmyUnit>() > 3)
            {
                if (currentLayout != null) AddChild(new SpacingControl(1, 10));
                
                currentLayout = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
                AddChild(currentLayout);
            }

            // A gap goes before every child but the first in a row; a zero-count entry still adds
            // its gap but no unit.
            if (currentLayout.ChildCount > 0) currentLayout.AddChild(new SpacingControl(2, 1));

            if (unit.Count > 0)
            {
                
                currentLayout.AddChild(IoCSetup.Resolve<ArmyUnit>(unit, ArmyUnit.UnitCounterType.Default, _showDetails, _isMyUnit, _isDismissal));
            }

            // The total includes entries that were not drawn.
            totalCount += unit.Count;
        }

        UnitCount = totalCount;
        UnitCountString = Helper.FormatNumberWithSeparator(UnitCount);

        // Content is shifted to -111 when there are units and to -55 when empty.
        ContentPosition = new Vector3(0, totalCount > 0 ? -111 : -55, 0);

        if (totalCount == 0)
        {
            AddChild(new SimpleTextBlock(Language.CommandCenter_Dialog.NoForces));
        }
        LockUpdate(false);
    }

    #endregion

    public CommandCenterUnitsBlock(string caption, bool showDetails = false, bool isMyUnit = false, bool isDismissal = false) :
        base("BuildingsPanel/CommandCenter/Units/Units")
    {
        Caption = caption;
        _showDetails = showDetails;
        _isMyUnit = isMyUnit;
        _isDismissal = isDismissal;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        UpdateUnits();
    }
}
