/*
 * Captioned panel titled with the jewellery cache tab name, hosting the jewel insertion content.
 */
using static Language;

public class InsertJewelPanel : CaptionPanel
{
	public InsertJewelPanel()
	{}

    protected override void CreateControls()
    {
        base.CreateControls();

        PanelCaption = Jewellery_Dialog.TabName_Cache;

        AddChild(new InsertJewelPanelContent());
    }
}
