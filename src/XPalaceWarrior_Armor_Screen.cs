/*
 * Supplies text for an armour screen: the type label, military and economic bonus headings, the
 * required hero level and names of single stat bonuses, each read from Language.listId by fixed
 * key on every access.
 */
using System;

public class XPalaceWarrior_Armor_Screen
{
	public XPalaceWarrior_Armor_Screen ()
	{
	}

	public string	Type	{get{ return Language.listId [ "id2604"];}}
	public string	MilitaryBonuses	{get{ return Language.listId [ "id2605"];}}
	public string	DefenceOfMarksman	{get{ return Language.listId [ "id2609"];}}
	public string	Bonuses	{get{ return Language.listId [ "id5321"];}}
	public string	EconomicBonuses	{get{ return Language.listId [ "id2606"];}}
	public string	ProductionOfStone	{get{ return Language.listId [ "id2614"];}}
	public string	SpeedOfCraft	{get{ return Language.listId [ "id2611"];}}
	public string	ProductionOfFood	{get{ return Language.listId [ "id2612"];}}
	public string	DefenceOfCavalry	{get{ return Language.listId [ "id2610"];}}
	public string	ProductionOfWood	{get{ return Language.listId [ "id2613"];}}
	public string	AttackOfInfantry	{get{ return Language.listId [ "id2607"];}}
	/// <summary>
	/// RequiredHeroLevel (id5320) and Bonuses (id5321) sit apart from the id2604 to id2614 range
	/// the other labels use.
	/// </summary>
	public string	RequiredHeroLevel	{get{ return Language.listId [ "id5320"];}}
	public string	AttackOfSiege	{get{ return Language.listId [ "id2608"];}}
	
}
