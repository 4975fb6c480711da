/*
 * Deleting the player profile in two steps (PanelData "step"): step 0 is the warning block whose
 * Yes opens step 1; step 1 asks once more and its Yes sends the deletion (act.urm), after which
 * the game starts again.
 */
public class DeleteProfilePanel : CompactDialog
{
    /// <summary>
    /// Created in CreateControls on every step and wired so that closing the caption acts like
    /// pressing No.
    /// </summary>
    private DialogCaptionControl _caption;
    private CommonButton _yesButton;
    private CommonButton _noButton;

    public DeleteProfilePanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        _caption = new DialogCaptionControl(Language.Common.DeleteProfile);
        _caption.CloseClicked += NoClickedHandler;
        AddCompactControl(AddChild(_caption));

        // Step 0 returns early, so _yesButton and _noButton are never created on that step and
        // stay null until Clean.
        if (Data.Get<int>("step") == 0)
        {
            // Step 0 shows only the warning block, and this panel wires no Yes or No button for
            // it.
            AddCompactControl(AddChild(new DeleteProfileBlock_1()));
            return;
        }

        var back = AddChild(new AlertBackgroundControl());
        AddCompactControl(back);
        back.AddChild(new VBorderSpacingControl());
        back.AddChild(new SimpleTextBlock(Language.Message.DeletingPlayerProfileWillResetAllYourAchievementsAndYouWillHaveToStartYourVikingJourneyFromVeryBeginning));
        back.AddChild(new SimpleTextBlock(Language.Message.YouSureYouWantToDeleteYourProfile) { Bold = true });
        // Only reached when the step is not 0; the Yes button here is the one that sends the
        // deletion.
        _yesButton = (CommonButton)back.AddChild(new CommonButton("Common/RedBigButton", Language.Common.Yes, true));
        _yesButton.Clicked += YesClickedHandler;
        _noButton = (CommonButton)back.AddChild(new CommonButton("Common/GreyBigButton", Language.Common.Noo, true));
        _noButton.Clicked += NoClickedHandler;
        back.AddChild(new VBottomBorderSpacingControl());
    }

    public override void Clean()
    {
        // Each handler is removed only if its control was created, because at step 0 both button
        // fields are still null.
        if (_caption != null)
            _caption.CloseClicked -= NoClickedHandler;
        if (_yesButton != null)
            _yesButton.Clicked -= YesClickedHandler;
        if (_noButton != null)
            _noButton.Clicked -= NoClickedHandler;
        _caption = null;
        _yesButton = null;
        _noButton = null;
        base.Clean();
    }

    private void YesClickedHandler()
    {
        // The panel is closed first, and then the deletion request goes to the server.
        PanelManager.Back();
        CoreBase.Server.User.DeleteProfile();
    }

    private void NoClickedHandler()
    {
        // Both No and the caption's close button only go back and send nothing.
        PanelManager.Back();
    }
}
