/*
 * The main menu: a caption over a background holding the menu's tiles (MainMenuBlock). The
 * concrete panel decides the background and its top spacing.
 */
public abstract class MainMenuPanel : CaptionPanel
{
    protected MainMenuPanel()
    {
    }

    protected abstract DynamicControl CreateBackground();

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.BottomPanel.Menu;

        var background = CreateBackground();
        background.AddChild(IoCSetup.Resolve<MainMenuBlock>());
    }
}
