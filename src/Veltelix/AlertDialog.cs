/*
 * Holds layout constants for alert content and defines a Veltelix alert dialog with a fixed width
 * of 565 and a height chosen from its data.
 */
using UnityEngine;

namespace Veltelix
{
    public class AlertContentElementsConst
    {
        public static readonly Vector3 YesButtonPosition    =   new Vector3(-125f, -5f);
        public static readonly Vector3 NoButtonPosition     =   new Vector3(126f, -5f);

        public static readonly int RegularTextHeight        =   146;
        public static readonly int LargeAlertHeightShift    =   183;

        /// <summary>
        /// A bare hex color string, without the square brackets used by the tag constants
        /// elsewhere.
        /// </summary>
        public const string InformationTextColor        =   "DCA563";
    }

    public class AlertDialog : global::AlertDialog
    {
        public AlertDialog() : base() { }

        public override Point PreferableSize
        {
            get { return new Point(565, base.PreferableSize.Y); }
        }

        protected override int DialogHeight
        {
            get
            {
                // The checks run in order. A "point" entry gives 490, otherwise a non-zero
                // "dignityId" gives 620, and anything else gives 530.
                if (Data.Get<Point>("point") != null)
                    return 490;
                else if (Data.Get<Braredex.Vikings.Server.API.Dictionary.DignityId>("dignityId") != 0)
                    return 620;

                return 530;
            }
        }

        /// <summary>
        /// Spacing of 11 goes before a warning, and none after it.
        /// </summary>
        protected override void WarningPreSpacing(DynamicControl control)
        {
            control.AddChild(new VBorderSpacingControl(11));
        }

        protected override void WarningPostSpacing(DynamicControl control)
        {
        }
    }
}
