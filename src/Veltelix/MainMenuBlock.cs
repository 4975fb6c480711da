/*
 * Sets main menu spacing, using SpacingControl(40, 10) for horizontal spacing and
 * SpacingControl(8, 2) for item spacing.
 */
using UnityEngine;

namespace Veltelix
{
    public class MainMenuBlock : global::MainMenuBlock
    {
        public MainMenuBlock()
        {
        }

        protected override void AddHorizontalSpacing(DynamicControl control)
        {
            control.AddChild(new SpacingControl(40, 10));
        }

        protected override void AddItemSpacing(DynamicControl control)
        {
            control.AddChild(new SpacingControl(8, 2));
        }
    }
}
