using SimpleJson;

/// <summary>
/// Texts of language.json for ReportsStatisticsDialog.
/// </summary>
public class XReportsStatisticsDialog
{
    public string Yours
    {
        get { return (string) Language.listId["id24521"]; }
    }

    public string Opponent
    {
        get { return (string) Language.listId["id24522"]; }
    }
}
