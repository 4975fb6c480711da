/*
 * Hero skill categories; only the monster one, HscMonster or Monster, is named, at 0.
 */
namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum HeroSkillCategory
    {
        HscMonster = 0,
        Monster = HscMonster
    }
}
