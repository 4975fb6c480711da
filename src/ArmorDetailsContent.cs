/*
 * Builds an armor details panel with fixed controls on top, then a scroll, then bottom spacing.
 * The scroll holds a warning slot, the description, a jewel block and the bonus block. The warning
 * slot is an empty container created up front, so AddWarning and RemoveWarning can fill and empty
 * it without reordering the scroll.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Data;
using UnityEngine;

public class ArmorDetailsContent : DynamicControl
{
    public ArmorDetailsContent(string prefab = "EmptyControlWithBackground") : base(prefab)
    {
        _layoutType = LayoutType.Vertical;
    }

    protected Scroll _scroll;

    /// <summary>
    /// Блок в верху с предупреждением, что запчасть в эрморе надо отключить перед улучшением
    /// </summary>
    private ArmorEquipedWarningBlock _warning;
    private DynamicControl _warningContainer;

    public void AddWarning()
    {
        // Needs CreateControls to have run, since _warningContainer is only created there. Each
        // call adds a new block and replaces the _warning reference, while RemoveWarning clears
        // every child of the container.
        _warningContainer.AddChild(_warning = new ArmorEquipedWarningBlock());
        _warningContainer.Update();
    }

    public void RemoveWarning()
    {
        if (_warning != null)
        {
            _warning.Clean();
            _warning = null;

            _warningContainer.CleanChilds();
            // Setting the container's rect to zero before the update lets the layout close the
            // space the warning took.
            _warningContainer.SetRect(0, 0);

            Update();
        }
    }

    #region Control implementation

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;

        _scroll = new Scroll();
        _warningContainer = new DynamicControl();

		// The order of these calls fixes the vertical order of children: top controls, scroll,
		// bottom spacing.
		AddTopControls();
        AddChild(_scroll);
        AddBottomSpacing();
        _scroll.AddChild(_warningContainer);

        _scroll.AddChild(IoCSetup.Resolve<ArmorDescriptionBlock>());

        AddJewelBlock();

        _scroll.AddChild(new ArmorBonusBlock());

        UpdateControls();
    }

    #endregion

    /// <summary>
    /// Subclasses override these hooks to change the jewel area and borders; by default the jewel
    /// block sits between two 5-unit spacers.
    /// </summary>
    protected virtual void AddJewelBlock()
    {
        _scroll.AddChild(new VBorderSpacingControl(5));
        _scroll.AddChild(new ArmorJewelBlock());
        _scroll.AddChild(new VBorderSpacingControl(5));
    }

    protected virtual void AddBottomSpacing()
    {
        AddChild(new VBottomBorderSpacingControl(12));
    }

    protected virtual void AddTopControls()
    {
        AddChild(new VBorderSpacingControl(11));
        AddChild(new DynamicControl());
    }
}
