/// <summary>
/// The city's start for the player: its panels (top and bottom; the left panel has no visibility of its own) shown, or hidden while
/// something plays over the city.
/// </summary>
public static class IntroManager
{
    public static void ShowGui(bool show)
    {
        Ngui.gui.UpPanel.Visible = show;
        Ngui.gui.BottomPanel.Visible = show;
    }
}
