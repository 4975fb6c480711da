/// <summary>
/// Settings dialog whose borders and spacing come from an ISettingsPanelHelper resolved through
/// IoCSetup in CreateControls. It wraps a single SettingsControl in a scroll inside a background.
/// </summary>
public class SettingsPanel : CaptionPanel
{
    private ISettingsPanelHelper _helper;

    public SettingsPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _helper = IoCSetup.Resolve<ISettingsPanelHelper>();

        Caption = Language.Settings_Dialog.Win_Name;

        _helper.AddTopBorder(this);

        BackgroundControl background = new BackgroundControl();
        AddChild(background);

        _helper.AddSpacing(background);

        var scroll = background.AddChild(new Scroll());
        scroll.AddChild(new SettingsControl());

        _helper.AddBottomBorder(background);
    }
}
