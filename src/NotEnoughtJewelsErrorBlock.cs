/// <summary>
/// Handles the case where there are not enough stones. The error panel's button opens a dialog made
/// of a caption, a bordered background resolved through IoC, and an info block whose close button
/// plays a sound and goes back. The background is 566 by 440 by default, and a protected
/// constructor accepts another size for subclasses.
/// </summary>
public class JewelryGetStonesBackground : FixedSizeDynamicContent
{
    public JewelryGetStonesBackground()
        :base("EmptyControlWithBackgroundAndBorder", new Point(566, 440))
    {   
    }

    /// <summary>
    /// Lets a subclass keep the same prefab with a different size.
    /// </summary>
    protected JewelryGetStonesBackground(Point p)
        : base("EmptyControlWithBackgroundAndBorder", p)
    { }
}

public class JewelryGetStonesBlock : DynamicControl
{
    public JewelryGetStonesBlock()
        :base("BuildingsPanel/Jewelry/JewelryGetStonesInfo")
    {
    }

    public void CloseClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close");
        PanelManager.Back();
    }
}

public class JewelryGetStonesInfoDialog : DynamicDialog
{
    private DialogCaptionControl _caption;
    private DynamicControl _back;

    public JewelryGetStonesInfoDialog()
        :base("EmptyDialogWithShading", new Point(590, 434))
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _caption = new DialogCaptionControl(Language.Common.DialogNotEnoughStoneCaption, null, 570);
        AddChild(_caption);

        // The background is resolved through IoC rather than constructed directly. The info block
        // is added as its child, so it sits inside the bordered area.
        AddChild(_back = IoCSetup.Resolve<JewelryGetStonesBackground>());
        _back.AddChild(new JewelryGetStonesBlock());
    }
}

public class NotEnoughtJewelsErrorBlock : DynamicControl
{
    public NotEnoughtJewelsErrorBlock()
        : base("BuildingsPanel/Jewelry/Combination/InfoControl/States/EnoughError")
    {
    }

    /// <summary>
    /// Plays the click sound and opens the dialog without any panel data.
    /// </summary>
    public void GetJewelClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelManager.Instance.OpenPanel(typeof (JewelryGetStonesInfoDialog));
    }
}
