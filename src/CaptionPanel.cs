/// <summary>
/// Panel that adds a caption control and forwards Caption and BackOnClose to it. The control is
/// resolved from the IoC container unless one is already set. While no control exists, Caption
/// reads as null, BackOnClose reads as false, and writes to either are ignored. On creation
/// BackOnClose is taken from the panel data, the caption is hidden whenever its text is empty, and
/// Clean drops the control before the base cleanup.
/// </summary>
public class CaptionPanel : DynamicPanel
{
  public PanelCaptionControl CaptionControl { get; private set; }

  public string Caption
  {
    get { return CaptionControl != null ? CaptionControl.Text : null; }
    set
    {
      if( CaptionControl != null )
        CaptionControl.Text = value;
    }

  }

  public bool BackOnClose
  {
    get { return CaptionControl != null && CaptionControl.BackOnClose; }
    set
    {
      if( CaptionControl == null )
        return;
      
      CaptionControl.BackOnClose = value;
    }
  }

  public CaptionPanel()
    : base( null )
  {
  }

  protected override void CreateControls()
  {
    base.CreateControls();

    if( CaptionControl == null )
      CaptionControl = IoCSetup.Resolve<PanelCaptionControl>();

    AddChild( CaptionControl );

    var backOnClose = Data.Get<bool>( "BackOnClose" );
    BackOnClose = backOnClose;
  }

  protected override void UpdateControls()
  {
    base.UpdateControls();

    // надо отключать иначе при дефолтных настройках сгенерит дополнительное событие, приводящие к пересозданию области ближайшей к камере
    CaptionControl.Visible = !string.IsNullOrEmpty( CaptionControl.Text );
  }

  public override void Clean()
  {
    CaptionControl = null;
    base.Clean();
  }
}
