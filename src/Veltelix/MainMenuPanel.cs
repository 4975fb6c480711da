/*
 * Main menu whose background is a BackgroundControl added to the panel, holding a
 * SpacingControl(0, 14) and returned to the caller.
 */
using UnityEngine;


namespace Veltelix
{
    public class MainMenuPanel : global::MainMenuPanel
    {
        public MainMenuPanel()
        {
        }

        protected override DynamicControl CreateBackground()
        {
            DynamicControl bg = AddChild(new BackgroundControl());
            bg.AddChild(new SpacingControl(0, 14));
            return bg;
        }
    }
}
