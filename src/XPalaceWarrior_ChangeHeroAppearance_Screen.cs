/// <summary>
/// Класс описывающий диалоговое окно PalaceWarrior_ChangeHeroAppearance_Screen.
/// </summary>
public class XPalaceWarrior_ChangeHeroAppearance_Screen
{   
    /// <summary>
    /// (string) получения текста "Cho appearance". 
    /// </summary>
    public string Win_Name { get { return (string)Language.listId["id2650"]; } }
    /// <summary>
    /// (string) получения текста "Tài khoản có". 
    /// </summary>
    public string PlayerHas { get { return (string)Language.listId["id2649"]; } }
    /// <summary>
    /// (string) получения текста "Giời tính". 
    /// </summary>
    public string Female { get { return (string)Language.listId["id2647"]; } }
    /// <summary>
    /// (string) получения текста "Với helpp của item vẻ được thay đổi bạn có thể thay đổi giao diện của anh hùng mình đang cầm quân. GIao diện quân lính sẽ thay đổi để phù hợp giới tính của vị anh hùng này." 
    /// </summary>
    public string WithHelpOfItemChangingAppearanceYouAtAnyTimeCanChangeLookOfYourHero { get { return (string)Language.listId["id2651"]; } }
    /// <summary>
    /// (string) получения текста "Nam". 
    /// </summary>
    public string Male { get { return (string)Language.listId["id2648"]; } }
}
