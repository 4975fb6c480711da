/*
 * Builds the scrolling body of the enemy armor details: a scroll with spacing above and below it,
 * holding the description block, the jewel block and the bonus block in that order. The protected
 * virtual methods are hooks that a subclass can override to add a top border or to change the
 * spacing and the jewel section.
 */
using UnityEngine;

public class EnemyArmorDetailsContent : DynamicControl
{
    private Scroll _scroll;

    public EnemyArmorDetailsContent()
        : base("EmptyControlWithBackground")
    {
        _layoutType = LayoutType.Vertical;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        AddTopBorderControl();

        _scroll = new Scroll();
        AddUpSpacing();
        AddChild(_scroll);
        AddUpSpacing();

        _scroll.AddChild(IoCSetup.Resolve<EnemyArmorDescriptionBlock>());

        AddJewelBlock();

        _scroll.AddChild(new ArmorBonusBlock());
        UpdateControls();
    }

    protected virtual void AddTopBorderControl()
    {
    }

    protected virtual void AddUpSpacing()
    {
        AddChild(new VBottomBorderSpacingControl(12));
    }

    protected virtual void AddJewelBlock()
    {
        _scroll.AddChild(new VBorderSpacingControl(5));
        _scroll.AddChild(new EnemyArmorJewelBlock());
        _scroll.AddChild(new VBorderSpacingControl(5));
    }
}
