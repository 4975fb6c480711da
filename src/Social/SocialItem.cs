/*
 * Bindable view of one social network. Its name, icon, button text, description and state flags
 * are EZData properties for the "Social/SocialItem" prefab. Click raises Clicked with the item
 * itself, so a listening panel knows which network was chosen.
 */
using Data;
using UnityEngine;

namespace Social
{
    public class SocialItem: DynamicControl
    {
        public event ParameterHandler<SocialItem> Clicked;

        public SocialItem(Data.SocialNetwork social)
            : base("Social/SocialItem")
        {
            // Social is set before SocialName because the name is read from it. A new item starts
            // with its description visible and its button enabled.
            Social = social;
            SocialName = Social.Name;
            DescriptionVisible = true;
            SetImageFromResource(IconProperty, social.ImagePath, false, false);
            ButtonEnabled = true;
        }
        
        public EZData.Property<bool> ActiveProperty { get; } = new EZData.Property<bool>();

        public bool Active { get { return ActiveProperty.GetValue();} set { ActiveProperty.SetValue(value);}}

        public EZData.Property<string> ButtonTextProperty { get; } = new EZData.Property<string>();

        public string ButtonText { get { return ButtonTextProperty.GetValue(); } set { ButtonTextProperty.SetValue(value);}}

        public EZData.Property<string> SocialNameProperty { get; } = new EZData.Property<string>();

        public string SocialName { get { return SocialNameProperty.GetValue();} set { SocialNameProperty.SetValue(value);}}

        public EZData.Property<string> DescriptionProperty { get; } = new EZData.Property<string>();

        public string Description { get { return DescriptionProperty.GetValue(); } set { DescriptionProperty.SetValue(value);}}


        public EZData.Property<bool> DescriptionVisibleProperty { get; } = new EZData.Property<bool>();

        public bool DescriptionVisible
        {
            get { return DescriptionVisibleProperty.GetValue(); }
            set
            {
                DescriptionVisibleProperty.SetValue(value);
                // Each set also moves the button: to y -373 when the description is visible and to
                // y -290 when hidden. Every set resets x to 0.
                ButtonPosition = new Vector3(0, value ? -373 : -290);
            }
        }

        public EZData.Property<Vector3> ButtonPositionProperty { get; } = new EZData.Property<Vector3>();

        public Vector3 ButtonPosition { get { return ButtonPositionProperty.GetValue(); } set { ButtonPositionProperty.SetValue(value);}}

        public EZData.Property<Texture2D> IconProperty { get; } = new EZData.Property<Texture2D>();

        public Texture2D Icon { get { return IconProperty.GetValue(); } set { IconProperty.SetValue(value); }}

        public EZData.Property<bool> ButtonEnabledProperty { get; } = new EZData.Property<bool>();

        public bool ButtonEnabled { get { return ButtonEnabledProperty.GetValue();} set { ButtonEnabledProperty.SetValue(value);}}

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void Click()
        {
            if(Clicked != null)
                Clicked(this);
        }

        public Data.SocialNetwork Social { get; private set; }
    }
}
