/*
 * Modal dialog that hosts the store explanation block. It reads the integer "substate" from the
 * panel data, passes it to a new AllianceMarketWhatThisBlock inside a modal background, and ends
 * with an overridable bottom spacer of 11.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

public class AllianceMarketWhatThisPanel : CompactDialog
{
	public AllianceMarketWhatThisPanel () : base("EmptyDialogWithShading")
	{
	}

	#region Protected Methods
	
    protected override void CreateControls()
    {
        base.CreateControls();

        AddCompactControl(AddChild(new DialogCaptionControl(Language.ClanStore_Dialog.WhatsThis, null, 570)));

        DynamicControl bg = AddChild(new ModalBackground());

        AddCompactControl(bg.AddChild(new AllianceMarketWhatThisBlock(Data.Get<int>("substate"))));

        AddBottomSpacing(bg);
    }

    protected virtual void AddBottomSpacing(DynamicControl bg)
    {
        AddCompactControl(bg.AddChild(new VBorderSpacingControl(11)));
    }

    #endregion
}
