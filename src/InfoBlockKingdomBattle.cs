/*
 * The body block of a clan-war competition victory mail. It shows an info line and a comment text,
 * and its height follows the comment. CreateControls sets both texts only for
 * CONQUEST_COMPETITION_BEST_ALLIANCE and leaves them unset for other subtypes. PreferableSize
 * measures the "CommentText" widget and passes its height as "messageHeight" before the base size
 * is computed.
 */
using EZData;
using Braredex.Vikings.Server.API;

public class InfoBlockKingdomBattle : SystemCommonBlock
{
    private readonly Property<string> _privateInfoProperty = new Property<string>();

    private readonly Property<string> _privateCommentProperty = new Property<string>();

    public Property<string> InfoProperty
    {
        get
        {
            return _privateInfoProperty;
        }
    }

    public string Info
    {
        get
        {
            return _privateInfoProperty.GetValue();
        }
        set
        {
            _privateInfoProperty.SetValue(value);
        }
    }

    public Property<string> CommentProperty
    {
        get
        {
            return _privateCommentProperty;
        }
    }

    public string Comment
    {
        get
        {
            return _privateCommentProperty.GetValue();
        }
        set
        {
            _privateCommentProperty.SetValue(value);
        }
    }

    public override Point PreferableSize
    {
        get
        {
            // The widget height is truncated to whole pixels. It must be stored in the controller
            // before base.PreferableSize reads it, which is why this line comes first.
            int value = (int)NGUIMath.CalculateRelativeWidgetBounds(Instance.transform.Find("CommentText")).size.y;
            _preferableSizeController.SetParameter("messageHeight", value);
            return base.PreferableSize;
        }
    }

    public InfoBlockKingdomBattle() : base("InfoBlockKingdomBattle")
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // Only one subtype is handled, and there is no default branch.
        switch (base.Mail.System.SubType)
        {
            case SystemMailType.CONQUEST_COMPETITION_BEST_ALLIANCE:
                Info = (string)Language.Types_Of_System_Messages.Message[30];
                Comment = Language.KingdomsWar.VictoryInCompetitionMessages_Text;
                break;
        }
    }
}
