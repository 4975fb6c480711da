/*
 * Sets an item's Background child widget to 9 units shorter than the control's own widget, and
 * does nothing when the child or its widget is missing.
 */
using UnityEngine;

namespace Veltelix
{
    public class BaseItemHelper : IBaseItemHelper
    {
        public void RectChange(DynamicControl control)
        {
            Transform frameTransform = control.Instance.transform.Find("Background");
            if (!frameTransform)
                return;

            UIWidget widget = frameTransform.GetComponent<UIWidget>();
            if (!widget)
                return;

            widget.height = control.UIWidget.height - 9;
        }
    }
}
