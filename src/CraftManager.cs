/*
 * Applies the craft plugin's change events to User's collections, then raises this manager's own
 * events. The command methods only forward requests to the server and change no state themselves.
 * In most handlers, Remove deletes by key; any other type updates the stored entry in place, or
 * inserts the incoming one if none is stored. The two timed queues go through ApplyQueue, which
 * also adds and removes their timers.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Data;
using SimpleJson;

/// <summary>
/// Keeps the forge's and the workshop's state in User: materials (mat.*), jewels (jwr.*), the armor in store
/// (arm.*), the crafting queue (cft.*) and the jewel combining queue (jct.*).
/// </summary>
public class CraftManager : BaseManager
{
	public event EmptyHandler MaterialChanged;
	public event EmptyHandler JewelChanged;
	public event ParameterHandler<JewelData> JewelAdded;
	public event Parameter2Handler<UpdateTypes, string> CraftChanged;
	public event Parameter2Handler<UpdateTypes, string> JewelCraftChanged;
	public event Parameter2Handler<UpdateTypes, ArmorData> ArmorChanged;
	public event EmptyHandler ArmorsReseted;

	public CraftManager()
	{
		Server.CraftPlugin craft = CoreBase.Server.Craft;
		craft.MaterialChanged += MaterialChangedHandler;
		craft.JewelChanged += JewelChangedHandler;
		craft.CraftChanged += CraftChangedHandler;
		craft.JewelCraftChanged += JewelCraftChangedHandler;
		craft.ArmorChanged += ArmorChangedHandler;
		craft.ArmorReseted += ArmorResetedHandler;
	}

	#region Commands

	public void CraftArmor(int armorId, int cityId, ObtainType obtainType, JSONArray materials)
	{
		// The server call takes the city first and then the armor id, the reverse of this method's
		// parameter order.
		CoreBase.Server.Craft.CraftArmor(cityId, armorId, obtainType, materials);
	}

	public void CraftMaterial(int materialId, MaterialClassType classType, int count)
	{
		// Materials are always crafted in the current city and paid with resources, whereas
		// CraftArmor lets the caller choose both.
		CoreBase.Server.Craft.CraftMaterial(User.CurrentCityId, count, materialId, classType, ObtainType.Resource);
	}

	public void CombineJewel(int jewelId, ObtainType obtainType, MaterialClassType classType)
	{
		CoreBase.Server.Craft.CombineJewel(User.CurrentCityId, jewelId, obtainType, classType);
	}

	#endregion

	#region Handlers

	private void MaterialChangedHandler(UpdateTypes type, MaterialEventData data)
	{
		// Refresh means the batch is the whole list, so materials missing from it are dropped
		// before the merge; other types keep them.
		if (type == UpdateTypes.Refresh)
			User.Materials.Clear();

		foreach (MaterialData material in data.List)
		{
			if (type == UpdateTypes.Remove)
				User.Materials.Remove(material.MaterialId);
			else if (User.Materials.ContainsKey(material.MaterialId))
				User.Materials[material.MaterialId].Update(material);
			else
				User.Materials[material.MaterialId] = material;
		}

		// Fires once per batch, even an empty one, and does not say which materials changed.
		if (MaterialChanged != null)
			MaterialChanged();
	}

	private void JewelChangedHandler(UpdateTypes type, JewelEventData data)
	{
		foreach (JewelData jewel in data.List)
		{
			if (type == UpdateTypes.Remove)
			{
				User.Jewels.Remove(jewel.Type);
				continue;
			}

			if (User.Jewels.ContainsKey(jewel.Type))
				User.Jewels[jewel.Type].Update(jewel);
			else
				User.Jewels[jewel.Type] = jewel;

			// Fires for each jewel of an Add batch, even when that type was already held and only
			// updated; Remove never reaches here because of the continue.
			if (type == UpdateTypes.Add && JewelAdded != null)
				JewelAdded(jewel);
		}

		if (JewelChanged != null)
			JewelChanged();
	}

	private void CraftChangedHandler(UpdateTypes type, CraftEventData data)
	{
		foreach (CraftData craft in data.List)
		{
			ApplyQueue(type, User.CraftQueue, craft.Key, craft);
			// Unlike the material and jewel events, this fires once per item and carries its key.
			if (CraftChanged != null)
				CraftChanged(type, craft.Key);
		}
	}

	private void JewelCraftChangedHandler(UpdateTypes type, JewelCraftEventData data)
	{
		foreach (JewelCraftData craft in data.List)
		{
			ApplyQueue(type, User.JewelCraftQueue, craft.Key, craft);
			if (JewelCraftChanged != null)
				JewelCraftChanged(type, craft.Key);
		}
	}

	/// <summary>
	/// A Remove unregisters the timer of the stored item, not the incoming one. An update keeps the
	/// stored object, so its timer registration stays as it is. Only a newly inserted item gets a
	/// timer. A Remove for a key that is not queued changes nothing.
	/// </summary>
	private static void ApplyQueue<T>(UpdateTypes type, Dictionary<string, T> queue, string key, T item) where T : TimerData
	{
		T exist;
		queue.TryGetValue(key, out exist);
		if (type == UpdateTypes.Remove)
		{
			if (exist != null)
				RemoveTimer(exist);
			queue.Remove(key);
		}
		else if (exist != null)
		{
			exist.Update(item);
		}
		else
		{
			queue[key] = item;
			AddTimer(item);
		}
	}

	private void ArmorChangedHandler(UpdateTypes type, ArrayData<ArmorData> data)
	{
		foreach (ArmorData armor in data.List)
		{
			if (type == UpdateTypes.Remove)
				User.Armor.Remove(armor.Key);
			else if (User.Armor.ContainsKey(armor.Key))
				User.Armor[armor.Key].Update(armor);
			else
				User.Armor[armor.Key] = armor;

			if (ArmorChanged != null)
				ArmorChanged(type, armor);
		}
	}

	/// <summary>
	/// A reset replaces the whole armor store and raises only ArmorsReseted, with no ArmorChanged
	/// for each armor.
	/// </summary>
	private void ArmorResetedHandler(ArrayData<ArmorData> data)
	{
		User.Armor.Clear();
		foreach (ArmorData armor in data.List)
			User.Armor[armor.Key] = armor;

		if (ArmorsReseted != null)
			ArmorsReseted();
	}

	#endregion
}
