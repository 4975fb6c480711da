/*
 * Confirmation step for deleting the player profile. CreateControls fills two warning labels and
 * the Yes and No captions from localized text. Both button handlers leave the dialog first;
 * confirming then calls PanelManager.DeleteUserProfile with 1, while cancelling only goes back.
 */
using EZData;

public class DeleteProfileBlock_1 : DynamicControl
{
    /// <summary>
    /// The first label holds the long warning about losing all progress, the second the
    /// delete-profile prompt.
    /// </summary>
    private readonly EZData.Property<string> _privateLabel_1Property = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateLabel_2Property = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateDeleteCaptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateCancelCaptionProperty = new EZData.Property<string>();

    public DeleteProfileBlock_1() : base("BuildingsPanel/Castle/DeleteProfileDialog_1")
    {
    }

    public Property<string> Label_1Property
    {
        get
        {
            return _privateLabel_1Property;
        }
    }

    public string Label_1
    {
        get
        {
            return Label_1Property.GetValue();
        }

        set
        {
            Label_1Property.SetValue(value);
        }
    }

    public Property<string> Label_2Property
    {
        get
        {
            return _privateLabel_2Property;
        }
    }

    public string Label_2
    {
        get
        {
            return Label_2Property.GetValue();
        }

        set
        {
            Label_2Property.SetValue(value);
        }
    }

    public Property<string> DeleteCaptionProperty
    {
        get
        {
            return _privateDeleteCaptionProperty;
        }
    }

    public string DeleteCaption
    {
        get
        {
            return DeleteCaptionProperty.GetValue();
        }

        set
        {
            DeleteCaptionProperty.SetValue(value);
        }
    }

    public Property<string> CancelCaptionProperty
    {
        get
        {
            return _privateCancelCaptionProperty;
        }
    }

    public string CancelCaption
    {
        get
        {
            return CancelCaptionProperty.GetValue();
        }

        set
        {
            CancelCaptionProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Back runs before the delete call, so this dialog is already closed when the deletion step
    /// starts; the argument 1 is passed as given.
    /// </summary>
    public void ClickDeleteProfile()
    {
        PanelManager.Back();
        PanelManager.DeleteUserProfile(1);
    }

    /// <summary>
    /// Only closes the dialog; nothing about the profile changes.
    /// </summary>
    public void ClickCancel()
    {
        PanelManager.Back();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // All four texts come from localization tables and are set once, when the control builds
        // its widgets.
        Label_1 = Language.Message.DeletingPlayerProfileMeansCompleteRemovalOfAllGameAchievementsAfterwardsYouHaveToStartDevelopmentAnewYouSureYouWantToDeleteProfile;
        Label_2 = Language.Message.DeleteProfileOfPlayer;
        DeleteCaption = Language.Common.Yes;
        CancelCaption = Language.Common.Noo;
    }
}
