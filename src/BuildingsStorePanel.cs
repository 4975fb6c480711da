/// <summary>
/// Панель магазина зданий
/// </summary>
public class BuildingsStorePanel : CaptionPanel
{
  /// <summary>
  /// Captions the panel with the localized store name and adds store content resolved from the IoC
  /// container.
  /// </summary>
  protected override void CreateControls()
  {
    base.CreateControls();
    Caption = Language.Buildings_Store_Dialog.WindowName;
    AddChild( IoCSetup.Resolve<BuildingStoreContent>() );
  }
}
