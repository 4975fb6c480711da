/*
 * Told when materials are missing: the ways to get more of them.
 */
public class MaterialInfoPanel : CompactDialog
{
    /// <summary>
    /// Kept so Clean can unhook the close handler it gave the caption.
    /// </summary>
    private DialogCaptionControl _caption;

    public MaterialInfoPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Both the caption's close and the bottom Close button just go one panel back.
        _caption = new DialogCaptionControl(Language.Forge_Dialog.NotEnoughMaterials);
        _caption.CloseClicked += PanelManager.Back;
        AddCompactControl(AddChild(_caption));

        // The caption and the background are each passed to AddCompactControl after being added;
        // the text lines and button sit inside the background.
        var back = AddChild(new AlertBackgroundControl());
        AddCompactControl(back);
        back.AddChild(new VBorderSpacingControl());
        back.AddChild(new SimpleTextBlock(Language.Forge_Dialog.YouCanGetMoreMaterialsFollowingWays) { Bold = true });
        back.AddChild(new SimpleTextBlock(Language.Forge_Dialog.ByCapturingResourceLocationsOnGlobalMap));
        back.AddChild(new SimpleTextBlock(Language.Forge_Dialog.ByCompletingTasksAndReceivingRewards));
        back.AddChild(new SimpleTextBlock(Language.Forge_Dialog.ByPurchasingChestsInItemStore));
        var close = (CommonButton)back.AddChild(new CommonButton("Common/RedBigButton", Language.Common.Close, true));
        close.Clicked += PanelManager.Back;
        back.AddChild(new VBottomBorderSpacingControl());
    }

    public override void Clean()
    {
        // The unhook runs before base.Clean, and the null check covers a Clean with no
        // CreateControls before it.
        if (_caption != null)
            _caption.CloseClicked -= PanelManager.Back;
        _caption = null;
        base.Clean();
    }
}
