/// <summary>
/// The values of CommonPanel.ChangeScreenState, the clouds that cover a change of screen: none, closing
/// over the old screen (Hide), opening over the new one (Show); ViewSwitcher sets the same 0, 1, 2.
/// </summary>
public static class CloudsState
{
    public const int None = 0;
    public const int Hide = 1;
    public const int Show = 2;
}
