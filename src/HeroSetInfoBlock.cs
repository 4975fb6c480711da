/*
 * Shows one saved hero set: a hero portrait, the set's free points, a row of slot items, and
 * buttons to activate, overwrite or delete the set. CreateControls reads the set id from the
 * control's data and gives it to every slot. It then fills the slots and works out the buttons.
 * Four game events later repeat that refresh, and Clean must drop the same four subscriptions.
 * Slots must be refreshed before the buttons, because the button check reads each slot's marker
 * state.
 */
using System;
using System.Collections.Generic;
using Data;
using EZData;
using static Language;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class HeroSetInfoBlock : DynamicControl
{
	#region Implementation of Item

	public HeroSetInfoBlock()
		: base("Hero/HeroSets/HeroSetInfoBlock")
	{
	}
	#endregion

	#region Properties

	/// <summary>
	/// Bound portrait sprite, filled once in CreateControls from the current hero's skin rather
	/// than from the set.
	/// </summary>
	private readonly Property<Sprite> _privateHeroModelProperty = new Property<Sprite>();
	public Property<Sprite> HeroModelProperty
	{
		get { return _privateHeroModelProperty; }
	}
	public Sprite HeroModel
	{
		get { return HeroModelProperty.GetValue(); }
		set { HeroModelProperty.SetValue(value); }
	}
	private readonly Property<int> _privateFreePointsMonsterProperty = new Property<int>();
	public Property<int> FreePointsMonsterProperty
	{
		get { return _privateFreePointsMonsterProperty; }
	}
	public int FreePointsMonster
	{
		get { return FreePointsMonsterProperty.GetValue(); }
		set { FreePointsMonsterProperty.SetValue(value); }
	}
	private readonly Property<int> _privateFreePointsProperty = new Property<int>();
	public Property<int> FreePointsProperty
	{
		get { return _privateFreePointsProperty; }
	}
	public int FreePoints
	{
		get { return FreePointsProperty.GetValue(); }
		set { FreePointsProperty.SetValue(value); }
	}
	private readonly Property<bool> _privateActivateBtnIsEnabledProperty = new Property<bool>();
	public Property<bool> ActivateBtnIsEnabledProperty
	{
		get { return _privateActivateBtnIsEnabledProperty; }
	}
	public bool ActivateBtnIsEnabled
	{
		get { return ActivateBtnIsEnabledProperty.GetValue(); }
		set { ActivateBtnIsEnabledProperty.SetValue(value); }
	}
	private readonly Property<bool> _privateResaveBtnIsEnabledProperty = new Property<bool>();
	public Property<bool> ResaveBtnIsEnabledProperty
	{
		get { return _privateResaveBtnIsEnabledProperty; }
	}
	public bool ResaveBtnIsEnabled
	{
		get { return ResaveBtnIsEnabledProperty.GetValue(); }
		set { ResaveBtnIsEnabledProperty.SetValue(value); }
	}
	#endregion

	#region Private fields

	/// <summary>
	/// Key into the current city hero's Sets, read from the "setId" data entry in CreateControls.
	/// </summary>
	private int _setId;
	/// <summary>
	/// Every HeroSetSlotItem under the control's instance, inactive ones included, because
	/// GetComponentsInChildren is called with true.
	/// </summary>
	private HeroSetSlotItem[] _items;
	/// <summary>
	/// Becomes true once deletion is confirmed and is not cleared on that path, so the delete,
	/// activate and resave handlers ignore later clicks.
	/// </summary>
	private bool _clickedDelete;
	#endregion

	#region Public methods

	public void DeleteBtnClick()
	{
		if (_clickedDelete)
		{
			return;
		}

		//запретить менять имя
		Data.Set("renameDisabled", true);
		// Only the cancel branch turns renaming back on, so after a confirmed delete it stays off.
		// The confirm branch steps back one more time than the cancel branch.
		PanelManager.OpenAlertDialog(Language.Message.Attention, Language.SetHero.AreYouSureWantDeleteSetHero, () =>
		{
			_clickedDelete = true;
			CoreBase.Server.Hero.DeleteSet(CoreBase.Game.User.CurrentCityId, _setId);
			PanelManager.Back();
			PanelManager.Back();
		}, Language.Common.Delete, () =>
		{
			_clickedDelete = false;
			PanelManager.Back();
			//разрешить менять имя
			Data.Set("renameDisabled", false);
		}, Language.Common.Cancel, true);
	}

	public void ActivateBtnClick()
	{
		if (_clickedDelete)
		{
			return;
		}

		var heroData = CoreBase.Game.User.CurrentCity.Hero;
		// A hero in Travel state only gets an alert. Otherwise the activation dialog receives the
		// set id through its panel data.
		if (heroData.State == HeroStateType.Travel)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.SetHero.YouCantAtivateSetUntilHeroOnMarch, PanelManager.Back, Language.Common.Close);
		}
		else
		{
			var data = new PanelData();
			data.Set("setId", _setId);
			PanelManager.Instance.OpenPanel(typeof(HeroSetActivateDialog), data);
		}
	}

	public void ResaveBtnClick()
	{
		if (_clickedDelete)
		{
			return;
		}

		// Overwriting asks first. On confirm, the server is asked to resave this set id for the
		// current city.
		PanelManager.OpenAlertDialog(Language.Message.Attention, Language.SetHero.SetStoredThisSlotWillOverwrittenWithCurrentSetHero, () =>
		{
			CoreBase.Server.Hero.ResaveSet(CoreBase.Game.User.CurrentCityId, _setId);
			PanelManager.Back();
		}, Language.Common.ReplaceBtn, PanelManager.Back, Language.Common.Cancel, true);
	}

	public void CharacteristicsClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		PanelManager.ShowHeroSetCharacteristics(CoreBase.Game.User.CurrentCityId, _setId); 
	}

	public void SkillsClick()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		PanelManager.ShowHeroSetSkillsCategoryPanel(CoreBase.Game.User.CurrentCityId,_setId);
	}

	/// <summary>
	/// Unsubscribes the same four handlers that CreateControls attached; without this they would
	/// keep refreshing a cleaned control.
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.HeroManager.HeroArmorChanged -= HeroArmorChangedHandler;
		CoreBase.Game.CraftManager.ArmorChanged -= ArmorChangedHandler;
		CoreBase.Game.CraftManager.ArmorsReseted -= ArmorsResetedHandler;
		CoreBase.Game.HeroManager.HeroSetChanged -= HeroSetChangedHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		_setId = this.Data.Get<int>("setId");
		// Sets is indexed by the set id, so that id must be present among the current hero's sets.
		var set = CoreBase.Game.User.CurrentCity.Hero.Sets[_setId];
		FreePoints = set.FreePoints;
		FreePointsMonster = set.FreeMonsterPoints;

		SetImage(HeroModelProperty, DataHelper.GetHeroSkinModel(CoreBase.Game.User.CurrentCity.Hero), false);

		_items = Instance.GetComponentsInChildren<HeroSetSlotItem>(true);
		InitSlots();
		UpdateSlots();
		UpdateButtons();

		CoreBase.Game.HeroManager.HeroArmorChanged += HeroArmorChangedHandler;
		CoreBase.Game.CraftManager.ArmorChanged += ArmorChangedHandler;
		CoreBase.Game.CraftManager.ArmorsReseted += ArmorsResetedHandler;
		CoreBase.Game.HeroManager.HeroSetChanged += HeroSetChangedHandler;
	}
	#endregion

	#region Private methods

	/// <summary>
	/// Init ignores repeat calls, so the set id given here is the one each slot keeps.
	/// </summary>
	private void InitSlots()
	{
		for (int i = 0; i < _items.Length; i++)
		{
			_items[i].Init(_setId);
		}
	}

	/// <summary>
	/// Builds the pool a slot looks its armor up in: every armor in the user's store plus every
	/// armor the hero wears. A set piece therefore counts as present when it is either stored or
	/// worn.
	/// </summary>
	private void UpdateSlots()
	{
		var heroData = CoreBase.Game.User.CurrentCity.Hero;
		var allArmors = CoreBase.Game.User.Armor;
		var armorHalls = new List<Data.ArmorData>();
		foreach (var d in allArmors)
		{
			armorHalls.Add(d.Value);
		}

		for (int j = 0; j < heroData.Armors.Count; j++)
		{
			armorHalls.Add(heroData.Armors[j]);
		}

		for (int i = 0; i < _items.Length; i++)
		{
			_items[i].UpdateData(armorHalls);
		}
	}

	/// <summary>
	/// Enables both Activate and Resave only when the set differs from what the hero has now. isRed
	/// becomes true at the first difference found, and the later checks are then skipped.
	/// </summary>
	void UpdateButtons()
	{
		ActivateBtnIsEnabled = false;
		ResaveBtnIsEnabled = false;

		bool isRed = false;
		var _heroData = CoreBase.Game.User.CurrentCity.Hero;
		// Any slot showing a red or yellow marker already counts as a difference.
		for (int i = 0; i < _items.Length; i++)
		{
			if (_items[i].MarkerIsEnabled)
			{
				isRed = true;
				break;
			}
		}

		// Two passes compare worn armor and set armor by StringKey plus StringKeyJewelries, once
		// in each direction, so an extra piece on either side is caught. Example: the hero wears a
		// helmet and boots while the set holds only the helmet; the first pass finds no match for
		// the boots.
		var setArmors = _heroData.Sets[_setId].Armors;
		for (int i = 0; i < _heroData.Armors.Count; i++)
		{
			var armor = _heroData.Armors[i];
			bool isEqual = false;
			for (int j = 0; j < setArmors.Count; j++)
			{
				var setArmor = setArmors[j];
				if (setArmor.StringKey.Equals(armor.StringKey) && setArmor.StringKeyJewelries.Equals(armor.StringKeyJewelries))
				{
					isEqual = true;
					break;
				}
			}
			if(!isEqual)
			{
				isRed = true;
				break;
			}
		}

		if (!isRed)
		{
			for (int i = 0; i < setArmors.Count; i++)
			{
				var setArmor = setArmors[i];
				bool isEqual = false;
				for (int j = 0; j < _heroData.Armors.Count; j++)
				{
					var armor = _heroData.Armors[j];
					if (setArmor.StringKey.Equals(armor.StringKey) && setArmor.StringKeyJewelries.Equals(armor.StringKeyJewelries))
					{
						isEqual = true;
						break;
					}
				}
				if (!isEqual)
				{
					isRed = true;
					break;
				}
			}
		}

		if (!isRed)
		{
			var setSkills = _heroData.Sets[_setId].Skills;
			var heroSkills = _heroData.Skills;
			// Skills match only with equal counts and every set skill present on the hero at the
			// same level. For example, set {skill 4: level 2} against hero {skill 4: level 3} is a
			// difference.
			if (setSkills.Count != heroSkills.Count)
			{
				isRed = true;
			}
			else
			{
				foreach (var value in setSkills)
				{
					if (!heroSkills.ContainsKey(value.Key) || heroSkills[value.Key] != value.Value)
					{
						isRed = true;
						break;
					}
				}
			}
		}

		ActivateBtnIsEnabled = ResaveBtnIsEnabled = isRed;
	}
	#endregion

	#region Event handlers

	/// <summary>
	/// Reacts only to armor changes in the city currently shown; the other handlers refresh on
	/// every event.
	/// </summary>
	private void HeroArmorChangedHandler(int cityId, List<Data.ArmorData> armors)
	{
		if (CoreBase.Game.User.CurrentCityId != cityId)
		{
			return;
		}

		UpdateSlots();
		UpdateButtons();
	}

	private void ArmorChangedHandler(UpdateTypes v1, Data.ArmorData v2)
	{
		UpdateSlots();
		UpdateButtons();
	}

	private void ArmorsResetedHandler()
	{
		UpdateSlots();
		UpdateButtons();
	}

	/// <summary>
	/// A set change can alter the free points too, so they are re-read before the slots and buttons
	/// are refreshed.
	/// </summary>
	private void HeroSetChangedHandler(UpdateTypes v1, List<int> v2)
	{
		var set = CoreBase.Game.User.CurrentCity.Hero.Sets[_setId];
		FreePoints = set.FreePoints;
		FreePointsMonster = set.FreeMonsterPoints;
		UpdateSlots();
		UpdateButtons();
	}
	#endregion
}
