/*
 * AddTopBorder adds nothing here, so the background gets no top border.
 */
using UnityEngine;

namespace Veltelix
{
    public class RequirementItemPanelHelper : IRequirementItemPanelHelper
    {
        public RequirementItemPanelHelper()
        {
        }

        public void AddTopBorder(DynamicControl bg)
        {
        }
    }
}
