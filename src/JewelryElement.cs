/*
 * A selectable jewel tile in the jewel list, showing one stack's icon, class background, colored
 * class marker, name and formatted count. The constructor sets the images it can, using the jewel
 * dictionary and the class value. CreateControls routes the prefab's forwarded UI events to the
 * parent and fills the text. A click plays a sound and raises OnClickEvent with the stack's type,
 * class and count.
 */
using EZData;

using UnityEngine;

	public class JewelryElement : DynamicControl
	{
		/// <summary>
		/// Read only in CreateControls to pick the name color, so it must be set before the
		/// controls are created.
		/// </summary>
		public bool Enable = true;
		
		public delegate void OnClick(int type, MaterialClassType classType, int count);

		/// <summary>
		/// Raised on every MaterialClick. The owner must subscribe before a click can arrive.
		/// </summary>
		public event OnClick OnClickEvent;

		private readonly string _name;
		private readonly int _type;
		private readonly MaterialClassType _classType;
        private readonly int _count;
        private UISprite _classSprite;

        private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();
        private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();
        private readonly EZData.Property<int> _privateQualityProperty = new EZData.Property<int>();
        private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();
        private readonly EZData.Property<Texture2D> _privateMaterialClassProperty = new EZData.Property<Texture2D>();
        private readonly EZData.Property<bool> _privateSelectedProperty = new EZData.Property<bool>();

		/// <summary>
		/// type is a jewel dictionary key and count is the stack size shown on the tile.
		/// </summary>
		public JewelryElement(MaterialClassType classType, int type, string name, int count)
			: base("BuildingsPanel/Jewelry/Combination/JewelTile")
		{
			_type = type;
			_classType = classType;
			_name = name;
            _count = count;

			// Simple-class jewels get no class background texture.
			if (classType != MaterialClassType.Simple)
			{
                SetImageFromResource(MaterialClassProperty, "materialClassBackground/material_background" + (int)classType, false);
			}

            // Unknown jewel types and empty icon names leave the image unset rather than failing.
            if (CoreBase.Game.Dictionary.Jewels.ContainsKey(type))
			{
			    string image = CoreBase.Game.Dictionary.Jewels[type].GetIconByLevel((int)_classType);
			    if (!string.IsNullOrEmpty(image))
			    {
                    SetImage(ImageProperty, image, false);
			    }
			}
		}

        #region Properties

        public Property<string> CountProperty
        {
            get { return _privateCountProperty; }
        }

        public string Count
        {
            get { return CountProperty.GetValue(); }
            set { CountProperty.SetValue(value); }
        }

        public Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }

        public string Name
        {
            get { return NameProperty.GetValue(); }
            set { NameProperty.SetValue(value); }
        }

        public Property<int> QualityProperty
        {
            get { return _privateQualityProperty; }
        }

        public int Quality
        {
            get { return QualityProperty.GetValue(); }
            set { QualityProperty.SetValue(value); }
        }

        public Property<Texture2D> ImageProperty
        {
            get { return _privateImageProperty; }
        }

        public Texture2D Image
        {
            get { return ImageProperty.GetValue(); }
            set { ImageProperty.SetValue(value); }
        }

        public Property<Texture2D> MaterialClassProperty
        {
            get { return _privateMaterialClassProperty; }
        }

        public Texture2D MaterialClass
        {
            get { return MaterialClassProperty.GetValue(); }
            set { MaterialClassProperty.SetValue(value); }
        }

        public Property<bool> SelectedProperty
        {
            get { return _privateSelectedProperty; }
        }

        public bool Selected
        {
            get { return SelectedProperty.GetValue(); }
            set { SelectedProperty.SetValue(value); }
        }

        #endregion

		public void MaterialClick()
		{
			SoundManager.Instance.PlaySoundByName("tap_material");
			// Passes on the values fixed at construction, not the current bound properties.
			OnClickEvent(_type, _classType, _count);
			return;
		}

		protected override void CreateControls()
		{
		    base.CreateControls();

            // When the prefab carries UIForwardEvents, its events are sent to the parent's game
            // object. This dereferences Parent, so the tile must already be attached as a child.
            UIForwardEvents fe = this.Instance.GetComponent(typeof(UIForwardEvents)) as UIForwardEvents;
		    if (fe != null)
            {
                fe.target = Parent.Instance.gameObject;
            }

			// The class marker must exist under "MaterialClass" in the prefab. Its tint comes from
			// the class's hex color.
			_classSprite = Instance.transform.Find("MaterialClass").GetComponent<UISprite>();

			Color color;
			NguiColorBinding.HexToColor(DataHelper.GetMaterialClassTypeColor(_classType), out color);
			_classSprite.color = color;

            Count = Helper.FormatNumberWithSeparator(_count, 0);
            // The name gets one color tag when Enable is true and a different one when it is
            // false.
            Name = (Enable ? "[7D7D7D]" : "[FF0000]") + _name;
		}
	}
