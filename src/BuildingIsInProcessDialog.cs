/*
 * Shaded attention dialog with a closable caption, whose content depends on the second builder
 * boost. If the user can buy that boost or has it active, the second-builder content is resolved
 * and DontCleanPanel is set. Otherwise the plain building-in-process container is shown. Clean
 * detaches the caption's close handler before cleaning.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class BuildingIsInProcessDialog : DynamicDialog
{
    private DynamicControl _content;
    private DialogCaptionControl _caption;

    public BuildingIsInProcessDialog() :
        base("EmptyDialogWithShading")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _caption = new DialogCaptionControl(width: 570);
        _caption.Text = Language.Message.Attention;
        _caption.CloseButtonVisible = true;
        _caption.CloseClicked += CaptionCloseClickedHandler;
        AddChild(_caption);
        if (DataHelper.UserCanBuyItemOrHaveActiveBoost(BoostType.SecondBuilderBoost))
        {
            DontCleanPanel = true;
            _content = IoCSetup.Resolve<BuildingIsInProgressWithSecondBuilder>();
        }
        else
        {
            _content = IoCSetup.Resolve<BuildingIsInProcessContainer>();
        }
        AddChild(_content);
    }

    public override void Clean()
    {
        _caption.CloseClicked -= CaptionCloseClickedHandler;
        base.Clean();
    }

    private void CaptionCloseClickedHandler()
    {
        PanelManager.Back();
    }
}
