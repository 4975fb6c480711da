/*
 * Represents one selectable hero skin tile built from the "Hero/SkinItem" prefab, with a bindable
 * icon, selection flag and press-effect flag. The constructor starts loading the skin's icon into
 * IconProperty and keeps the click handler. Click forwards this item to that handler, and
 * PressStart and PressEnd toggle the click effect.
 */
using EZData;

public class SkinItem : DynamicControl {
	private readonly ParameterHandler<SkinItem> _clickeHandler;

	public SkinItem(DictionaryInfo.HeroSkin skin, ParameterHandler<SkinItem> clickedHandler) : base("Hero/SkinItem") {
		Skin = skin;
		_clickeHandler = clickedHandler;
		var imageUrl = skin.Icon;

		// The icon is loaded asynchronously through SetImage into the bound property, not assigned
		// directly.
		SetImage(IconProperty, imageUrl, false);
	}


	private readonly Property<UnityEngine.Texture2D> _privateIconProperty = new Property<UnityEngine.Texture2D>();
	public Property<UnityEngine.Texture2D> IconProperty {
		get { return _privateIconProperty; }
	}

	public UnityEngine.Texture2D Icon {
		get { return IconProperty.GetValue(); }
		set { IconProperty.SetValue(value); }
	}


	private readonly Property<bool> _privateIsSelectedProperty = new Property<bool>();
	public Property<bool> IsSelectedProperty {
		get { return _privateIsSelectedProperty; }
	}

	public bool IsSelected {
		get { return IsSelectedProperty.GetValue(); }
		set { IsSelectedProperty.SetValue(value); }
	}


	private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
	public Property<bool> ClickEffectEnableProperty {
		get { return _privateClickEffectEnableProperty; }
	}
	public bool ClickEffectEnable {
		get { return ClickEffectEnableProperty.GetValue(); }
		set { ClickEffectEnableProperty.SetValue(value); }
	}


	/// <summary>
	/// With no handler the click is ignored and no sound plays. Otherwise the handler runs before
	/// the sound.
	/// </summary>
	public void Click() {
		if (_clickeHandler == null) return;

		_clickeHandler(this);
		SoundManager.Instance.PlaySoundByName("click_base");
	}

	public void PressStart() {
		ClickEffectEnable = true;
	}

	public void PressEnd() {
		ClickEffectEnable = false;
	}

	/// <summary>
	/// Set only by the constructor, so it always holds the skin this tile was built for.
	/// </summary>
	public DictionaryInfo.HeroSkin Skin {
		get;
		private set;
	}
}
