/*
 * A shop item for gem removal that records the material class of the item being worked on. On
 * creation it sets a warning state when that class is above the item's highest allowed class. Its
 * use button shows only when the user owns at least one of the item.
 */
using EZData;
using UnityEngine;

namespace Dialogs
{
    internal class JewerlyExtractionShopItem : ShopItem
    {
        /// <summary>
        /// State value used for the warning case; the normal state is 1.
        /// </summary>
        public const int JEWEL_WARNING = 5;

        private readonly EZData.Property<bool> _privateUseWarningVisibleProperty =
                new EZData.Property<bool>();

        private MaterialClassType _classType;

        public JewerlyExtractionShopItem(MaterialClassType classType)
            : base("JewelGameItem")
        {
            _classType = classType;
        }

        /// <summary>
        /// Exposed as a bindable property so the view can show or hide the use warning.
        /// </summary>
        public EZData.Property<bool> UseWarningVisibleProperty
        {
            get { return _privateUseWarningVisibleProperty; }
        }

        public bool UseWarningVisible
        {
            get { return UseWarningVisibleProperty.GetValue(); }
            set { UseWarningVisibleProperty.SetValue(value); }
        }

        protected override void UpdateData()
        {
            base.UpdateData();
            // Needs a non-null Item; UpdateUserData checks only the count.
            UseButtonVisible = Item != null && Count > 0;
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            
            // Compares the numeric values of the enums: with class 3 and maximum 2, State becomes
            // 5.
            if ((int)_classType > (int)Item.MaxMaterialClassType)
            {
                State = JEWEL_WARNING;    
            }
            else
            {
                State = 1;
            }

        }

        protected override void UpdateUserData()
        {
            base.UpdateUserData();
            UseButtonVisible = Count > 0;
        }
    }
}
