/*
 * Builds a modal order dialog whose caption and content both follow the integer "subtype" in the
 * panel data. Subtype 1 gives the procurement caption and any other value the purchase caption,
 * and the same value selects which AllianceMarketOrderBlock is resolved.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

public class AllianceMarketOrderPanel : CompactDialog
{
    protected DynamicControl bg;

	public AllianceMarketOrderPanel () : base("EmptyDialogWithShading")
	{
	}

	#region Protected Methods
	
    protected override void CreateControls()
    {
        base.CreateControls();

        AddCompactControl(AddChild(new DialogCaptionControl(Data.Get<int>("subtype") == 1 ? Language.ClanStore_Dialog.Procurement : Language.ClanStore_Dialog.PurchaseItem, null, 570)));

        // The order block and both spacers are added as children of this background, so bg must be
        // set before the spacing hooks run.
        bg = AddChild(new ModalBackground());
        AddTopSpacing();

        AddCompactControl(bg.AddChild(IoCSetup.Resolve<AllianceMarketOrderBlock>(Data.Get<int>("subtype"))));
        AddBottomSpacing();
    }

    protected virtual void AddTopSpacing()
    {
        AddCompactControl(bg.AddChild(new VBorderSpacingControl(20)));
    }

    protected virtual void AddBottomSpacing()
    {
        AddCompactControl(bg.AddChild(new VBorderSpacingControl(30)));
    }

    #endregion
}
