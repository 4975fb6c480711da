/*
 * Builds the gold-mine info dialog: a caption, then a modal background holding spacers and
 * content. When Data carries a "location" entry of type WGM, the content is the time-elapsed
 * control followed by a spacer and the info block. Otherwise the content is a single static text.
 */
using Data;
using DictionaryInfo;
using static Language;
using Braredex.Vikings.Server.API.Dictionary;

public class InfoDialog : CompactDialog
{
    #region Constructors

    public InfoDialog()
        : base("EmptyDialogWithShading")
    {
    }

    #endregion Constructors

    protected override void CreateControls()
    {
        base.CreateControls();
        AddCompactControl(AddChild(new DialogCaptionControl(Locations_Dialog.InfoGoldMine_TextCaption)));

        var background = AddChild(new ModalBackground());

        AddCompactControl(background.AddChild(new VBorderSpacingControl(7)));

        // Stays null when Data is missing, so the dialog falls back to the static text.
        LocationData localLocationData = null;
        if (Data != null)
            localLocationData = Data.Get<LocationData>("location");

        if (localLocationData != null && localLocationData.Type == LocationType.WGM)
        {
            AddCompactControl(background.AddChild(new WorldGoldMineTimeEllapsedControl(localLocationData)));
            AddCompactControl(background.AddChild(new VBorderSpacingControl(7)));
            AddCompactControl(background.AddChild(new WorldGoldMineKvKInfoBlock()));
        }
        else
            AddCompactControl(background.AddChild(new TextInfoContent(Locations_Dialog.InfoGoldMine_Text)));

        AddCompactControl(background.AddChild(new VBottomBorderSpacingControl(20)));
    }
}
