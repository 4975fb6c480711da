/*
 * Holds named string identifiers as static fields in a class that can't be instantiated, so it
 * acts only as a container of constants. Most values are short strings of digits. The four
 * statistic entries instead share one prefix followed by an index. Values are strings even when
 * they are all digits, so they compare as text, not as numbers.
 */
using UnityEngine;

public sealed class TabButtonIcons
{
    /// <summary>
    /// The private constructor blocks instantiation. The class is also sealed, so it can't serve as
    /// a base class.
    /// </summary>
    private TabButtonIcons()
    {

    }
    /// <summary>
    /// Because these are static readonly and not const, each value is read from this class at run
    /// time, so callers keep no copy of it in their own compiled code.
    /// </summary>
    public static readonly string Army = "46";
    public static readonly string Bonus = "5";
    public static readonly string Chat = "7";
    public static readonly string ChatAlliance = "6";
    public static readonly string Combine = "42";
    public static readonly string Contact = "39";
    public static readonly string Craft = "41";
    public static readonly string Create = "17";
    public static readonly string Dialog = "45";
    public static readonly string HelpResources = "24";
    public static readonly string Hero = "48";
    public static readonly string Infirmary = "38";
    public static readonly string Resurrection = "61";
    public static readonly string Info = "44";
    public static readonly string Mail = "19";
    public static readonly string ManageAlliance = "31";
    /// <summary>
    /// Military holds the same value as Army, so both names resolve to one identifier.
    /// </summary>
    public static readonly string Military = "46";
    public static readonly string MyAlliances = "34";
    public static readonly string ListAlliances = "29";
    public static readonly string Options = "32";
    public static readonly string Player = "47";
    public static readonly string Report = "35";
    public static readonly string Request = "16";
    public static readonly string Research = "33";
    public static readonly string Resources = "22";
    public static readonly string Search = "15";
    public static readonly string SpeedUp = "18";
    public static readonly string Storage = "4";
    public static readonly string StructureAlliances = "21";
    public static readonly string System = "36";
    public static readonly string Task = "1";
    public static readonly string TaskAlliance = "2";
    public static readonly string Training = "43";
    public static readonly string Treasure = "30";
    public static readonly string Vip = "3";
	public static readonly string StatisticsСity = "27";
    public static readonly string Sentinel = "37";
	public static readonly string AllianceStatistics = "8";
    
    /// <summary>
    /// Values are not sorted, so when adding one, check the whole list: nothing here stops two
    /// names from sharing a value.
    /// </summary>
    public static readonly string ArmyInTown = "13";
    public static readonly string Marches = "20";
    public static readonly string Garrison = "9";
    public static readonly string AllianceWall = "10";
    public static readonly string HeroSkills = "11";
    public static readonly string HeroVsMonster = "12";
    public static readonly string Hide = "14";
    public static readonly string Reinforcements = "23";
    public static readonly string KlanMembers = "26";
    public static readonly string Profile = "28";
    public static readonly string Armies = "40";
    public static readonly string Achivements = "49";
    public static readonly string Rating = "50";
    public static readonly string InTravel = "25";
    public static readonly string Wood = "51";
    public static readonly string Stone = "52";
    public static readonly string Food = "53";
    public static readonly string Silver = "54";
    public static readonly string Metall = "55";
    public static readonly string ClanRating = "56";
    public static readonly string Assault = "57";
    public static readonly string Dignities = "58";
    public static readonly string MonsterSkills = "59";
    public static readonly string NormalSkills = "60";
    public static readonly string Safe = "62";
    public static readonly string Incrustation = "63";
    public static readonly string ClanMembersPoints = "64";
    public static readonly string CompetitionChat = "65";
    public static readonly string MyHelp = "66";
    public static readonly string OtherHelp = "67";
    public static readonly string Kingdoms = "68";
    public static readonly string EnemyKingdomChat = "69";

    /// <summary>
    /// These four share the prefix statistic_tab_icon_, followed by an index from 0 to 3.
    /// </summary>
    public static readonly string StatisticEconomy     = "statistic_tab_icon_0";
    public static readonly string StatisticMilitary    = "statistic_tab_icon_1";
    public static readonly string StatisticHero        = "statistic_tab_icon_2";
    public static readonly string StatisticPower       = "statistic_tab_icon_3";
}
