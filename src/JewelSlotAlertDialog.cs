/*
 * Assembles an attention dialog: a caption, then a background added with the extra argument -1,
 * with the slot-error content placed inside that background. The background is then resized.
 */
using Dialogs;
public class JewelSlotAlertDialog : DynamicDialog
{
    #region Instance Fields

    DynamicControl _back;

    #endregion Instance Fields

    #region Constructors

    public JewelSlotAlertDialog()
        : base("EmptyDialogWithShading")
    {
    }

    #endregion Constructors

    #region Instance Methods

    protected override void CreateControls()
    {
        base.CreateControls();

        var defeatCaptionControl = new DialogCaptionControl(Language.Message.Attention, "DialogCaption", 570); //because of the shading middle dialog is not strict
        AddChild(defeatCaptionControl);

        _back = new JewelrySlotAlertBackground();
        AddChild(_back, -1);

        var content = new JewelSlotAlertDialogContent();
        _back.AddChild(content);

        // Width comes from this dialog's PreferableSize and height from the background widget's
        // current height, read after the content has been added to it.
        _back.SetRect(PreferableSize.X, (int)_back.UIWidget.height);
    }

    #endregion Instance Methods
}
