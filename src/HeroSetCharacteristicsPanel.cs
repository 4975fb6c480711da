/*
 * Captioned panel titled with the hero bonuses window name; its body is a
 * HeroSetCharacteristicsContent resolved through IoCSetup.
 */
using JetBrains.Annotations;

[UsedImplicitly]
public class HeroSetCharacteristicsPanel : CaptionPanel
{
  public HeroSetCharacteristicsPanel() { }

  protected override void CreateControls()
  {
    base.CreateControls();

    Caption = Language.PalaceWarrior_HeroBonuses_Screen.Win_Name;
    AddChild(IoCSetup.Resolve<HeroSetCharacteristicsContent>());
  }
}
