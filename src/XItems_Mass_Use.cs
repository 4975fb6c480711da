/// <summary>
/// Класс описывающий диалоговое окно Items_Mass_Use
/// </summary>
public class XItems_Mass_Use
{ 
    /// <summary>
    /// (string) получение текста "Use" 
    /// </summary>
    public string Buyed { get { return (string)Language.listId["id12477"]; } }
    /// <summary>
    /// (string) получение текста "Do you want buy %1 items?" 
    /// </summary>
    public string massBuyItems { get { return (string)Language.listId["id12135"]; } }
    /// <summary>
    /// (string) получение текста "Buy and use" 
    /// </summary>
    public string massBuyAndUseItems { get { return (string)Language.listId["id12138"]; } }
    /// <summary>
    /// (string) получение текста "Do you want use %1 items?" 
    /// </summary>
    public string massUseItems { get { return (string)Language.listId["id12131"]; } }
    /// <summary>
    /// (string) получение текста "Amount of items: %1 (%2)" 
    /// </summary>
    public string amountItems { get { return (string)Language.listId["id12133"]; } }
    /// <summary>
    /// (string) получение текста "Use items" 
    /// </summary>
    public string useItemCaption { get { return (string)Language.listId["id12130"]; } }
    /// <summary>
    /// (string) получение текста "Amount of items: %1 (%2). Price for all items: %3" 
    /// </summary>
    public string amountAndPrice { get { return (string)Language.listId["id12136"]; } }
    /// <summary>
    /// (string) получение текста "Buy items" 
    /// </summary>
    public string buyItemCaption { get { return (string)Language.listId["id12134"]; } }
    /// <summary>
    /// (string) получение текста "Items was buyed" 
    /// </summary>
    public string Used { get { return (string)Language.listId["id12478"]; } }
    /// <summary>
    /// (string) получение текста "Buy and use items" 
    /// </summary>
    public string buyAndUseItemCaption { get { return (string)Language.listId["id12137"]; } }
    /// <summary>
    /// (string) получение текста "Items was used" 
    /// </summary>
    public string resultUsing { get { return (string)Language.listId["id12132"]; } }

    private SimpleJson.JSONArray _longTap_Btns;
    /// <summary>
    /// (JSONArray) получение текста кнопок в попапе с множителями
    /// </summary>
    public SimpleJson.JSONArray longTap_Btns
    {
        get 
        {
            if (_longTap_Btns == null)
            {
                _longTap_Btns = new SimpleJson.JSONArray();
                _longTap_Btns.Add(Language.listId["id12126"]);
                _longTap_Btns.Add(Language.listId["id12127"]);
                _longTap_Btns.Add(Language.listId["id12128"]);
                _longTap_Btns.Add(Language.listId["id12129"]);
            }
            return _longTap_Btns;
        }
    }

}
