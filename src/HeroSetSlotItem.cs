/*
 * One equipment slot of a hero set, showing the set's armor for SlotId with its icon and
 * material-class background. It is marked red when that armor is in neither the user's store nor
 * on the hero, and yellow when its key is found only with other jewelries. Init must come first
 * and fixes the set id; UpdateData does nothing before it. HeroSetInfoBlock reads MarkerIsEnabled
 * after each UpdateData to decide its buttons, and a click opens the set armor panel for this
 * slot's armor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HeroSetSlotItem : NguiCommandBinding
{
	#region Public fields
	public ProtectionType ProtectionType;
	public int SlotId;
	public UISprite ItemImage;
	public GameObject ItemIconBack;
	public UITexture ClassType;
	public UITexture Icon;
	public GameObject MarkerYellow;
	public GameObject MarkerRed;
	public GameObject Effect;
	#endregion

	#region Public properties
	public bool MarkerIsEnabled
	{
		get
		{
			return _isRed || _isYellow;
		}
	}
	#endregion

	#region Public methods

	/// <summary>
	/// Only the first call counts; later calls keep the first set id.
	/// </summary>
	public void Init(int setId)
	{
		if(_inited)
		{
			return;
		}
		_inited = true;
		_setId = setId;
	}

	public void UpdateData(List<Data.ArmorData> allArmors)
	{
		if(!_inited)
		{
			return;
		}

		// A class-background load still running from the previous refresh is stopped, so it cannot
		// overwrite the new image.
		if(_classTypeCroutine != null)
		{
			PanelManager.Instance.StopCoroutine(_classTypeCroutine);
		}
		Icon.mainTexture = null;
		ClassType.mainTexture = null;
		_armorData = GetWearedArmor(SlotId);
		if (_armorData != null)
		{
			ItemIconBack.SetActive(false);
			UpdateIcon(_armorData.Id);
			UpdateTClassType(_armorData.ClassType);
		}
		else
		{
			// In an empty slot the placeholder back is shown and no icon is loaded.
			ItemIconBack.SetActive(true);
		}

		InitMarkers(allArmors);
	}

	void UpdateIcon(int armorId)
	{
		if (Icon == null)
		{
			return;
		}
		var iconUrl = CoreBase.Game.Dictionary.Armors[armorId].IconURL;
		// Any previous wait animation is stopped before a new one starts. The callback stops it
		// again and clears it when the texture arrives.
		ImageWaitAnimationHelper.StopAnimation(_waitAnimation);
		_waitAnimation = ImageWaitAnimationHelper.StartAnimation(Icon, Vector2.zero);
		Bundles.Textures.Load(new LoadWaiter<Texture2D>
		{
			Preload = false,
			sender = this,
			Callback = (tex) =>
			{
				ImageWaitAnimationHelper.StopAnimation(_waitAnimation);
				_waitAnimation = null;
				Icon.mainTexture = tex;
			}
		}, iconUrl);
	}

	void UpdateTClassType(MaterialClassType classType)
	{
		if (ClassType == null)
		{
			return;
		}

		// The enum's integer value is appended to the resource name, so each MaterialClassType
		// needs a matching texture.
		var classTypeUrl = "materialClassBackground/material_background" + (int)classType;
		if (_classTypeCroutine != null)
		{
			PanelManager.Instance.StopCoroutine(_classTypeCroutine);
		}
		_classTypeCroutine = SetImageFromResourceCoroutine(ClassType, classTypeUrl);
		PanelManager.Instance.StartCoroutine(_classTypeCroutine);
	}

	/// <summary>
	/// Example for a set armor with key K and jewelries J. A pool entry K/J clears yellow and stops
	/// the search. K entries with only other jewelries leave yellow set. No K entry at all sets
	/// red, which also fades the icon and background to half alpha.
	/// </summary>
	void InitMarkers(List<Data.ArmorData> allArmors)
	{
		_isYellow = false;
		_isRed = false;
		Icon.alpha = 1;
		ClassType.alpha = 1;

		MarkerRed.SetActive(false);
		MarkerYellow.SetActive(false);
		_armorData = GetWearedArmor(SlotId);
		if (_armorData == null)
		{
			return;
		}
		Data.ArmorData setArmor = null;
		for (int i = 0; i < allArmors.Count; i++)
		{
			var d = allArmors[i];
			if (d.StringKey.Equals(_armorData.StringKey))
			{
				setArmor = d;
				if (d.StringKeyJewelries.Equals(_armorData.StringKeyJewelries))
				{
					_isYellow = false;
					break;
				}
				_isYellow = true;
			}
		}
		if (setArmor == null)
		{
			_isRed = true;
		}

		if(_isRed)
		{
			MarkerRed.SetActive(true);
			Icon.alpha = 0.5f;
			ClassType.alpha = 0.5f;
		}
		else if(_isYellow)
		{
			MarkerYellow.SetActive(true);
		}
	}
	#endregion

	#region Private methods

	/// <summary>
	/// Stops the class-background coroutine, which runs on PanelManager's instance rather than on
	/// this component.
	/// </summary>
	void OnDestroy()
	{
		if (_classTypeCroutine != null)
		{
			PanelManager.Instance.StopCoroutine(_classTypeCroutine);
			_classTypeCroutine = null;
		}
		_armorData = null;
	}

	#endregion

	#region Event handlers

	void OnClick()
	{
		var protectionType = GetProtectionTypeBySlotId(SlotId);

		// The slot counts as empty only when the set has no armor of this slot's protection type
		// and no armor at this SlotId. Even when it is not empty, the panel opens only if an armor
		// sits at this SlotId.
		bool isEmpty = true;
		var setArmors = CoreBase.Game.User.CurrentCity.Hero.Sets[_setId].Armors;
		for (int i = 0; i < setArmors.Count; i++)
		{
			var armor = setArmors[i];
			if(!CoreBase.Game.Dictionary.Armors.ContainsKey(armor.Id))
			{
				continue;
			}
			var armorDict = CoreBase.Game.Dictionary.Armors[armor.Id];
			if (armorDict.ProtectionType == protectionType)
			{
				isEmpty = false;
				break;
			}
		}

		_armorData = GetWearedArmor(SlotId); //на случай, если выбирается одна и та же броня
		isEmpty = isEmpty && _armorData == null;

        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
        if (!isEmpty)
		{
			_armorData = GetWearedArmor(SlotId);
			if (_armorData != null)
				PanelManager.OpenHeroSetArmorPanel(_armorData, CoreBase.Game.Dictionary.Armors[_armorData.Id], _setId, SlotId, _isYellow, _isRed);
		}
	}

	/// <summary>
	/// The press highlight shows only for a slot that holds armor.
	/// </summary>
	void OnPress(bool pressed)
	{
		if (Effect == null || _armorData == null)
		{ return; }

		Effect.SetActive(pressed);
	}
	#endregion

	#region Private methods
	private IEnumerator _classTypeCroutine;

	IEnumerator SetImageFromResourceCoroutine(UITexture property, string path)
	{
		// Waits one frame, then loads asynchronously from Resources under "GUI/Textures/".
		yield return null;

		path = "GUI/Textures/" + path;
		var request = Resources.LoadAsync<Texture2D>(path);
		yield return request;
		property.mainTexture = request.asset as Texture2D;

	}

	/// <summary>
	/// Returns the first set armor whose SlotId matches, or null if none does.
	/// </summary>
	Data.ArmorData GetWearedArmor(int SlotId) // взятая броня - броня сета
	{
		var armors = CoreBase.Game.User.CurrentCity.Hero.Sets[_setId].Armors;
		for (int i = 0; i < armors.Count; i++)
		{
			var armor = armors[i];
			if (armor.SlotId != SlotId)
				continue;
			
			return armor;
		}
		return null;
	}

	ProtectionType GetProtectionTypeBySlotId(int slotId)
	{
		// Slots 5 and 6 both map to Amulet, and any unknown id maps to Armour.
		switch (slotId)
		{
			case 1:
				return ProtectionType.Helmet;
			case 2:
				return ProtectionType.Armour;
			case 3:
				return ProtectionType.Boots;
			case 4:
				return ProtectionType.Gloves;
			case 5:
				return ProtectionType.Amulet;
			case 6:
				return ProtectionType.Amulet;
			default:
				return ProtectionType.Armour;
		}
	}
	#endregion

	#region Private fields
	private bool _inited;
	private int _setId;
	private ImageWaitAnimationHelper.AnimationData _waitAnimation;
	private Data.ArmorData _armorData;
	private bool _isRed;
	private bool _isYellow;
	#endregion
}
