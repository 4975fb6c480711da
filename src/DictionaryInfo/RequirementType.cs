/*
 * Requirement kinds are a building, a research or a hero skill, after Undefined.
 */
namespace DictionaryInfo
{
    public enum RequirementType
    {
        Undefined,
        Building,
        Research,
        HeroSkill
    }
}
