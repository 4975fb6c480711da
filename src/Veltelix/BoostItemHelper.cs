namespace Veltelix
{
    /// <summary>
    /// The count of the player's items for a boost, as the boost tile shows it.
    /// </summary>
    public class BoostItemHelper : IBoostItemHelper
    {
        public string GetItemCount(int itemCount)
        {
            return itemCount.ToString();
        }
    }
}
