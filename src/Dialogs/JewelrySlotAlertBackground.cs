/*
 * A bordered background control with a fixed preferred size of 570 by 450.
 */
using UnityEngine;

namespace Dialogs
{
    public class JewelrySlotAlertBackground : DynamicControl
    {
        public JewelrySlotAlertBackground()
            :base("EmptyControlWithBackgroundAndBorder")
        {
        }

        public override Point PreferableSize
        {
            get
            {
                return new Point(570, 450);
            }
        }

    }
}
