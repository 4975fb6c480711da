/*
 * Loads static reference data from one JSON document into in-memory lookup maps: one public
 * read-only map per kind of data, plus a ClientSettings object. Parse decodes the bytes and
 * records the version. It then runs four groups of parsers on background threads at lowest
 * priority while the calling thread fills the remaining maps, and it joins every thread before
 * returning. Each parser reads one key, walks its array and keys each built entry by its id or
 * type. Entries written by the background threads are complete only once Parse returns.
 */
namespace DictionaryInfo
{
	using System.Collections.Generic;
	using Braredex.Vikings.Server.API;
	using Braredex.Vikings.Server.API.Dictionary;
	using SimpleJson;
	using System.Threading;
	using System;

	public class Dictionary
	{
		/// <summary>
		/// Building definitions keyed by Building.Id, filled on a background thread with Add, so a
		/// repeated id throws.
		/// </summary>
		public readonly Dictionary<int, Building>                Buildings          = new Dictionary<int, Building>();
		public readonly Dictionary<int, BuildingPlacement>       BuildingsPlacement = new Dictionary<int, BuildingPlacement>();
		public readonly Dictionary<int, CityBoostSkin>           CitySkins          = new Dictionary<int, CityBoostSkin>();
		public readonly Dictionary<int, City>                    City               = new Dictionary<int, City>();
		/// <summary>
		/// Locations keyed by their type; a later entry with the same type replaces the earlier
		/// one.
		/// </summary>
		public readonly Dictionary<LocationType, Location> Location           = new Dictionary<LocationType, Location>();
		public readonly Dictionary<int, Item>              Items              = new Dictionary<int, Item>();
		public readonly Dictionary<ResearchType, Research> Research           = new Dictionary<ResearchType, Research>();
		/// <summary>
		/// Only units whose Enabled flag is set end up here.
		/// </summary>
		public readonly Dictionary<UnitId, Unit>           Units              = new Dictionary<UnitId, Unit>();
		public readonly Dictionary<int, HeroLevel>               HeroLevels         = new Dictionary<int,HeroLevel>();
		public readonly Dictionary<int, HeroSkill>               HeroSkills         = new Dictionary<int, HeroSkill>();
		public readonly Dictionary<int, QuestBase>               Quests             = new Dictionary<int, QuestBase>();
		public readonly Dictionary<int, Material>          Materials          = new Dictionary<int, Material>();
		/// <summary>
		/// Holds only armors whose raw "enabled" flag is true.
		/// </summary>
		public readonly Dictionary<int, Armor>             Armors             = new Dictionary<int,Armor>();
		public readonly Dictionary<int, Jewel>             Jewels             = new Dictionary<int,Jewel>();
		/// <summary>
		/// Jewel amounts keyed by the material class each one reports.
		/// </summary>
		public readonly Dictionary<MaterialClassType, JewelAmount> JewelAmounts    = new Dictionary<MaterialClassType, JewelAmount>();
		public readonly Dictionary<BoostType, BoostTypeInfo>       BoostTypes         = new Dictionary<BoostType, BoostTypeInfo>();
		public readonly Dictionary<BoostType, BoostCategory>       BoostCategories    = new Dictionary<BoostType, BoostCategory>();
		public readonly Dictionary<int, VipLevel>                  VipLevels          = new Dictionary<int, VipLevel>();
		public readonly ClientSettings                        ClientSettings     = new ClientSettings();
		public readonly Dictionary<CommonConstants, CommonConstantItem> Commons            = new Dictionary<CommonConstants, CommonConstantItem>();
		/// <summary>
		/// Inverse of the "skillCategories" object: each skill type maps to the numeric id of the
		/// category that lists it.
		/// </summary>
		public readonly Dictionary<HeroSkillsType, int>           HeroSkillsCategories = new Dictionary<HeroSkillsType, int>();
		/// <summary>
		/// Both crest maps hold ICrest; this one is filled with CrestIcon objects and the next with
		/// CrestColor objects.
		/// </summary>
		public readonly Dictionary<int, ICrest>                   AllianceCrestsIcons = new Dictionary<int, ICrest>();
		public readonly Dictionary<int, ICrest>                   AllianceCrestsColors = new Dictionary<int, ICrest>();
		public readonly Dictionary<BonusType, BonusCategory>       Bonuses             = new Dictionary<BonusType, BonusCategory>();
		public readonly Dictionary<int, Award>						Awards              = new Dictionary<int, Award>();
		public readonly Dictionary<int, LoginAward>					LoginAwards         = new Dictionary<int, LoginAward>();
		public readonly Dictionary<UnitType, AttackPriority>        AttackPriorities    = new Dictionary<UnitType, AttackPriority>();
		public readonly Dictionary<DignityId, Dignity>              Dignities           = new Dictionary<DignityId, Dignity>();
		public readonly Dictionary<int, Wonder>                      Wonders             = new Dictionary<int, Wonder>();
		/// <summary>
		/// Icon strings keyed from 1 upward, matching the "IconN" keys under
		/// clientSettings.AlianceIcons.
		/// </summary>
		public readonly Dictionary<int, string>                     AlliancePositinsIcons = new Dictionary<int, string>();
		public readonly Dictionary<int, int>						HelpRequestCount = new Dictionary<int, int>();
		/// <summary>
		/// Seconds per timer id, from the "assaultTimer" array.
		/// </summary>
		public readonly Dictionary<int, int>						AssaultTimers = new Dictionary<int, int>();
		/// <summary>
		/// Float bonus per integer key, from the "attackSeriesBonuses" array.
		/// </summary>
		public readonly Dictionary<int, float>						AttackSeriesBonuses = new Dictionary<int, float>();
		public readonly Dictionary<ProtectionType, string>			ProtectionsIcons = new Dictionary<ProtectionType, string>();
		public readonly Dictionary<int, HeroSet>					HeroSets = new Dictionary<int, HeroSet>();
		public readonly Dictionary<int, HeroSkin>					HeroSkins = new Dictionary<int, HeroSkin>();

		/// <summary>
		/// Set from the root "version" field at the start of Parse, before any map is filled.
		/// </summary>
		public int Version{get;private set;}

		public Dictionary()
		{}

		/// <summary>
		/// The maps are not cleared first, except HeroSkins and HeroSkillsCategories. Calling Parse
		/// again on the same instance therefore adds to the earlier content, and the maps filled
		/// with Add throw ArgumentException on a key already present.
		/// </summary>
		public void Parse(byte[] content)
		{
			JSONNode json = JSON.Parse(content);
			Version = json["version"].AsInt;

			// Each background thread writes only to its own maps (Armors; Buildings; Quests;
			// Research; and HeroSkills, Items, Location and Materials). The parsers on the calling
			// thread touch none of these, and all threads only read the shared json tree.
			Thread arms = new Thread(delegate(object obj) { ParseArmors(json); });
			arms.Priority = ThreadPriority.Lowest;
			Thread buildings = new Thread(delegate(object obj) { ParseBuildings(json); });
			buildings.Priority = ThreadPriority.Lowest;
			Thread quests = new Thread(delegate(object obj) { ParseQuests(json); });
			quests.Priority = ThreadPriority.Lowest;

			Thread research = new Thread(delegate(object obj) { ParseResearch(json); });
			research.Priority = ThreadPriority.Lowest;

			// The four smaller parsers share one thread and run in this order.
			Thread leftoverStuff = new Thread(delegate(object obj) {
				ParseHeroSkills(json);
				ParseItems(json);
				ParseLocations(json);
				ParseMaterials(json);
			});
			leftoverStuff.Priority = ThreadPriority.Lowest;

			// The threads start only after all five are built; the calling thread then does its
			// own share without waiting for them.
			buildings.Start();
			arms.Start();
			quests.Start();
			research.Start();
			leftoverStuff.Start();

			// The remaining parsers run here on the calling thread, one after another, while the
			// background threads work.
			ParseBuildingsPlacement(json);
			ParseCity(json);
			ParseCitySkins(json);
			ParseUnits(json);
			ParseHeroLevels(json);
			ParseJewels(json);
			ParseJewelsAmount(json);
			ParseBoostCategories(json);
			ParseBoostTypes(json);
			ParseVipLevels(json);
			ParseClientSettings(json);
			ParseCommonConstants(json);
			ParseDignities(json);
			ParseHeroSkins(json);
			ParseHeroSkillsCategories(json);
			ParseCrests(json);
			ParseBonusCategories(json);
			ParseDailyAwards(json);
			ParseAttackPriorityForClients(json);
			ParseAlliancePositionsIcons(json);
			ParseDailyLoginAwards(json);
			ParseAssaultTimers(json);
			ParseProtectionsIcons(json);
			ParseWonders(json);
			ParseAttackSeriesBonuses(json);
			ParseHelpReuqestCount(json);
			ParseHeroSets(json);

			// Parse blocks until every background thread has ended, so all maps are filled when it
			// returns. The join order does not matter, since each Join waits only for its own
			// thread.
			buildings.Join();
			arms.Join();
			quests.Join();
			research.Join();
			leftoverStuff.Join();
		}

		/// <summary>
		/// Stores "key" to "value" pairs; Add throws on a repeated key.
		/// </summary>
		private void ParseHelpReuqestCount(JSONNode json)
		{
			JSONArray arr = json["helpRequestCount"].AsArray;
		
			for(int i = 0, cnt = arr.Count; i < cnt; ++i)
			{
				JSONNode node = arr[i];
				HelpRequestCount.Add(node["key"].AsInt, node["value"].AsInt);
			}
		}

		/// <summary>
		/// Returns 0 for a constant missing from Commons, so a missing entry reads the same as a
		/// stored zero.
		/// </summary>
		public float GetConstant(CommonConstants constant)
		{
			return Commons.ContainsKey(constant) ? Commons[constant].Value : 0f;
		}

		private void ParseAttackSeriesBonuses(JSONNode json)
		{
			JSONArray arr = json["attackSeriesBonuses"].AsArray;

			for(int i = 0, cnt = arr.Count; i < cnt; ++i)
			{
				JSONNode node = arr[i];
				AttackSeriesBonuses.Add(node["key"].AsInt, node["bonus"].AsFloat);
			}
		}

		private void ParseAssaultTimers(JSONNode json)
		{
			JSONArray arr = json["assaultTimer"].AsArray;
			
			for(int i = 0, cnt = arr.Count; i < cnt; ++i)
			{
				JSONNode node = arr[i];
				AssaultTimers.Add(node["timerId"].AsInt, node["seconds"].AsInt);
			}
		}

		/// <summary>
		/// The local array shadows the Buildings field, so the field is reached through this.
		/// </summary>
		private void ParseBuildings(JSONNode json)
		{
			JSONArray Buildings = json["buildings"].AsArray;
			for(int i=0, len = Buildings.Count; i<len; ++i)
			{
				var node = Buildings[i];
				var building = new Building(node);
				this.Buildings.Add(building.Id, building);
			}
		}
		
		/// <summary>
		/// Indexer assignment: if a placement id repeats, the last entry is kept.
		/// </summary>
		private void ParseBuildingsPlacement(JSONNode json)
		{
			JSONArray arr = json["buildingPlacements"].AsArray;
			for(int i = 0, len = arr.Count; i < len; i++)
			{
				var node = arr[i];
				var placement = new BuildingPlacement(node);
				this.BuildingsPlacement[placement.Id] = placement;
			}
		}

		/// <summary>
		/// Cities sit under common.city, not at the root. A missing common or city node leaves City
		/// empty.
		/// </summary>
		private void ParseCity(JSONNode json)
		{
			if(json["common"] == null)
            {
				return;
            }
			var json_city        = json["common"]["city"];
			if (json_city == null)
            {
				return;
            }
			JSONArray arrCities = (json_city).AsArray;
			for (int i = 0, len = arrCities.Count; i < len; i++)
			{
				var node = arrCities[i];
				var city = new City(node);
				this.City[city.Id] = city;
			}
		}

		private void ParseCitySkins(JSONNode json)
		{
			JSONArray Skins = json["citySkins"].AsArray;
			for (int i=0; i<Skins.Count; ++i)
			{
				JSONNode skin = Skins[i];
				CityBoostSkin citySkins = new CityBoostSkin(skin);
				CitySkins[citySkins.Id] = citySkins;
			}
		}
		
		private void ParseLocations(JSONNode json)
		{
			JSONArray Locations = json["locations"].AsArray;
			for (int i=0; i<Locations.Count; ++i)
			{
				JSONNode location = Locations[i];
				Location TempLocation = new Location(location);
				this.Location[TempLocation.Type] = TempLocation;
			}
		}
		
		private void ParseItems(JSONNode json)
		{
			JSONArray Items = json["items"].AsArray;
			for (int i=0; i<Items.Count; ++i)
			{
				JSONNode item = Items[i];
				Item NormalItem = new Item(item);
				this.Items[NormalItem.Id] = NormalItem;
			}
		}

		/// <summary>
		/// Researches are keyed by their Type, not by an id.
		/// </summary>
		private void ParseResearch(JSONNode json)
		{
			JSONArray Researches = json["researches"].AsArray;
			for (int i=0; i<Researches.Count; ++i)
			{
				JSONNode research = Researches[i];
				Research NewResearch = new Research(research);
				this.Research[NewResearch.Type] = NewResearch;
			}
		}

		/// <summary>
		/// Disabled units are still constructed but are not stored.
		/// </summary>
		private void ParseUnits(JSONNode json)
		{
			JSONArray Units = json["units"].AsArray;
			for (int i=0; i<Units.Count; ++i)
			{
				JSONNode unit = Units[i];
				Unit TempUnit = new Unit(unit);
				if(TempUnit.Enabled)
					this.Units[TempUnit.Id] = TempUnit;
			}
		}

		/// <summary>
		/// Keyed by the Id each HeroLevel gets from its base constructor.
		/// </summary>
		private void ParseHeroLevels(JSONNode json)
		{
			JSONArray Levels = json["heroLevels"].AsArray;
			for (int i=0; i<Levels.Count; ++i)
			{
				JSONNode level = Levels[i];
				HeroLevel TempLevel = new HeroLevel(level);
				HeroLevels[TempLevel.Id] = TempLevel;
			}
		}

		private void ParseHeroSkills(JSONNode json)
		{
			JSONArray Skills = json["heroSkills"].AsArray;
			for (int i=0; i<Skills.Count; ++i)
			{
				JSONNode skill = Skills[i];
				HeroSkill TempSkill = new HeroSkill(skill);
				HeroSkills[TempSkill.Id] = TempSkill;
			}
		}

		/// <summary>
		/// Each quest is built by QuestBase.Create rather than by a constructor. A null array
		/// leaves Quests empty.
		/// </summary>
		private void ParseQuests(JSONNode json)
		{
			JSONArray Quests = json["quests"].AsArray;
			if(Quests == null)
				return;
			for (int i=0; i<Quests.Count; ++i)
			{
				JSONNode quest = Quests[i];
				QuestBase NewQuest = QuestBase.Create(quest);
				this.Quests[NewQuest.Id] = NewQuest;
			}
		}

		/// <summary>
		/// Keyed by MaterialId; a repeated id keeps the last material.
		/// </summary>
		private void ParseMaterials(JSONNode json)
		{
			JSONArray Materials = json["materials"].AsArray;
			for (int i=0; i<Materials.Count; ++i)
			{
				JSONNode material = Materials[i];
				Material TempMaterial = new Material(material);
				this.Materials[TempMaterial.MaterialId] = TempMaterial;
			}
		}

		/// <summary>
		/// Read from the "jewelries" key.
		/// </summary>
		private void ParseJewels(JSONNode json)
		{
			JSONArray jewels = json["jewelries"].AsArray;
			for(int i = 0, len = jewels.Count; i < len; ++i)
			{
				JSONNode jewel = jewels[i];
				Jewel arm = new Jewel(jewel);
				this.Jewels[arm.Id] = arm;
			}
		}

		private void ParseJewelsAmount(JSONNode json)
		{
			JSONArray amounts = json["jewelryAmounts"].AsArray;
			for(int i = 0, len = amounts.Count; i < len; ++i)
			{
				JSONNode amount = amounts[i];
				JewelAmount count = new JewelAmount(amount);
				JewelAmounts[count.ClassType] = count;
			}
		}

		/// <summary>
		/// The "enabled" flag is checked on the raw node, so a disabled armor is never constructed.
		/// </summary>
		private void ParseArmors(JSONNode json)
		{
			JSONArray Armors = json["armors"].AsArray;
			for(int i = 0, len = Armors.Count; i < len; ++i)
			{
				JSONNode arm = Armors[i];
				if(!arm["enabled"].AsBool)
					continue;
				Armor armor = new Armor(arm);
				this.Armors[armor.Id] = armor;
			}
		}

		/// <summary>
		/// Each entry is two ints cast straight to BoostType and BoostCategory. C# enum casts
		/// accept any int, so a value outside an enum is stored as is. Add throws on a repeated
		/// boost type.
		/// </summary>
		private void ParseBoostCategories(JSONNode json)
		{
			JSONArray       categories = json["boostCategories"].AsArray;
			if (categories == null)
				return;

			for (int i = 0, len = categories.Count; i < len; ++i)
			{
				JSONNode    node = categories[i];
				BoostType   type = (BoostType)node["boostType"].AsInt;
				BoostCategory category = (BoostCategory)node["category"].AsInt;

				BoostCategories.Add(type, category);
			}
		}
		
		/// <summary>
		/// Keyed by the Type each BoostTypeInfo reports; Add throws on a repeated type.
		/// </summary>
		private void ParseBoostTypes(JSONNode json)
		{
			JSONArray       types = json["boostTypes"].AsArray;

			if (types == null)
				return;

			for (int i = 0, len = types.Count; i < len; ++i)
			{
				JSONNode    node = types[i];
				BoostTypeInfo   type = new BoostTypeInfo(node);
				
				BoostTypes.Add(type.Type, type);
			}
		}
		
		/// <summary>
		/// VIP levels come from "vipStatuses"; Add throws on a repeated level id.
		/// </summary>
		private void ParseVipLevels(JSONNode json)
		{
			JSONArray       levels = json["vipStatuses"].AsArray;
			
			if (levels == null)
				return;
			
			for (int i = 0, len = levels.Count; i < len; ++i)
			{
				JSONNode    node = levels[i];
				VipLevel    level = new VipLevel(node);
				
				VipLevels.Add(level.Id, level);
			}
		}
		
		/// <summary>
		/// Passes the whole root node, not a sub-node, to ClientSettings.Parse.
		/// </summary>
		private void ParseClientSettings(JSONNode json)
		{
			ClientSettings.Parse(json);
		}
		
		/// <summary>
		/// A later constant with the same Key replaces the earlier one; GetConstant reads this map.
		/// </summary>
		private void ParseCommonConstants(JSONNode json)
		{
			JSONArray commons = json["commons"].AsArray;
			if (commons == null)
				return;
			
			for (int i = 0, len = commons.Count; i < len; ++i)
			{
				JSONNode    node = commons[i];
				CommonConstantItem constant = new CommonConstantItem(node);
				
				Commons[constant.Key] = constant;
			}
		}

		/// <summary>
		/// Cleared first, so this map holds only the skins of the current document.
		/// </summary>
		private void ParseHeroSkins(JSONNode json)
		{
			HeroSkins.Clear();
			JSONArray arr = json["heroSkins"].AsArray;
			for(int i = 0, len = arr.Count; i < len; ++i)
			{
				JSONNode node = arr[i];
				HeroSkin skin = new HeroSkin(node);
				HeroSkins[skin.Id] = skin;
			}
		}

		/// <summary>
		/// Read from "dailyAwards"; a repeated id keeps the last award.
		/// </summary>
		private void ParseDailyAwards(JSONNode json)
		{
			JSONArray awards = json["dailyAwards"].AsArray;
			for (int i=0; i<awards.Count; ++i)
			{
				JSONNode award = awards[i];
				Award TempAward = new Award(award);
				this.Awards[TempAward.Id] = TempAward;
			}
		}

		/// <summary>
		/// Read from "dailyLoginBonuses"; a repeated id keeps the last entry.
		/// </summary>
		private void ParseDailyLoginAwards(JSONNode json)
		{
			JSONArray loginAwards = json["dailyLoginBonuses"].AsArray;
			for (int i=0; i<loginAwards.Count; ++i)
			{
				JSONNode loginAward = loginAwards[i];
				LoginAward NewLoginAward = new LoginAward(loginAward);
				this.LoginAwards[NewLoginAward.Id] = NewLoginAward;
			}
		}

		/// <summary>
		/// Add throws on a repeated dignity id.
		/// </summary>
		private void ParseDignities(JSONNode json)
		{
			JSONArray dignities = json["dignities"].AsArray;
			for (int i = 0, len = dignities.Count; i < len; ++i)
			{
				JSONNode node = dignities[i];
				Dignity dign = new Dignity(node);
				Dignities.Add(dign.Id, dign);
			}
		}		
		
		/// <summary>
		/// Wonders come from the "wonderType" key; Add throws on a repeated id.
		/// </summary>
		private void ParseWonders(JSONNode json)
		{
			JSONArray wonders = json["wonderType"].AsArray;
			for (int i = 0, len = wonders.Count; i < len; ++i)
			{
				JSONNode node = wonders[i];
				Wonder wonder = new Wonder(node);
				Wonders.Add(wonder.Id, wonder);
			}
		}
		
		/// <summary>
		/// Reads an object whose keys are category ids as strings and whose values are arrays of
		/// skill ids, and inverts it: {"3": [10, 12]} yields 10→3 and 12→3. Convert.ToInt32 throws
		/// FormatException on a non-numeric key or value, and Add throws if a skill appears under
		/// two categories.
		/// </summary>
		private void ParseHeroSkillsCategories(JSONNode json)
		{
			HeroSkillsCategories.Clear();

			JSONNode    categories = json["skillCategories"];
			if (categories == null)
				return;

			IEnumerable<string>     keys = categories.GetKeys();
			if (keys == null)
				return;

			foreach (string category in keys)
			{
				JSONNode    node = categories[category];
				if (node == null)
					continue;

				int         category_id = Convert.ToInt32(category);
				JSONArray   list = node.AsArray;

				for (int i = 0; i < list.Count; ++i)
				{
					HeroSkillsType  skillId = (HeroSkillsType)Convert.ToInt32(list[i].Value);
					HeroSkillsCategories.Add(skillId, category_id);
				}
			}
		}

		/// <summary>
		/// Reads allianceCrestParts.icons into CrestIcon entries, then
		/// allianceCrestParts.colorForms into CrestColor entries. If the icons array is missing,
		/// the method returns before it reads the color list.
		/// </summary>
		private void ParseCrests(JSONNode json)
		{
			JSONNode    root = json["allianceCrestParts"];
			if (root == null)
				return;

			JSONArray   arr = root["icons"].AsArray;
			if (arr == null)
				return;

			for (int i = 0, cnt = arr.Count; i < cnt; ++i)
			{
				JSONNode    node = arr[i];
				CrestIcon   icon = new CrestIcon(node);

				AllianceCrestsIcons.Add(icon.Id, icon);
			}

			arr = root["colorForms"].AsArray;
			if (arr == null)
				return;

			for (int i = 0, cnt = arr.Count; i < cnt; ++i)
			{
				JSONNode    node = arr[i];
				CrestColor  color = new CrestColor(node);

				AllianceCrestsColors.Add(color.Id, color);
			}
		}

		/// <summary>
		/// Both ints are cast straight to BonusType and BonusCategory; Add throws on a repeated
		/// bonus type.
		/// </summary>
		private void ParseBonusCategories(JSONNode json)
		{
			JSONArray   cats = json["bonusCategories"].AsArray;
			if (cats == null)
				return;
			
			for (int i = 0, cnt = cats.Count; i < cnt; ++i)
			{
				JSONNode    node = cats[i];
				Bonuses.Add((BonusType)node["bonusType"].AsInt, (BonusCategory)node["category"].AsInt);
			}

		}

		/// <summary>
		/// Keyed by the unit type each AttackPriority reports; Add throws on a repeated type.
		/// </summary>
		private void ParseAttackPriorityForClients(JSONNode json)
		{
			JSONArray attack = json["attackPriorityForClients"].AsArray;
			if(attack == null)
				return;

			for(int i = 0, count = attack.Count; i < count; ++i)
			{
				JSONNode node = attack[i];
				AttackPriority attackPriority = new AttackPriority(node);
				AttackPriorities.Add(attackPriority.Type, attackPriority);
			}
		}

		/// <summary>
		/// Each entry's "_id" becomes the ProtectionType key, and its "url" node is stored as the
		/// string value.
		/// </summary>
		private void ParseProtectionsIcons(JSONNode json)
		{
			JSONArray root = json["protectionsUrl"].AsArray;
			if(root == null)
				return;

			for(int i = 0, count = root.Count; i < count; ++i)
			{
				JSONNode node = root[i];
				ProtectionType type = (ProtectionType)node["_id"].AsInt;
				ProtectionsIcons.Add(type, node["url"]);
			}
		}

		/// <summary>
		/// The icons node is read as a numbered set. With Count 3, the keys looked up are "Icon1",
		/// "Icon2" and "Icon3", stored under 1, 2 and 3. Names must run from Icon1 without gaps for
		/// every icon to be found.
		/// </summary>
		private void ParseAlliancePositionsIcons(JSONNode json)
		{
			JSONNode root = json["clientSettings"];
			if(root == null)
				return;
			
			JSONNode icons = root["AlianceIcons"];
			if(icons == null)
				return;

			for(int i = 0, count = icons.Count; i < count; ++i)
			{
				int keyid = i+1;
				AlliancePositinsIcons.Add(keyid, icons["Icon"+keyid]);
			}
		}

		/// <summary>
		/// Hero sets are keyed by SetId; a repeated id keeps the last set.
		/// </summary>
		private void ParseHeroSets(JSONNode json)
		{
			JSONArray arr = json["heroSets"].AsArray;
			for (int i=0; i<arr.Count; ++i)
			{
				JSONNode node = arr[i];
				HeroSet set = new HeroSet(node);
				HeroSets[set.SetId] = set;
			}
		}
		
		/// <summary>
		/// Returns 0 when the node has no "fractionId" key; HeroSkin uses this for its FractionId.
		/// </summary>
		public static int GetFractionId(JSONNode node)
		{
			return node.ContainsKey("fractionId") ? node["fractionId"].AsInt : 0;
		}
	}
}
