/*
 * Two small cheat-panel controls: a vertically laid out Background and a captioned Button that
 * reports its clicks.
 */
using EZData;
using UnityEngine;

namespace CheatsGuiControls
{
    #region Background

    public class Background : CheatsPanelControl
    {
        public Background()
            : base("Background")
        {
        }

        protected override void CreateControls()
        {
            // Set before the base call, so the layout type is already in place when the base
            // method runs.
            _layoutType = LayoutType.Vertical;
            
            base.CreateControls();
        }
    }

    #endregion

    #region Button

    public class Button : CheatsPanelControl
    {
        public Button(string caption, string prefabName = "Button")
            : base(prefabName)
        {
            Caption = caption;
            // Every button gets a minimum height of 50, whichever prefab name is passed.
            MinimalSize.Y = 50;
        }


        public event ParameterHandler<Button> Clicked;
        private readonly Property<string> _privateCaptionProperty = new Property<string>();
        public Property<string> CaptionProperty
        {
            get { return this._privateCaptionProperty; }
        }

        public string Caption
        {
            get
            {
                return this.CaptionProperty.GetValue();
            }

            set
            {
                this.CaptionProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Raises Clicked with this button as the argument; with no subscribers, the click does
        /// nothing.
        /// </summary>
        public void Click()
        {
            if (Clicked != null)
                Clicked(this);
        }
    }

    #endregion
}
