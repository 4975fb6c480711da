/*
 * Up panel variant with a fixed hide position and its own home-visibility box.
 */
using UnityEngine;


namespace Veltelix
{
    public class UpPanel : global::UpPanel
    {
        public UpPanel()
        {
        }

        protected override Vector3 GetHidePosition()
        {
            return new Vector3(-384, 54, 0);
        }

        /// <summary>
        /// The bounds are strict: (0.5, -1.5) counts as visible, (0, 1) does not.
        /// </summary>
        protected override bool IsHomeVisible(Vector2 globalCityPoint)
        {
            return
                globalCityPoint.x < 1 &&
                globalCityPoint.x > -1 &&
                globalCityPoint.y < 1 &&
                globalCityPoint.y > -2;
        }

        /// <summary>
        /// Stops any running hide animation first, so repeated calls leave only one running.
        /// </summary>
        protected override void RunHideDistanceAnimation()
        {
            if(_hideDistanceCoroutine != null)
                PanelManager.Instance.StopCoroutine(_hideDistanceCoroutine);

            PanelManager.Instance.StartCoroutine(_hideDistanceCoroutine = HideDistanceCoroutine());
        }
    }
}
