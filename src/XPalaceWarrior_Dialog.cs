/*
 * Maps hero-window labels to entries of the shared Language.listId table: each read-only property
 * returns the text stored under one fixed key, cast to string. The class holds no state of its own
 * and needs no setup, but the table must already hold each key before its property is read.
 * Nothing is cached, so every read looks the key up again and returns whatever the table holds at
 * that moment.
 */
using UnityEngine;
using SimpleJson;

/// <summary>
/// The class has no fields, so all instances are interchangeable: creating one per window or
/// sharing one gives the same texts.
/// </summary>
public class XPalaceWarrior_Dialog
{
	public string EnergyOfHero
	{
		get{ return (string)Language.listId["id2596"] ; }
	}
	public string Slot_Armor
	{
		get{ return (string)Language.listId["id2592"] ; }
	}
	public string NameOfHeroUpTo20Symbols
	{
		get{ return (string)Language.listId["id2601"] ; }
	}
	/// <summary>
	/// This property and HeroReachMaxLevel below read different keys, id8115 and id8110, so editing
	/// one text leaves the other unchanged.
	/// </summary>
	public string HeroReachMaxLevelWithWosklZnak
	{
		get{ return (string)Language.listId["id8115"] ; }
	}
	/// <summary>
	/// This property reads id3331, while Connected_Win_Name reads id2600, so the rename caption and
	/// the main caption are separate entries.
	/// </summary>
	public string Connected_Win_Name_ChangeName
	{
		get{ return (string)Language.listId["id3331"] ; }
	}
	public string MainTabSkills
	{
		get{ return (string)Language.listId["id12591"] ; }
	}
	public string MaxHeroEnergy
	{
		get{ return (string)Language.listId["id8109"] ; }
	}
	public string WithHelpOfItemRenamingHeroYouCanAtAnyMomentChangeNameOfYourHero
	{
		get{ return (string)Language.listId["id2603"] ; }
	}
	public string Tab_Info
	{
		get{ return (string)Language.listId["id2586"] ; }
	}
	public string EnterHeroNameOrUseExist
	{
		get{ return (string)Language.listId["id11879"] ; }
	}
	public string Slot_Boots
	{
		get{ return (string)Language.listId["id2591"] ; }
	}
	/// <summary>
	/// Slot_Decoration2 reads id2594 and Slot_Decoration1 reads id2593. The keys do not follow
	/// declaration order, so the key alone decides which text a property returns.
	/// </summary>
	public string Slot_Decoration2
	{
		get{ return (string)Language.listId["id2594"] ; }
	}
	public string InvadersTabSkills
	{
		get{ return (string)Language.listId["id12592"] ; }
	}
	public string WillBeAvailableOnReachingLevel
	{
		get{ return (string)Language.listId["id11881"] ; }
	}
	public string PointsOfSkills
	{
		get{ return (string)Language.listId["id2599"] ; }
	}
	public string EmptyHeroSkillsStats
	{
		get{ return (string)Language.listId["id11877"] ; }
	}
	public string PlayerHas
	{
		get{ return (string)Language.listId["id2602"] ; }
	}
	public string HeroReachMaxLevel
	{
		get{ return (string)Language.listId["id8110"] ; }
	}
	public string Connected_Win_Name
	{
		get{ return (string)Language.listId["id2600"] ; }
	}
	public string ChangeHeroAppearance
	{
		get{ return (string)Language.listId["id2595"] ; }
	}
	public string HerosSkillsTab
	{
		get{ return (string)Language.listId["id12593"] ; }
	}
	public string Slot_Helmet
	{
		get{ return (string)Language.listId["id2590"] ; }
	}
	public string ChangeHeroName
	{
		get{ return (string)Language.listId["id2588"] ; }
	}
	public string Slot_Weapon
	{
		get{ return (string)Language.listId["id2589"] ; }
	}
	public string HeroNameNoMoreText
	{
		get{ return (string)Language.listId["id11880"] ; }
	}
	public string Tab_Hero
	{
		get{ return (string)Language.listId["id2587"] ; }
	}
	public string Slot_Decoration1
	{
		get{ return (string)Language.listId["id2593"] ; }
	}
	public string TextForSkillPoints
	{
		get{ return (string)Language.listId["id11878"] ; }
	}
}
