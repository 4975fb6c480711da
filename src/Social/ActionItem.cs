/*
 * Backs a clickable action row in the "Social/ActionItem" view with a text and an icon texture,
 * and relays the view's click to the Clicked event.
 */
using EZData;
using UnityEngine;

namespace Social
{
    public class ActionItem : DynamicControl
    {
        #region Events & Delegates

        /// <summary>
        /// Raised with no arguments, so listeners know which item fired only by which instance they
        /// subscribed to.
        /// </summary>
        public event EmptyHandler Clicked;

        #endregion

        #region Constructors

        public ActionItem()
            : base("Social/ActionItem")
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

        private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
        public Property<Texture2D> IconProperty { get { return _privateIconProperty; } }
        public Texture2D Icon
        {
            get { return IconProperty.GetValue(); }
            set { IconProperty.SetValue(value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises Clicked only if something is subscribed; the null check keeps a click with no
        /// listeners from throwing NullReferenceException.
        /// </summary>
        [DCMethod]
        public void Click()
        {
            if (Clicked != null)
            {
                Clicked();
            }
        }

        #endregion
    }
}
