/*
 * Container control loaded from the "Social/Selector" prefab, with a bindable Text caption. Child
 * controls are placed under its "childs" transform.
 */
using UnityEngine;

namespace Social
{
    public class Selector: DynamicControl
    {
        public Selector()
            : base("Social/Selector")
        {
        }

        public EZData.Property<string> TextProperty { get; } = new EZData.Property<string>();

        public string Text { get { return TextProperty.GetValue();} set {TextProperty.SetValue(value);}}

        public override Transform ContentTransform
        {
            get { return Instance.transform.Find("childs"); }
        }
    }
}
