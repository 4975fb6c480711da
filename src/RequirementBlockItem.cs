/*
 * One row of a requirement list, built from a requirement (building, research or hero skill) or
 * from an item price. BuildingsUpdated fills the row's text, icon and button caption from the game
 * dictionaries, and it hides the row when no text results. Click routes the button press to a
 * matching handler, which opens a panel, the item shop or building mode. The handlers read
 * Data.CityId, so Data must be set before a click.
 */
using System.Text;
using Data;
using DictionaryInfo;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class RequirementBlockItem : BaseBlock
{
	private readonly Property<string> _privateTextProperty = new Property<string>();
	private readonly Property<string> _privateButtonTextProperty = new Property<string>();
	private readonly Property<GameObject> _privateImproveButtonGameObjectProperty = new Property<GameObject>();
	private readonly Property<Texture2D> _privateIconImageProperty = new Property<Texture2D>();

	private readonly RequirementBase _requirement;
	/// <summary>
	/// Optional. When it is an item price, the row names the item and a click opens the shop.
	/// </summary>
	private readonly PriceBase _price;

	public RequirementBlockItem(RequirementBase requirement, PriceBase price = null)
		: base("Blocks/RequirementItem")
	{
		_requirement = requirement;
		_price = price;
	}

	public Property<string> TextProperty
	{
		get
		{
			return _privateTextProperty;
		}
	}

	public string Text
	{
		get
		{
			return TextProperty.GetValue();
		}
		set
		{
			TextProperty.SetValue(value);
		}
	}

	public Property<string> ButtonTextProperty
	{
		get
		{
			return _privateButtonTextProperty;
		}
	}

	public string ButtonText
	{
		get
		{
			return ButtonTextProperty.GetValue();
		}
		set
		{
			ButtonTextProperty.SetValue(value);
		}
	}

	public Property<GameObject> ImproveButtonGameObjectProperty
	{
		get
		{
			return _privateImproveButtonGameObjectProperty;
		}
	}

	public GameObject ImproveButtonGameObject
	{
		get
		{
			return ImproveButtonGameObjectProperty.GetValue();
		}
		set
		{
			ImproveButtonGameObjectProperty.SetValue(value);
		}
	}

	public Property<Texture2D> IconImageProperty
	{
		get
		{
			return _privateIconImageProperty;
		}
	}

	public Texture2D IconImage
	{
		get
		{
			return IconImageProperty.GetValue();
		}
		set
		{
			IconImageProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Each check is independent, so a row that has both a requirement and an item price runs both
	/// handlers.
	/// </summary>
	public virtual void Click()
	{
		if (_requirement != null && _requirement.Type == RequirementType.Building)
		{
			BuildingClick();
		}
		if (_requirement != null && _requirement.Type == RequirementType.Research)
		{
			ResearchClick();
		}
		if (_requirement != null && _requirement.Type == RequirementType.HeroSkill)
		{
			HeroSkillClick();
		}
		if (_price != null && _price.Type == PriceType.Item)
		{
			ItemClick();
		}
	}

	protected override void BuildingsUpdated()
	{
		base.BuildingsUpdated();
		// Without data, the text and visibility keep their previous values.
		if (Data == null)
		{
			return;
		}
		string text = null;
		if (_requirement != null)
		{
			switch (_requirement.Type)
			{
				case RequirementType.Building:
					BuildingRequirement bRequirement = (BuildingRequirement)_requirement;
					StringBuilder sb24 = new StringBuilder();
					// The text is the building name on one line and the formatted required level
					// on the next. The research and skill cases build the same two-line layout.
					sb24.Append(Language.Buildings.Name[bRequirement.BuildingId].Value);
					sb24.Append("\n");
					sb24.Append(string.Format(Language.PalaceWarrior_AnySkill_Screen.Level, bRequirement.Level));
					text = sb24.ToString();
					SetImage(IconImageProperty, DataHelper.GetBuildingStoreIcon(CoreBase.Game.Dictionary.Buildings[bRequirement.BuildingId]));
					BuildingData data = DataHelper.GetBuildingById(bRequirement.BuildingId, Data.CityId);
					// The caption is "Build" when the city has no such building yet and "Go to"
					// when it exists. BuildingClick makes the same split.
					ButtonText = data == null ? Language.Common.Build : Language.Common.GoTo;
					break;

				case RequirementType.Research:
					ResearchRequirement rRequirement = (ResearchRequirement)_requirement;
					StringBuilder sb = new StringBuilder();
					sb.Append(Language.Researches.Name[(int)rRequirement.ResearchType].Value);
					sb.Append("\n");
					sb.Append(string.Format(Language.PalaceWarrior_AnySkill_Screen.Level, rRequirement.Level));
					text = sb.ToString();
					Research research = CoreBase.Game.Dictionary.Research[rRequirement.ResearchType];
					SetImage(IconImageProperty, research.Icon);
					ButtonText = Language.Common.GoTo;
					break;

				case RequirementType.HeroSkill:
					HeroSkillRequirement sRequirement = (HeroSkillRequirement)_requirement;
					HeroSkill skill = CoreBase.Game.Dictionary.HeroSkills[sRequirement.SkillId];
					// A skill without an icon keeps whatever icon was set before.
					if (skill.Icon != null)
					{
						SetImage(IconImageProperty, skill.Icon);
					}
					StringBuilder sb2 = new StringBuilder();
					sb2.Append(Language.Hero_Skills.Name[sRequirement.SkillId].Value);
					sb2.Append("\n");
					sb2.Append(string.Format(Language.PalaceWarrior_AnySkill_Screen.Level, sRequirement.Level));
					text = sb2.ToString();
					ButtonText = Language.Common.GoTo;
					break;
			}
		}
		// This runs after the requirement switch, so an item price replaces any requirement text.
		if (_price != null && _price.Type == PriceType.Item)
		{
			ItemPrice iPrice = (ItemPrice)_price;
			text = (string)Language.Items.Name[iPrice.ItemId];
			ButtonText = Language.Common.GoTo;
		}
		// A row whose requirement type is not handled above and that has no item price ends up
		// with null text and is hidden.
		Visible = !string.IsNullOrEmpty(text);
		Text = text;
	}

	private void HeroSkillClick()
	{
		HeroSkillRequirement skillRequirement = (HeroSkillRequirement)_requirement;
		PanelData data = new PanelData();
		data.CityId = Data.CityId;
		data.SkillId = skillRequirement.SkillId;
		// The required level is passed to the skill panel under the "requiredLevel" key.
		data.Set("requiredLevel", skillRequirement.Level);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HeroSkillDetailsPanel>(), data, -1f);
	}

	private void ResearchClick()
	{
		ResearchRequirement rRequirement = (ResearchRequirement)_requirement;
		PanelManager.OpenResearches(Data.CityId, rRequirement.ResearchType, rRequirement.Level, false);
	}

	private void BuildingClick()
	{
		BuildingRequirement bRequirement = (BuildingRequirement)_requirement;
		CityData cityData = CoreBase.Game.User.GetCity(Data.CityId);
		// The action only proceeds when the current city is of the required type. Otherwise the
		// click just logs a warning.
		if (cityData.Type != bRequirement.CityType)
		{
			CoreBase.LogWarning("Wrong city type: cur {0}, required {1}", cityData.Type, bRequirement.CityType);
			return;
		}
		if (ViewSwitcher.Instance.CurrentViewType != GUILocationType.City)
		{
			// Outside the city view, the location changes first and the action finishes in
			// ViewChangedHandler. Removing the handler before adding it keeps a single
			// subscription if the button is clicked again before the view switches.
			CoreBase.GuiManager.ChangeLocation(GUILocationType.City);
			ViewSwitcher.Instance.Changed -= ViewChangedHandler;
			ViewSwitcher.Instance.Changed += ViewChangedHandler;
		}
		else
		{
			BuildingData building = DataHelper.GetBuildingById(bRequirement.BuildingId, Data.CityId);
			if (building == null)
			{
				// If the building is missing, building mode starts for it. If it exists, its panel
				// opens with the required level as the target.
				SoundManager.Instance.PlaySoundByName("click_base");
				CoreBase.Game.BuildingManager.StartBuildingMode(bRequirement.BuildingId);
			}
			else
			{
				int level = bRequirement.Level;
				PanelManager.OpenBuildingPanel(building, -1, level);
			}
		}
	}

	private void ItemClick()
	{
		ItemPrice price = (ItemPrice) _price;
		// Opens the shop on the category given by the item's dictionary type.
		PanelManager.OpenItemShop(CoreBase.Game.Dictionary.Items[price.ItemId].Type);
	}

	private void ViewChangedHandler()
	{
		// Unsubscribes first so the handler runs once per switch, then retries the click. If the
		// view is still not the city, BuildingClick changes location and subscribes again.
		ViewSwitcher.Instance.Changed -= ViewChangedHandler;
		BuildingClick();
	}
}
