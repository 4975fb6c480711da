/*
 * Shows the boost of the current city look in a compact dialog. It has a caption, then the
 * description, the bonus block and a close button, separated by spacers inside a modal background.
 * Every piece is registered with AddCompactControl, so the dialog height is their sum. Update is
 * scheduled one frame after the controls are created.
 */

namespace Assets.Scripts.Panels.Dialogs.CityRelocation
{
    class ActiveCitySkinBoostDialog: CompactDialog
    {
        public ActiveCitySkinBoostDialog()
            : base("EmptyDialogWithShading")
        { }

        protected override void CreateControls()
        {
            base.CreateControls();
            AddCompactControl(AddChild(new DialogCaptionControl(Language.Common.ItemInfo, null, 570)));
            var modalBackground = AddChild(new ModalBackground());
            AddCompactControl(modalBackground.AddChild(new VBorderSpacingControl(3)));
            AddCompactControl(modalBackground.AddChild<CurrentCitySkinDescriptionControl>());
            AddCompactControl(modalBackground.AddChild(new VBorderSpacingControl(3)));
            AddCompactControl(modalBackground.AddChild<CurrentCitySkinBonusBlockControl>());
            AddCompactControl(modalBackground.AddChild(new VBorderSpacingControl(3)));
            AddCompactControl(modalBackground.AddChild<CurrentCitySkinInfoCloseButton>());
            AddCompactControl(modalBackground.AddChild(new VBottomBorderSpacingControl(30)));
            Helper.Wait1Frame(Update);
        }
    }
}
