/*
 * The Hero tab of the PalaceWarrior's building panel (and of the player's own card): the hero's
 * equipment block with its slots, bars and buttons.
 */
using JetBrains.Annotations;

[UsedImplicitly]
public class HeroContent : DynamicControl
{
    public HeroContent() : base("EmptyControlWithBackground") { }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleWidth = IsFlexibleHeight = true;
        AddChild(new VBorderSpacingControl(16));
        AddChild<HeroEquipmentBlock>();
        AddChild(new VBottomBorderSpacingControl(12));
    }
}
