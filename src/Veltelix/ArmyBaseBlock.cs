/*
 * Layout constants for the army base block, and a helper that computes the block's preferred size
 * from its content bounds.
 */
using UnityEngine;

namespace Veltelix
{
    public class ArmyBaseBlockConst
    {
        public const int CollumnsCount = 4;

        public const int HeroHeight = 266;
        public const int NoHeroHeight = 151;
    }

    public class ArmyBaseBlockHelper : IArmyBaseBlockHelper
    {
        public Point GetPreferableSize(ArmyBaseBlock block)
        {
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(block.ContentTransform);
            // Width is fixed at 740; for example, content 300 high with a 266 hero block gives a
            // height of 716.
            var preferableSize = new Point(Mathf.RoundToInt(740), Mathf.RoundToInt(bounds.size.y + 150 + block.HeroBlockHeight));
            return preferableSize;
        }
    }
}
