/*
 * Makes a research scroll Target follow its Origin. On each Update it moves the target by one
 * eighth of the origin's drag amount. Awake and Start do nothing.
 */
using UnityEngine;

namespace Veltelix
{
    public class ResearchScrollControlHelper : IResearchScrollControlHelper
    {
        /// <summary>
        /// Starts at (1, 1), so the first Update pushes the origin's value unless that value is
        /// exactly (1, 1).
        /// </summary>
        private Vector2 oldDragAmount = Vector2.one;

        public ResearchScrollControlHelper()
        {

        }

        public void Awake(ResearchScrollControl control)
        {

        }

        public void Start(ResearchScrollControl control)
        {

        }

        public void Update(ResearchScrollControl control)
        {
            if (control.Target == null || control.Origin == null)
            {
                return;
            }

            // A target with zero height has its bounds reset and its drag amount set to (1, 1)
            // before syncing.
            if (Mathf.Approximately(control.Target.bounds.size.y, 0f))
            {
                control.Target.ResetBounds();
                control.Target.SetDragAmount(1f, 1f, false);
            }

            Vector2 currentDragAmount   =   control.Origin.GetDragAmount();

            // Only changes are pushed. An origin at (0.8, 0.4) sets the target to (0.1, 0.05).
            if (currentDragAmount != oldDragAmount)
            {
                oldDragAmount   =   currentDragAmount;
                control.Target.SetDragAmount(currentDragAmount.x / 8f, currentDragAmount.y / 8f, false);
            }
        }
    }
}
