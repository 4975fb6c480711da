/// <summary>
/// Turns an item count into the text shown on a boost item.
/// </summary>
public interface IBoostItemHelper
{
    string GetItemCount(int itemCount);
}
