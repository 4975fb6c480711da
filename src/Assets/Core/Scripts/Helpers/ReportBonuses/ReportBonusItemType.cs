/*
 * Kinds of source a report bonus item can come from, with Undefined as 0.
 */
namespace Assets.Core.Scripts.Helpers.ReportBonuses
{
    public enum ReportBonusItemType
    {
        Undefined,
        Bonus,
        Boost,
        Dignity,
        CitySkin,
        HeroSkill,
        Armor,
        Vip,
        Building
    }
}
