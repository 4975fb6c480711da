/*
 * Shows one alliance role as a list entry built from the AlliancePanel/AllianceRoleListControl
 * prefab. Caption, icon and a numeric role value are exposed as bindable EZData properties.
 */
using EZData;
using Braredex.Vikings.Server.API;

public class AllianceRoleListControl : DynamicControl
    {
        private readonly Property<string> _privateCaptionProperty = new Property<string>();
        public Property<string> CaptionProperty
        {
            get { return _privateCaptionProperty; }
        }
        public string Caption
        {
            get
            {
                return CaptionProperty.GetValue();
            }
            set
            {
                CaptionProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateIconProperty = new Property<string>();
        public Property<string> IconProperty
        {
            get { return _privateIconProperty; }
        }
        public string Icon
        {
            get
            {
                return IconProperty.GetValue();
            }
            set
            {
                IconProperty.SetValue(value);
            }
        }

        private readonly Property<int> _privateRoleValueProperty = new Property<int>();
        public Property<int> RoleValueProperty
        {
            get { return _privateRoleValueProperty; }
        }
        public int RoleValue
        {
            get
            {
                return RoleValueProperty.GetValue();
            }
            set
            {
                RoleValueProperty.SetValue(value);
            }
        }

        /// <summary>
        /// The rank's integer value does two jobs. It indexes the localized plural position names
        /// and it also becomes RoleValue, so the localized array needs an entry for every rank
        /// passed in. For example, a rank with value 2 gets Positions_Plural[2] as its caption and
        /// 2 as RoleValue. Icon is not set by this constructor.
        /// </summary>
        public AllianceRoleListControl(AllianceMemberRoleType rank)
            : base("AlliancePanel/AllianceRoleListControl")
        {          
            Caption = (string)Language.Alliance_PlayerIn_Dialog.Positions_Plural[(int)rank];
            RoleValue = (int)rank;    
        }
}
