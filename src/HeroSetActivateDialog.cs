/*
 * Builds a shaded modal dialog for activating a hero set. It shows a caption, then a modal
 * background that holds the activation content between two 20-unit vertical spacers, and registers
 * each part with AddCompactControl.
 */
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
public class HeroSetActivateDialog : CompactDialog
{
  public HeroSetActivateDialog() : base("EmptyDialogWithShading") { }

  protected override void CreateControls()
  {
    base.CreateControls();

    AddCompactControl
      (AddChild(new DialogCaptionControl(Language.SetHero.ActivationOfSetHeroCaption, null, 570)));
    DynamicControl modalBackground = AddChild(new ModalBackground());
    AddCompactControl(modalBackground.AddChild(new VBorderSpacingControl(20)));
    AddCompactControl(modalBackground.AddChild(new HeroSetActivateDialogContent()));
    AddCompactControl(modalBackground.AddChild(new VBorderSpacingControl(20)));
  }
}
