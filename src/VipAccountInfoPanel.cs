/// <summary>
/// Builds the VIP bonuses window: a captioned panel whose background holds a VipAccoutInfoContent
/// between two 14-unit spacers. The spacers come from virtual hooks, and AddBackground is virtual
/// too, so subclasses can change the frame around the content.
/// </summary>
public class VipAccountInfoPanel : CaptionPanel
{
    private VipAccoutInfoContent _vipAccoutInfoContent;

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Vip_Bonuses_Screen.Win_Name;

        DynamicControl panel = AddBackground();

        AddControlsBeforeMainContent(panel);

        _vipAccoutInfoContent = new VipAccoutInfoContent();
        panel.AddChild(_vipAccoutInfoContent);

        AddControlsAfterMainContent(panel);
    }

    /// <summary>
    /// Spacing before the main content.
    /// </summary>
    protected virtual void AddControlsBeforeMainContent(DynamicControl bg)
    {
        var spacer = new SpacingControl(0, 14);
        bg.AddChild(spacer);
    }

    /// <summary>
    /// Spacing after the main content.
    /// </summary>
    protected virtual void AddControlsAfterMainContent(DynamicControl bg)
    {
        var spacer = new SpacingControl(0, 14);
        bg.AddChild(spacer);
    }

    protected virtual DynamicControl AddBackground()
    {
        return AddChild(new BackgroundControl());
    }

    public override bool Back()
    {
        DynamicPanel prevPanel = PanelManager.Instance.GetPrevPanel();

        // Clearing isAnimation in the previous dialog's data means that, when that dialog builds
        // its controls again, it resolves its content without animation.
        if (prevPanel is VipAccountNewLevelDialog)
        {
            prevPanel.Data.Set("isAnimation", false);
        }

        return base.Back();
    }
}
