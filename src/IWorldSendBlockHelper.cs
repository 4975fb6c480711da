/// <summary>
/// Builds count text from the last count and the maximum count.
/// </summary>
public interface IWorldSendBlockHelper
{
    string GetCountText(int lastCount, int maxCount);
}
