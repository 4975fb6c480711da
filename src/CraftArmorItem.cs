/*
 * Builds the list of material slots an armor recipe needs, checks each one against the player's
 * stock, and shows the result in an information block that is created only on demand. UpdateItem
 * expands every simple price into one slot per required unit. For each slot it takes the best
 * material class the player still has copies of that earlier slots have not used, and marks slots
 * it cannot cover as disabled. Create and Remove build and tear down the information block,
 * handing it the slot and class-count dictionaries. UpdateItem rebuilds the block when one already
 * exists.
 */
using Assets.Scripts.NGUIScripts.Dynamic.Controls.Common.Hint.Craft;
using System.Collections.Generic;
using Data;
using Ninject;
using Braredex.Vikings.Server.API.Dictionary;

public class CraftArmorItem : DynamicControl
{
	/// <summary>
	/// Null until Create runs and again after Remove; Create and Remove both test it to skip repeat
	/// calls.
	/// </summary>
	private InformationBlock _informationBlock;
	public int Level;
	protected readonly DictionaryInfo.Armor _armor;
	protected int _materialsCount;
	private CraftHintControl _hint;


	public bool AllMaterialsEnabled = true;
	/// <summary>
	/// Number of enabled slots for each material class, refilled by UpdateItem and passed on to the
	/// information block.
	/// </summary>
	private readonly Dictionary<MaterialClassType , int > _enabledMaterials = new Dictionary<MaterialClassType, int>();
	/// <summary>
	/// Slot controls keyed by their running index 0..n-1, in the order AddMaterial created them.
	/// </summary>
	private readonly Dictionary<int, CraftArmorItemMaterial> _craftArmorItem = new Dictionary<int, CraftArmorItemMaterial>();

	public CraftArmorItem(DictionaryInfo.Armor armor , CraftHintControl hint)
		:base(null)
	{
		_hint = hint;
		_armor = armor;
		Level = _armor.MinHeroLevel;
		UpdateItem();
	}

	public override Point PreferableSize
	{
		get
		{
			// Height grows by 40 for each material boost and each slot, e.g. 2 boosts and 5 slots
			// give 311 + 80 + 200 + 10 = 601.
			return new Point(738, 311 + _armor.MaterialBoosts.Count * 40 + _materialsCount * 40 + 10);
		}
	}

	public void Create()
	{
		if (_informationBlock != null)
		{
			return;
		}
		_informationBlock = IoCSetup.Resolve<InformationBlock>(_armor, AllMaterialsEnabled,  _enabledMaterials , _craftArmorItem, _materialsCount, _hint);
		AddChild(_informationBlock);
		Update();
	}

	public void Remove()
	{
		if (_informationBlock == null)
		{
			return;
		}
		_informationBlock.Clean();
		_informationBlock = null;
	}

	public void UpdateItem()
	{
		// Old slot controls are cleaned before the dictionary is cleared, because only their
		// entries in the dictionary point to them.
		foreach (var item in _craftArmorItem)
		{
			item.Value.Clean();
		}
		_materialsCount = 0;
		AllMaterialsEnabled = true;

		_enabledMaterials.Clear();
		_craftArmorItem.Clear();
		var simplePrice = _armor.MaterialSimplePrices;
		var userMaterials = CoreBase.Game.User.Materials;
		// Each unit of a price becomes one slot. A material the player does not own at all gives
		// only disabled slots.
		foreach (var price in simplePrice)
		{
			if (userMaterials.ContainsKey(price.Value.MaterialId))
			{
				for (int i = 0; i < price.Value.Value; i++)
				{   
					// This must run before AddMaterial for the slot, because it counts the slots
					// already added. Example: owned classes {1:1, 3:2} with 4 units needed give
					// slots of class 3, 3, 1 and then Undefined.
					var materialClassType = GetMaxQualityMaterial(userMaterials[price.Value.MaterialId]);
					if (materialClassType != MaterialClassType.Undefined)
					{
						AddMaterial(true, price.Value.MaterialId, CoreBase.Game.Dictionary.Materials[price.Value.MaterialId].Icon, materialClassType);
						if (_enabledMaterials.ContainsKey(materialClassType))
						{
							_enabledMaterials[materialClassType] = _enabledMaterials[materialClassType] +1;
						}
						else
						{
							_enabledMaterials.Add(materialClassType, 1);
						}
					}
					else
					{
						AddMaterial(false, price.Value.MaterialId, CoreBase.Game.Dictionary.Materials[price.Value.MaterialId].Icon, MaterialClassType.Undefined);
					}
				}
			}
			else
			{
				for (int i = 0; i < price.Value.Value; i++)
				{
					AddMaterial(false, price.Value.MaterialId, CoreBase.Game.Dictionary.Materials[price.Value.MaterialId].Icon, MaterialClassType.Undefined);
				}
			}
		}

		// Rebuilds the block only if it is already shown, so it picks up the new slots, counts and
		// flag.
		if (_informationBlock != null)
		{
			Remove();
			Create();
		}
	}

	/// <summary>
	/// Stores the slot under the current index and then advances it. One disabled slot is enough to
	/// clear AllMaterialsEnabled for the whole item.
	/// </summary>
	private void AddMaterial(bool enabled, int id, string icon, MaterialClassType classType)
	{
		if (_craftArmorItem.ContainsKey(_materialsCount))
		{
			_craftArmorItem[_materialsCount].UpdateMaterial(Language.Materials.Name[id], enabled, icon, id, classType);
		}
		else
		{
			var craftArmorItemMaterial = new CraftArmorItemMaterial(
				Language.Materials.Name[id],
			enabled,
			icon, id, classType);
			_craftArmorItem.Add(_materialsCount, craftArmorItemMaterial);
		}
		
		if (!enabled)
		{
			AllMaterialsEnabled = false;
		}
		_materialsCount++;
	}

	/// <summary>
	/// Returns the class that compares highest among the classes whose slot count for this material
	/// is still below the owned amount. If no class qualifies it returns Undefined, and the caller
	/// then adds a disabled slot.
	/// </summary>
	private MaterialClassType GetMaxQualityMaterial(MaterialData data)
	{
		var classType = MaterialClassType.Undefined;
		foreach (var materialClassType in data.Classes)
		{
			int count = 0;
			foreach (var material in _craftArmorItem)
			{
				if (material.Value.ClassType == materialClassType.Key && material.Value.MaterialId == data.MaterialId)
				{
					count++;
				}
			}

			if (materialClassType.Key > classType && count < materialClassType.Value)
			{
				classType = materialClassType.Key;
			}
		}
		return classType;
	}
}
