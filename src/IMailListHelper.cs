/// <summary>
/// Adds the top and scroll borders to a mail list layout.
/// </summary>
public interface IMailListHelper
{
    void AddTopBorder(DynamicControl layout);
    void AddScrollBorder(DynamicControl layout);
}
