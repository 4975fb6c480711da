/*
 * Turns server popup events into colored notification text and wraps raw socket payloads.
 * PopupEventData reads the type id "t" and loads that type's localized template. It then fills the
 * template's placeholders through string.Format with values taken from the event, usually
 * localized names looked up by id fields. Some types also pick a sound or collect presents. Every
 * inserted value is wrapped in color tags that restore the surrounding text color afterwards.
 * SocketEventData holds one JSON payload and offers typed getters that return defaults for missing
 * keys. SocketMessageEventArgs carries one SocketEventData to event handlers.
 */
using SimpleJson;
using System;
using System.Collections.Generic;
using Vikings = Braredex.Vikings;

namespace Server
{
	public class PopupEventData
	{
		/// <summary>
		/// Holds the colored template first, and the DumbReplacer overloads then format it in
		/// place. Some cases overwrite it with a freshly built string, and formatting failures
		/// replace it with a fallback message.
		/// </summary>
		public string NotificationText = string.Empty;
		public List<Data.PresentData> NotificationPresents = new List<Data.PresentData>();
		/// <summary>
		/// Set once from "t" and used for three things: choosing the template, choosing the switch
		/// case, and numbering the fallback and error texts.
		/// </summary>
		public readonly int NotificationTypeID;
		/// <summary>
		/// Only the Presents_Getting case sets this, and it is true when the "prs" array has at
		/// least one element.
		/// </summary>
		public bool isPresentsInclude;
		/// <summary>
		/// Stays empty unless a case assigns a named sound, as the material, armor, boost and
		/// booster cases do.
		/// </summary>
		public string sound = string.Empty;

		/// <summary>
		/// The steps must run in this order: the template has to be in NotificationText before any
		/// DumbReplacer call, because each overload formats that field in place.
		/// </summary>
		public PopupEventData(SocketEventData data)
		{
			// GetInt returns 0 when "t" is missing, so such an event is treated as type 0.
			NotificationTypeID = data.GetInt("t");
			// The template is wrapped in the main color, and its {0}, {1} and {2} placeholders are
			// filled later by the switch.
			NotificationText = SetTextWithMainColor(Language.Message.Notifications[NotificationTypeID].Value);
			// For an id that has no PopupMessageType member, the enum's ToString logs the bare
			// number.
			CoreBase.Log(((Vikings.Server.API.PopupMessageType)NotificationTypeID).ToString());


			// Types with an empty case, or with no case at all, keep the main-colored template
			// exactly as loaded.
			switch ((Vikings.Server.API.PopupMessageType)NotificationTypeID)
			{
				case Vikings.Server.API.PopupMessageType.Building_Select:
					// When the name lookup yields null, a "Notify error" text with the type id is
					// inserted in place of the name, so the popup still shows something.
					if (Language.Buildings.Name[data.GetInt("bid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(
							Language.Buildings.Name[data.GetInt("bid")].Value, GetItemColor());
					break;
				// The level "l" goes through the two-argument overload, which reformats it with a
				// number separator when it parses as an integer.
				case Vikings.Server.API.PopupMessageType.Researches_Select:
					if (Language.Researches.Name[data.GetInt("rid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Researches.Name[data.GetInt("rid")].Value, data.GetString("l"),
							GetItemColor(), GetItemColor());
					break;
				// The count "c" arrives as a string, and the two-argument overload reformats it
				// when it is an integer.
				case Vikings.Server.API.PopupMessageType.Items_Getting:
					if (Language.Items.Name[data.GetInt("iid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Items.Name[data.GetInt("iid")].Value, data.GetString("c"),
							GetItemColor(), GetItemColor());
					break;
				// The count here is already passed through FormatNumberWithSeparator before it is
				// inserted.
				case Vikings.Server.API.PopupMessageType.Unit_Getting:
					if (Language.Units.Name[data.GetInt("uid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Units.Name[data.GetInt("uid")].Value,
							Helper.FormatNumberWithSeparator(data.GetInt("c")), GetItemColor(), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Building_Level:
					if (Language.Buildings.Name[data.GetInt("bid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Buildings.Name[data.GetInt("bid")].Value, data.GetString("bl"),
							GetItemColor(), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.City_Captured:
					DumbReplacer(data.GetString("bid"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Alliance_Enter:
					break;
				case Vikings.Server.API.PopupMessageType.Alliance_Leave:
					break;
				case Vikings.Server.API.PopupMessageType.Presents_Getting:
					// Each array element becomes one PresentData; this type does not format the
					// text itself.
					JSONArray prs = data.GetArray("prs");
					isPresentsInclude = prs.Count > 0;
					foreach (JSONNode item in prs)
					{
						NotificationPresents.Add(new Data.PresentData(item));
					}
					break;
				case Vikings.Server.API.PopupMessageType.Materials_Getting:
					if (Language.Materials.Name[data.GetInt("mid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
					{
						// Three values are inserted: the material name, the quality name and the
						// count. "cid" selects both the quality label and the color of the second
						// value.
						DumbReplacer(Language.Materials.Name[data.GetInt("mid")].Value,
							(string)Language.Forge_Dialog.Material_Types[data.GetInt("cid")], data.GetString("c"),
							GetItemColor(), GetColorByItemClass((MaterialClassType)data.GetInt("cid")),
							GetItemColor());
						// The sound is set only when the name resolved, not on the error branch.
						sound = "thing_create_end";
					}
					break;
				case Vikings.Server.API.PopupMessageType.Armors_AddedToQueue:
					// Both the armor name and the material name must resolve; if either is
					// missing, the single error argument is used instead.
					if (Language.Armors.Armors_Name[data.GetInt("aid")] == null
					    || Language.Materials.Name[data.GetInt("mid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Armors.Armors_Name[data.GetInt("aid")].Value,
							Language.Materials.Name[data.GetInt("mid")].Value,
							(string)Language.Forge_Dialog.Material_Types[data.GetInt("cid")],
							GetItemColor(), GetItemColor(),
							GetColorByItemClass((MaterialClassType)data.GetInt("cid")));
					break;
				case Vikings.Server.API.PopupMessageType.Armors_Created:
					if (Language.Armors.Armors_Name[data.GetInt("aid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
					{
						// This case reads the quality from "qid", where the Materials_Getting case
						// reads it from "cid".
						DumbReplacer(Language.Armors.Armors_Name[data.GetInt("aid")].Value,
							(string)Language.Forge_Dialog.Material_Types[data.GetInt("qid")], GetItemColor(),
							GetColorByItemClass((MaterialClassType)data.GetInt("qid")));
						sound = "thing_create_end";
					}
					break;
				case Vikings.Server.API.PopupMessageType.Armors_Moved:
					break;
				case Vikings.Server.API.PopupMessageType.Alliance_City_Captured:
					// The second argument is an empty string, so its TryParse fails and the
					// inserted value stays empty.
					DumbReplacer(data.GetString("fn"), string.Empty, GetItemColor(), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Follower_Come_To_Level:
					break;
				case Vikings.Server.API.PopupMessageType.Achievement_Complete:
					DumbReplacer(data.GetString("fn"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Alliance_Message_New:
					DumbReplacer(data.GetString("n"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Alliance_New_Request:
					DumbReplacer(data.GetString("fn"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Alliance_Friendship:
					// The name comes from the local user's alliance, not from the event payload.
					DumbReplacer(CoreBase.Game.User.Alliance.Name, GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Alliance_Start_Alliance_Battle:
					DumbReplacer(data.GetString("an"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Friend_Added:
					DumbReplacer(data.GetString("fn"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Friend_Request_New:
					break;
				case Vikings.Server.API.PopupMessageType.Alliance_Change_Position:
					if (Language.Alliance_PlayerIn_Dialog.Positions[data.GetInt("rid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Alliance_PlayerIn_Dialog.Positions[data.GetInt("rid")].Value,
							GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Alliance_Dissolve:
					break;
				case Vikings.Server.API.PopupMessageType.Follower_Remove_Building:
					break;
				case Vikings.Server.API.PopupMessageType.Follower_Remove_Research:
					break;
				case Vikings.Server.API.PopupMessageType.Follower_Remove_Armor:
					break;
				case Vikings.Server.API.PopupMessageType.Follower_Remove_Skill:
					break;
				case Vikings.Server.API.PopupMessageType.Follower_Remove_Unit:
					break;
				case Vikings.Server.API.PopupMessageType.Skill_Upgrade_queued:
					if (Language.Hero_Skills.Name[data.GetInt("sid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Hero_Skills.Name[data.GetInt("sid")].Value,
							data.GetString("l"),
							GetItemColor(), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Follower_Remove_Item:
					break;
				case Vikings.Server.API.PopupMessageType.Boosts_Activate:
					if (Language.Boosts.BoostsName[data.GetInt("bid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
					{
						DumbReplacer(Language.Boosts.BoostsName[data.GetInt("bid")], GetItemColor());
						// Only boost id 65 sets a sound; every other id leaves sound empty.
						if (data.GetInt("bid") == 65)
							sound = "active_city_skin";
					}
					break;
				case Vikings.Server.API.PopupMessageType.Boosts_Complete:
					if (Language.Boosts.BoostsName[data.GetInt("bid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
					{
						DumbReplacer(Language.Boosts.BoostsName[data.GetInt("bid")], GetItemColor());
						if (data.GetInt("bid") == 65)
							sound = "complete_city_skin";
					}
					break;
				case Vikings.Server.API.PopupMessageType.Quests_Complete:
					if (Language.Quests.QuestsName[data.GetInt("qid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Quests.QuestsName[data.GetInt("qid")], GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Icon_Getting:
					DumbReplacer(data.GetString("mid"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.Icon_Upgrade:
					break;
				case Vikings.Server.API.PopupMessageType.City_Catastrophe:
					// This reads the nested "usr"."fn" straight from Data, so it skips the
					// missing-key defaults that GetString provides.
					DumbReplacer(data.Data["usr"]["fn"].Value, GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.ALLIANCE_ENTER_KD:
					break;
				case Vikings.Server.API.PopupMessageType.QUEST_VIKINGS_UNLOCK:
					DumbReplacer(CoreBase.Game.User.Alliance.Name, GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.INVADER_CAPTURE:
					string username = data.GetString("fn");
					DumbReplacer(username, GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.ITEM_TO_BUY:
					if (Language.Items.Name[data.GetInt("iid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer((string)Language.Items.Name[data.GetInt("iid")], GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.FAME_ADD:
					break;
				case Vikings.Server.API.PopupMessageType.BUILDING_UPGRADED:
					if (Language.Buildings.Name[data.GetInt("bid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer((string)Language.Buildings.Name[data.GetInt("bid")], GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.PACKET_OFFER:
					break;
				case Vikings.Server.API.PopupMessageType.SALE_BANNER:
					break;
				case Vikings.Server.API.PopupMessageType.ALLIANCE_LEVEL_REACHED:
					DumbReplacer(data.GetString("an"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.ARMORREACH_WARNING:
					break;
				case Vikings.Server.API.PopupMessageType.ARMORREACH_END:
					break;
				case Vikings.Server.API.PopupMessageType.ADD_ENENMY:
					DumbReplacer(data.GetString("fn"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.ADD_IGNORE:
					DumbReplacer(data.GetString("fn"), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.SALE_BANNER_DELAYED:
					{
						// The text is picked from the "cap" entries whose "l" matches the current
						// language, and the last match wins. "NO LOCALIZATION" stays when no entry
						// matches.
						string competitionBonus = "NO LOCALIZATION";
						foreach (var localization in data.GetArray("cap"))
						{
							if (localization["l"].Value == LanguageInitializer.currentLang)
								competitionBonus = localization["t"];
						}
						DumbReplacer(competitionBonus, GetItemColor());
					}
					break;
				case Vikings.Server.API.PopupMessageType.SALE_HERO_PACK:
					{
						string competitionBonus = "NO LOCALIZATION";
						foreach (var localization in data.GetArray("cap"))
						{
							if (localization["l"].Value == LanguageInitializer.currentLang)
								competitionBonus = localization["t"];
						}
						DumbReplacer(competitionBonus, GetItemColor());
					}
					break;
				case Vikings.Server.API.PopupMessageType.MAP_EVENT_HIDEITEM:
				case Vikings.Server.API.PopupMessageType.MAP_EVENT_HIDEITEM_END:
					{
						// Among started competitions of the three listed types, this keeps the one
						// with the latest FinishTime. Because the comparison is strict, a tie
						// keeps the entry found first.
						CompetitionData competition = null;
						DateTime lastFinihsTime = DateTime.MinValue;
						foreach (var item in CoreBase.Game.User.Competitions)
						{
							if (item.Value.CompetitionStatus == Vikings.Server.API.Dictionary.CompetitionStatus.Started)
								if (item.Value.CompetitionsType == Vikings.Server.API.Dictionary.CompetitionsType.Treasures || item.Value.CompetitionsType == Vikings.Server.API.Dictionary.CompetitionsType.BusinessTripEvent || item.Value.CompetitionsType == Vikings.Server.API.Dictionary.CompetitionsType.TimeAlmanac)
									if (item.Value.FinishTime > lastFinihsTime)
									{
										competition = item.Value;
										lastFinihsTime = item.Value.FinishTime;
									}
						}
						// With no matching competition, the template stays unformatted.
						if (competition != null)
						{
							string competitionBonus = competition.GetCaption();
							DumbReplacer(competitionBonus, GetItemColor());
						}
					}
					break;
				case Vikings.Server.API.PopupMessageType.ITEM_TO_BUY_WITHOUT:
					if (Language.Items.Name[data.GetInt("iid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Items.Name[data.GetInt("iid")].Value,
							data.GetString("c"),
							GetItemColor(), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.DEFAULT_REVARD:
					// skipTryParse is true because both values are already formatted award
					// strings, so the overload does not parse them again as integers.
					DumbReplacer(
						Helper.FormatAwardValueWithSeparator(data.GetFloat("p")),
						Helper.FormatAwardValueWithSeparator(data.GetFloat("p2")),
						GetItemColor(),
						GetItemColor(),
						true);
					break;
				case Vikings.Server.API.PopupMessageType.UNITS_TO_BUY:
					if (Language.Units.Name[data.GetInt("uid")] == null)
						DumbReplacer("Notify error " + NotificationTypeID, GetItemColor());
					else
						DumbReplacer(Language.Units.Name[data.GetInt("uid")].Value,
							Helper.FormatNumberWithSeparator(data.GetInt("c")),
							GetItemColor(), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.ITEM_BUY_ERROR:
					if (Language.Items.Name[data.GetInt("iid")] == null)
						DumbReplacer($"Notify error {NotificationTypeID}", GetItemColor());
					else
						DumbReplacer(Language.Items.Name[data.GetInt("iid")].Value,
							data.GetString("c"),
							GetItemColor(), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.CONTRACT_CARD_TO_BUY_ERROR:
					break;
				case Vikings.Server.API.PopupMessageType.ADD_ALLIANCE_MEMBER:
					DumbReplacer(
										data.GetString("n"),
										Language.Alliance_PlayerIn_Dialog.Positions[data.GetInt("rid")].Value,
										GetItemColor(), GetItemColor());
					break;
				case Vikings.Server.API.PopupMessageType.JEWELLERY_ADD:
					DumbReplacer(
						Language.Jewellery_Dialog.StoneName[data.GetInt("tid")].Value,
						(string)Language.Forge_Dialog.Material_Types[data.GetInt("qid")],
						GetItemColor(),
						GetColorByItemClass((MaterialClassType)data.GetInt("qid")));
					break;
				case Vikings.Server.API.PopupMessageType.JEWELLERY_EQUIP:
					DumbReplacer(
						Language.Jewellery_Dialog.StoneName[data.GetInt("jt")].Value,
						(string)Language.Forge_Dialog.Material_Types[data.GetInt("ct")],
						GetItemColor(),
						GetColorByItemClass((MaterialClassType)data.GetInt("ct")));
					break;
				case Vikings.Server.API.PopupMessageType.JEWELLERY_UNEQUIP:
					DumbReplacer(
						Language.Jewellery_Dialog.StoneName[data.GetInt("jt")].Value,
						(string)Language.Forge_Dialog.Material_Types[data.GetInt("ct")],
						GetItemColor(),
						GetColorByItemClass((MaterialClassType)data.GetInt("ct")));
					break;
				case Vikings.Server.API.PopupMessageType.UPDATA_BOOSTER:
					// The "cnt" value is read as an int and stored in a double for
					// FormatNumberWithSeparator. The text is then rebuilt from the template with
					// SetTextWithItemColor instead of _bbcode.
					double boostValue = data.Data["cnt"].AsInt;
					NotificationText =
						string.Format(
							SetTextWithMainColor(Language.Message.Notifications[NotificationTypeID].Value),
							SetTextWithItemColor(Helper.FormatNumberWithSeparator(boostValue)));
					sound = "lazareth_count_deleted";
					break;
				case Vikings.Server.API.PopupMessageType.ARMORS_ON_SALE_DELAYED:

					string armorPart = string.Empty;
					// Maps the armor's protection type to a localized part name; any other type
					// leaves armorPart empty.
					switch (
						CoreBase.Game.Dictionary.Armors[data.GetInt("ai")].ProtectionType)
					{
						case Vikings.Server.API.Dictionary.ProtectionType.Body:
							armorPart = Language.ArmorsMoreDetailed_Dialog.Armor
								;
							break;
						case Vikings.Server.API.Dictionary.ProtectionType.Boots:
							armorPart = Language.ArmorsMoreDetailed_Dialog.Boots
								;
							break;
						case Vikings.Server.API.Dictionary.ProtectionType.Helmet:
							armorPart = Language.ArmorsMoreDetailed_Dialog.Helmet
								;
							break;
						case Vikings.Server.API.Dictionary.ProtectionType.Weapon:
							armorPart = Language.ArmorsMoreDetailed_Dialog.Weapon
								;
							break;
						case Vikings.Server.API.Dictionary.ProtectionType.Jewelry:
							armorPart = Language.ArmorsMoreDetailed_Dialog.Amulet
								;
							break;
					}

					NotificationText = string.Format(
						SetTextWithMainColor(Language.Message.Notifications[NotificationTypeID].Value),
						SetTextWithItemColor(Language.Armors.Armors_Name[data.GetInt("ai")].Value),

						SetTextWithItemColor(armorPart));

					break;
				case Vikings.Server.API.PopupMessageType.ARMORS_MOVE_TO_FORGE:
				case Vikings.Server.API.PopupMessageType.INVALID_LOOT_VALUE:
					break;
				case Vikings.Server.API.PopupMessageType.CONTRACT_CARD_AVAILABLE:
				case Vikings.Server.API.PopupMessageType.SPACE_STATION_FINISHED:
					NotificationText =
						string.Format(
							SetTextWithMainColor(Language.Message.Notifications[NotificationTypeID].Value),
							SetTextWithItemColor(data.GetInt("sid").ToString()));
					break;
				case Vikings.Server.API.PopupMessageType.KINGDOM_BATTLE_STARTED:
				case Vikings.Server.API.PopupMessageType.KINGDOM_BATTLE_OVER:
					CompetitionData kingdomBattleComp;
					// TryGetValue leaves kingdomBattleComp null when the id is absent, and in that
					// case the template stays unformatted.
					CoreBase.Game.User.Competitions.TryGetValue(CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId, out kingdomBattleComp);
					if (kingdomBattleComp != null)
					{
						NotificationText =
							string.Format(
								SetTextWithMainColor(Language.Message.Notifications[NotificationTypeID].Value),
								SetTextWithItemColor(kingdomBattleComp.GetCaption()));
					}
					break;
				case Vikings.Server.API.PopupMessageType.ITEM_TO_BUY_MASS:
					// This formats the raw localized template, not the main-colored
					// NotificationText, and wraps the whole result in the multi-item color. The
					// arguments are the item name, a bought or used word chosen by "bu", the count
					// "c", and the duration built from the "tm" seconds.
					NotificationText =
						SetMultiItemNotificationText(
							string.Format(Language.Message.Notifications[NotificationTypeID], SetTextWithItemColor(Language.Items.Name[data.GetInt("iid")].Value),
								data.GetBool("bu") ? Language.Items_Mass_Use.Buyed : Language.Items_Mass_Use.Used,
								SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("c"))),
								SetCountText(Helper.SecondsToString(data.GetInt("tm"), " "))));
					break;
				case Vikings.Server.API.PopupMessageType.ARMORS_TO_BUY_MASS:
					NotificationText =
						SetMultiItemNotificationText(string.Format(Language.Message.Notifications[NotificationTypeID], SetTextWithItemColor(Language.Items.Name[data.GetInt("iid")].Value),
							data.GetBool("bu") ? Language.Items_Mass_Use.Buyed : Language.Items_Mass_Use.Used,
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("c"))),
							MakeMaterialsString(data.GetArray("mat"))));
					break;
				case Vikings.Server.API.PopupMessageType.JWLS_TO_BUY_MASS:
					NotificationText =
						SetMultiItemNotificationText(string.Format(Language.Message.Notifications[NotificationTypeID], SetTextWithItemColor(Language.Items.Name[data.GetInt("iid")].Value),
							data.GetBool("bu") ? Language.Items_Mass_Use.Buyed : Language.Items_Mass_Use.Used,
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("c"), ",")),
							MakeMaterialsString(data.GetArray("jwl"))));
					break;
				case Vikings.Server.API.PopupMessageType.TIME_FRACTIONS_ADDED:
					NotificationText =
						SetMultiItemNotificationText(string.Format(Language.Message.Notifications[NotificationTypeID], SetTextWithItemColor(Language.Items.Name[data.GetInt("iid")].Value),
							data.GetBool("bu") ? Language.Items_Mass_Use.Buyed : Language.Items_Mass_Use.Used,
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("c"), ",")),
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("v"), ","))));
					break;
				case Vikings.Server.API.PopupMessageType.TIME_FRACTIONS_MAX_ADD_ERROR:
					NotificationText =
						SetMultiItemNotificationText(string.Format(Language.Message.Notifications[NotificationTypeID], SetTextWithItemColor(Language.Items.Name[data.GetInt("iid")].Value),
							data.GetBool("bu") ? Language.Items_Mass_Use.Buyed : Language.Items_Mass_Use.Used,
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("c"), ",")),
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("v"), ","))));
					break;
				case Vikings.Server.API.PopupMessageType.TIME_FRACTIONS_MIN_SUBTRACT_ERROR:
					NotificationText =
						SetMultiItemNotificationText(string.Format(Language.Message.Notifications[NotificationTypeID], SetTextWithItemColor(Language.Items.Name[data.GetInt("iid")].Value),
							data.GetBool("bu") ? Language.Items_Mass_Use.Buyed : Language.Items_Mass_Use.Used,
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("c"), ",")),
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("v"), ","))));
					break;
				case Vikings.Server.API.PopupMessageType.TIME_FRACTIONS_DANGER_SELL:
					NotificationText =
						SetMultiItemNotificationText(string.Format(Language.Message.Notifications[NotificationTypeID], SetTextWithItemColor(Language.Items.Name[data.GetInt("iid")].Value),
							data.GetBool("bu") ? Language.Items_Mass_Use.Buyed : Language.Items_Mass_Use.Used,
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("c"), ",")),
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("v"), ","))));
					break;
				case Vikings.Server.API.PopupMessageType.FRACTIONS_ADDED:
					NotificationText =
						SetMultiItemNotificationText(string.Format(Language.Message.Notifications[NotificationTypeID], SetTextWithItemColor(Language.Items.Name[data.GetInt("iid")].Value),
							data.GetBool("bu") ? Language.Items_Mass_Use.Buyed : Language.Items_Mass_Use.Used,
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("c"), ",")),
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("v"), ","))));
					break;
				case Vikings.Server.API.PopupMessageType.TIME_FRACTIONS_NOT_ENOUGH:
					// Only three arguments are supplied, so this type's template may reference at
					// most {0} to {2}.
					NotificationText =
						SetMultiItemNotificationText(string.Format(Language.Message.Notifications[NotificationTypeID], SetTextWithItemColor(Language.Items.Name[data.GetInt("iid")].Value),
							data.GetBool("bu") ? Language.Items_Mass_Use.Buyed : Language.Items_Mass_Use.Used,
							SetCountText(Helper.FormatNumberWithSeparator(data.GetInt("c"), ","))));
					break;
			}
		}

		/// <summary>
		/// Formats NotificationText with a single colored value. A template that references {1} or
		/// higher throws a FormatException with only one argument, and the catch then replaces the
		/// whole text with a fixed message plus the type id and logs it.
		/// </summary>
		private void DumbReplacer(string arg1, string color1)
		{
			try
			{
				// A null arg1 does not reach string.Format as null, because _bbcode concatenates
				// it as empty text.
				NotificationText = string.Format(NotificationText, _bbcode(arg1, color1));
			}
			catch (Exception)
			{
				NotificationText = "Несоответвие строки локализации с реализацией. №" + NotificationTypeID;
				UnityEngine.Debug.Log("Несоответвие строки локализации с реализацией.");
			}
		}

		/// <summary>
		/// Two-value variant of the formatter, with the same fallback on failure.
		/// </summary>
		private void DumbReplacer(string arg1, string arg2, string color1, string color2, bool skipTryParse = false)
		{
			int arg2Int;
			// When arg2 is an integer string, it is reformatted with a separator, so for example
			// "1500" passes through FormatNumberWithSeparator(1500). skipTryParse leaves text that
			// is already formatted untouched.
			if (!skipTryParse && int.TryParse(arg2, out arg2Int))
				arg2 = Helper.FormatNumberWithSeparator(Convert.ToInt32(arg2Int));
			try
			{
				NotificationText = string.Format(NotificationText, _bbcode(arg1, color1),
					_bbcode(arg2, color2));
			}
			catch (Exception)
			{
				NotificationText = "Несоответвие строки локализации с реализацией. №" + NotificationTypeID;
				UnityEngine.Debug.Log("Несоответвие строки локализации с реализацией.");
			}
		}

		/// <summary>
		/// Three-value variant of the formatter, which does no integer parsing and has the same
		/// fallback on failure.
		/// </summary>
		private void DumbReplacer(string arg1, string arg2, string arg3, string color1, string color2,
			string color3)
		{
			try
			{
				NotificationText = string.Format(NotificationText,
					_bbcode(arg1, color1),
					_bbcode(arg2, color2),
					_bbcode(arg3, color3));
			}
			catch (Exception)
			{
				NotificationText = "Несоответвие строки локализации с реализацией. №" + NotificationTypeID;
				UnityEngine.Debug.Log("Несоответвие строки локализации с реализацией.");
			}
		}

		/// <summary>
		/// Closes the current color, applies the value's color, closes it and reopens the text
		/// color, so the template text after the value keeps its tint. For example, ("Axe",
		/// "ffffff") gives "[-][ffffff]Axe[-][FFE49C]".
		/// </summary>
		private string _bbcode(string value, string color = "ffffff")
		{
			return "[-][" + color + "]" + value + "[-][" + GetTextColor() + "]";

		}

		/// <summary>
		/// For each entry, appends the material name from "t", then the quality name from "c" in
		/// parentheses, colored by that same class, then "x" and the "q" value in the text color.
		/// Entries are joined by ", ", so two entries give "A [..](..)[-] [..]x3[-], B ...". An
		/// empty array gives an empty string.
		/// </summary>
		private string MakeMaterialsString(JSONArray matArray)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < matArray.Count; i++)
			{
				var type = matArray[i]["t"].AsInt;
				var quality = matArray[i]["q"].AsInt;
				var grade = matArray[i]["c"].AsInt;
				sb.Append((string)Language.Materials.Name[type])
					.Append(" [")
					.Append(GetColorByItemClass((MaterialClassType)grade))
					.Append("](")
					.Append((string)Language.Forge_Dialog.Material_Types[grade])
					.Append(")[-]")
					.Append(" [" + GetTextColor() + "]x")
					.Append(quality)
					.Append("[-]");
				if (i != matArray.Count - 1)
					sb.Append(", ");
			}
			return sb.ToString();
		}



		/// <summary>
		/// The color helpers are virtual, so a subclass can retint popups without changing the
		/// switch.
		/// </summary>
		protected virtual string SetTextWithMainColor(string text)
		{
			return "[FFE49C]" + text + "[-]";
		}

		protected virtual string SetTextWithItemColor(string text)
		{
			return "[ffffff]" + text + "[-]";
		}

		protected virtual string SetMultiItemNotificationText(string text)
		{
			return "[dca563]" + text + "[-]";
		}

		protected virtual string SetCountText(string text)
		{
			return "[FFE49C]" + text + "[-]";
		}

		protected virtual string GetItemColor()
		{
			return "ffffff";
		}

		protected virtual string GetTextColor()
		{
			return "FFE49C";
		}

		/// <summary>
		/// Maps a material class to a hex color for tags. Usual and any unlisted class both fall
		/// back to "ffffff".
		/// </summary>
		protected virtual string GetColorByItemClass(MaterialClassType classType)
		{
			switch (classType)
			{
				case MaterialClassType.Legendary:
					return "efba00";
				case MaterialClassType.Epic:
					return "84268f";
				case MaterialClassType.Magic:
					return "1860aa";
				case MaterialClassType.Unusual:
					return "46870d";
				case MaterialClassType.Usual:
					return "ffffff";
				case MaterialClassType.Simple:
					return "7d7d7d";
				default:
					return "ffffff";
			}
		}
	}

	/// <summary>
	/// Wraps one socket message. Type, Id, FunctionId and Parameters are plain fields, and Data is
	/// the JSON payload that the getters read.
	/// </summary>
	public class SocketEventData
	{
		private JSONNode _data;
		public SocketEventType Type;
		public int Id;
		public int FunctionId;
		public JSONArray Parameters;

		/// <summary>
		/// ReceiveTime is stamped once, in local time, when the object is created, not when Data is
		/// assigned.
		/// </summary>
		public SocketEventData()
		{
			ReceiveTime = DateTime.Now;
		}

		public JSONNode Data
		{
			get { return _data; }
			// Assigning null stores null but returns early, so ActionField keeps the value from
			// the previous payload.
			set
			{
				_data = value;

				if (_data == null)
					return;

				// ActionField is null when the payload has no "e" key.
				ActionField = GetString("e");
			}
		}

		public string ActionField { get; private set; }

		public DateTime ReceiveTime { get; private set; }

		/// <summary>
		/// The typed getters return 0, false or null when the key is missing, the payload is null,
		/// or the key is empty, so callers never get an exception for a missing field.
		/// </summary>
		public int GetInt(string param)
		{
			var node = GetNode(param);
			return node != null ? node.AsInt : 0;
		}

		public bool GetBool(string param)
		{
			var node = GetNode(param);
			return node != null && node.AsBool;
		}

		public float GetFloat(string param)
		{
			var node = GetNode(param);
			return node != null ? node.AsFloat : 0;
		}

		public string GetString(string param)
		{
			var node = GetNode(param);
			return node != null ? node.Value : null;
		}

		public JSONArray GetArray(string param)
		{
			var node = GetNode(param);
			return node != null ? node.AsArray : null;
		}

		/// <summary>
		/// Every getter goes through this method, and it returns null unless _data is set, param is
		/// non-empty and the key is present. The ContainsKey check makes an absent key give null
		/// rather than relying on the indexer.
		/// </summary>
		private JSONNode GetNode(string param)
		{
			if (_data == null || string.IsNullOrEmpty(param))
				return null;

			if (!_data.ContainsKey(param))
				return null;

			return _data[param];
		}
	}

	/// <summary>
	/// Event arguments that carry one received SocketEventData; Event is set only by the
	/// constructor.
	/// </summary>
	public class SocketMessageEventArgs : EventArgs
	{
		public SocketMessageEventArgs(SocketEventData jo)
		{
			Event = jo;
		}

		public SocketEventData Event { get; private set; }
	}
}
