/// <summary>
/// Supplies four warning strings about what a slot accepts, each looked up in Language.listId under
/// keys id8205 to id8208 on every read.
/// </summary>
public class XJewellery_MoreInformation
{
    public string ThisSlotOnlyForRunes { get{  return (Language.listId["id8208"]); } }
    public string ThisSlotOnlyForStones { get{  return (Language.listId["id8207"]); } }
    public string YouCantInlayFewStoneOneType { get{  return (Language.listId["id8206"]); } }
    public string YouCantUseStoneWhichTypeHigherThenEquipment { get{  return (Language.listId["id8205"]); } }
}
