/*
 * Shows up to five rewards of a monster den location as MonsterItem children laid out
 * horizontally, each registered as a target of the HintControl passed in by the owner.
 * CreateControls maps each hint target id to its item. When the hint control calls back for its
 * active target, ItemClickHandler finds the matching item and sets the hint text to a colored
 * description built by GetPresentDescription. Clean also cleans the shared hint and drops the
 * reference, after which callbacks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMonsterDenLocationMaterialsBlock : DialogControl
{
	private readonly EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();
	private readonly EZData.Collection<MonsterItem> _privateSkins = new EZData.Collection<MonsterItem>(false);

	/// <summary>
	/// Shared hint control supplied by the owner; Clean sets it to null.
	/// </summary>
	private HintControl _hint;
	/// <summary>
	/// Items keyed by the Id of the hint target registered for each one.
	/// </summary>
	private Dictionary<int, MonsterItem> _items;

	public WorldMonsterDenLocationMaterialsBlock(HintControl hint)
		: base("World/MonsterDen/MonsterDenLocationMaterialsBlock")
	{
		_hint = hint;
	}

	public EZData.Property<string> CaptionProperty
	{
		get
		{
			return _privateCaptionProperty;
		}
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

	public EZData.Collection<MonsterItem> Skins
	{
		get
		{
			return _privateSkins;
		}
	}

	/// <summary>
	/// Child named "Container" under the instance; Transform.Find returns null when there is no
	/// such child.
	/// </summary>
	public override Transform ContentTransform
	{
		get
		{
			Transform container = this.Instance.transform.Find("Container");

			return container;
		}
	}

	public override void Clean()
	{
		base.Clean();

		if (_hint != null)
		{
			_hint.Clean();
		}

		_hint = null;
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		var location = this.Data.WorldLocation;

		Caption = Language.InvadersReport_Dialog.AccessMaterialInLair;
		_items = new Dictionary<int, MonsterItem>();
		_layoutType = LayoutType.Horizontal;

		for (int i = 0; i < location.Data.MonsterPresents.Count; i++)
		{
			var item = new MonsterItem(location.Data.MonsterPresents[i]);

			this.AddChild(item, -1);
			_hint.RegisterTarget(item.Instance, item.Instance, this, ItemClickHandler, null, 0.0f);
			// The Id of the last entry in Targets, the one just registered, becomes the key for
			// this item.
			_items.Add(_hint.Targets[_hint.Targets.Count - 1].Id, item);

			// The break comes after the item is added, so indexes 0–4 are shown. A den with 8
			// rewards shows 5, and one with 3 shows all 3.
			if (i >= 4)
			{
				break;
			}
		}
	}

	private void ItemClickHandler()
	{
		if (_hint == null)
		{
			return;
		}

		// The dictionary indexer requires the active target to be one that this block registered.
		var target = _items[_hint.ActiveTarget.Id];
		var data = new PanelData();

		// Wraps the description in an NGUI color tag. The trailing [-] also closes the tier color
		// that material and shard texts open.
		data.Set("text", "[FFE49C]" + GetPresentDescription(target.PresentData) + "[-]");

		_hint.SetData(data);
	}

	/// <summary>
	/// Maps a reward to its display name by type. For materials and jewelry shards, the name is
	/// followed by the class in parentheses, colored per MaterialClassType. An unlisted resource or
	/// class gives an empty string, and an unlisted reward type falls back to the enum name.
	/// </summary>
	private string GetPresentDescription(Data.PresentData present)
	{
		switch (present.Type)
		{
			case Braredex.Vikings.Server.API.Dictionary.PresentType.Experience:
				return Language.Common.Experience;
			case Braredex.Vikings.Server.API.Dictionary.PresentType.Gold:
				return Language.Common.Gold;
			case Braredex.Vikings.Server.API.Dictionary.PresentType.Item:
				return Language.Items.Name[present.ItemId];
			case Braredex.Vikings.Server.API.Dictionary.PresentType.Resource:
				switch (present.Resource)
				{
					case Braredex.Vikings.Server.API.Dictionary.ResourceType.Silver:
						return Language.Common.Silver;
					case Braredex.Vikings.Server.API.Dictionary.ResourceType.Wood:
						return Language.Common.Wood;
					case Braredex.Vikings.Server.API.Dictionary.ResourceType.Stone:
						return Language.Common.Stone;
					case Braredex.Vikings.Server.API.Dictionary.ResourceType.Ore:
						return Language.Common.Metal;
					case Braredex.Vikings.Server.API.Dictionary.ResourceType.Food:
						return Language.Common.Food;
				}
				return string.Empty;
			case Braredex.Vikings.Server.API.Dictionary.PresentType.Unit:
				// Uses the localized unit name when one exists, and otherwise the name from the
				// game dictionary.
				return Language.Units.Name.ContainsKey(present.UnitId.ToString()) ? Language.Units.Name[(int)present.UnitId].ToString() : CoreBase.Game.Dictionary.Units[present.UnitId].Name.ToString();
			case Braredex.Vikings.Server.API.Dictionary.PresentType.Material:
				switch (present.MaterialClassType)
				{
					case MaterialClassType.Legendary:
						// The [-] closes the caller's outer color, so only the class label takes
						// the tier color.
						return Language.Materials.Name[present.MaterialId] + "[-] [efba00](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Epic:
						return Language.Materials.Name[present.MaterialId] + "[-] [84268f](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Magic:
						return Language.Materials.Name[present.MaterialId] + "[-] [1860aa](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Unusual:
						return Language.Materials.Name[present.MaterialId] + "[-] [46870d](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Usual:
						return Language.Materials.Name[present.MaterialId] + "[-] [ffffff](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Simple:
						return Language.Materials.Name[present.MaterialId] + "[-] [7d7d7d](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
				}
				return string.Empty;
			case Braredex.Vikings.Server.API.Dictionary.PresentType.VIP:
				return Language.Bank_Dialog.VipPoints;
			case Braredex.Vikings.Server.API.Dictionary.PresentType.LoyaltyPoints:
				return Language.Common.PointsOfLoyalty;
			case Braredex.Vikings.Server.API.Dictionary.PresentType.CampPoints:
				return Language.Common.PointsOfValour;
			case Braredex.Vikings.Server.API.Dictionary.PresentType.JewelryShard:
				switch (present.MaterialClassType)
				{
					case MaterialClassType.Legendary:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [efba00](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Epic:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [84268f](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Magic:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [1860aa](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Unusual:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [46870d](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Usual:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [ffffff](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Simple:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [7d7d7d](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
				}
				return string.Empty;
		}

		return present.Type.ToString();
	}
}
