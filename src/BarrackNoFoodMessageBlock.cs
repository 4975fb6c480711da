/*
 * The barracks' warning that the city produces too little food for more warriors; the list shows
 * it while the city's food gain is not positive.
 */
public class BarrackNoFoodMessageBlock : MessageBlock
{
    public BarrackNoFoodMessageBlock() : base(Language.Barracks_Dialog.NotEnoughFood)
    {
    }
}
