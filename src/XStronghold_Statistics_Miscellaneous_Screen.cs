/*
 * Nine texts for the miscellaneous statistics screen, read from Language.listId under consecutive
 * fixed id keys and cast to string.
 */
using SimpleJson;

/// <summary>
/// Texts of language.json for Stronghold_Statistics_Miscellaneous_Screen.
/// </summary>
public class XStronghold_Statistics_Miscellaneous_Screen
{
    public string TitleStatistics
    {
        // Each getter looks its key up anew, so nothing is kept between reads and the getters can
        // be called in any order.
        get { return (string) Language.listId["id24508"]; }
    }

    public string BoostStatistics
    {
        get { return (string) Language.listId["id24509"]; }
    }

    public string VIPStatistics
    {
        get { return (string) Language.listId["id24510"]; }
    }

    public string HeroSkillsStatistics
    {
        get { return (string) Language.listId["id24511"]; }
    }

    public string KnowledgeStatistics
    {
        get { return (string) Language.listId["id24512"]; }
    }

    public string ItemStatistics
    {
        get { return (string) Language.listId["id24513"]; }
    }

    public string AmountItemsStatistics
    {
        get { return (string) Language.listId["id24514"]; }
    }

    public string AmountMaterialsStatistics
    {
        get { return (string) Language.listId["id24515"]; }
    }

    public string AmountGemStatistics
    {
        get { return (string) Language.listId["id24516"]; }
    }
}
