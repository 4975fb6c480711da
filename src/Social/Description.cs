/*
 * Shows a block of social-panel text bound to the "Social/Description" view and reports its height
 * so the layout can fit wrapped text.
 */
using EZData;

namespace Social
{
    public class Description : DynamicControl
    {
        #region Constructors

        public Description()
            : base("Social/Description")
        {
        }

        #endregion

        #region Properties

        private readonly Property<string> _privateTextProperty = new Property<string>();
        public Property<string> TextProperty { get { return _privateTextProperty; } }
        public string Text
        {
            get { return TextProperty.GetValue(); }
            set { TextProperty.SetValue(value); }
        }

        #endregion

        public override Assets.Scripts.NGUIScripts.Helpers.Point PreferableSize
        {
            get
            {
                // Both the view instance and the size controller must exist; before the view is
                // built, the base size is returned without the labelHeight parameter.
                if (Instance && _preferableSizeController)
                {
                    var label = Instance.transform.Find("Label").GetComponent<UILabelBase>();
                    if (label)
                    {
                        var view = label.GetComponent<UILabelBase>();
                        if (view)
                        {
                            // Feeds the label's local height, truncated to int, e.g. 48.6 becomes
                            // 48, as labelHeight before the base size is read.
                            _preferableSizeController.SetParameter("labelHeight", (int)label.localSize.y);
                        }
                    }
                }
                return base.PreferableSize;
            }
        }
    }
}
