/// <summary>
/// Класс описывающий диалоговое окно Buildings_Store_Dialog
/// </summary>
public class XBuildings_Store_Dialog
{
    /// <summary>
    /// (string) Получение переменной в language.json id872, название окна.
    /// </summary>
    public string WindowName { get { return (string)Language.listId["id872"]; } }
    /// <summary>
    /// (string) Получение переменной в language.json id873, невыполненное требование.
    /// </summary>
    public string RequirementNotComplete { get { return (string)Language.listId["id873"]; } }
}
