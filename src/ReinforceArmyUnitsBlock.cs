/*
 * Shows only the units of a reinforcement: it uses the units-only prefab, always hides the hero
 * and takes its size from the inherited size controller.
 */
using Data;
using static Language;
using Helper = Client.Utils.Helper;
using Utils = Client.Utils;

internal class ReinforceArmyUnitsBlock : ReinforceArmyBlock
{
    public ReinforceArmyUnitsBlock(ReinforceData reinforce)
        : base(reinforce, false, "Common/ArmyUnitsBlock")
    {
    }

    public override Point PreferableSize
    {
        get
        {
            return _preferableSizeController.GetSize(this);
        }
    }
}
