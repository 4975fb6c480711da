namespace Braredex.Vikings.Server.API.Dictionary
{
    public enum HeroSkillCategory
    {
        Monster = 0,
        HscMonster = 1
    }
}
