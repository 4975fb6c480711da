/// <summary>
/// Provides six localized strings for promo code activation. Each is read from Language.listId by a
/// fixed key and cast to string on every access. The class keeps no state, so any instance yields
/// the same text and nothing needs to be initialized first.
/// </summary>
public class XPromoCode {
    public string YouGotGiftsCaption
    {
        get
        {
            return (string)Language.listId["id11657"];
        }
    }

    public string ActivationPromoCodeInstructions
    {
        get
        {
            return (string)Language.listId["id11669"];
        }
    }

    public string ActivationPromoCodeInstructions_Text
    {
        get
        {
            return (string)Language.listId["id11670"];
        }
    }

    public string ActivationPromoCodeEnter
    {
        get
        {
            return (string)Language.listId["id11671"];
        }
    }

    public string ActivationPromoCodeCaption
    {
        get
        {
            return (string)Language.listId["id11668"];
        }
    }

    public string InsertBtn
    {
        get
        {
            return (string)Language.listId["id11678"];
        }
    }
}
