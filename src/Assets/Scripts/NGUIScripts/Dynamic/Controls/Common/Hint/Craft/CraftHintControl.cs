/*
 * The forge's tooltip: a HintControl shown in the craft hint's own look.
 */
using UnityEngine;

namespace Assets.Scripts.NGUIScripts.Dynamic.Controls.Common.Hint.Craft
{
    public class CraftHintControl : HintControl
    {
        public CraftHintControl(GameObject parent, int depth = 50) : base(parent, depth)
        {
        }

        protected override string ViewPrefabName
        {
            get { return "Common/CraftHintControl"; }
        }
    }
}
