/*
 * Lists the repair-point items usable here, one ResourceItem each. Owned-only items the user lacks
 * are skipped. A non-money use sends a use request for the current city, then follows the server
 * plugin's waiting events and goes back a panel once the command ends.
 */
using static Language;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class HireSecondBuilderPanel : CaptionPanel
{
    private Scroll _scroll;

	public HireSecondBuilderPanel()
	{}


    /// <summary>
    /// Virtual so subclasses can change the spacing above the list; the default is 16.
    /// </summary>
    protected virtual void AddTopBorder( DynamicControl bg )
    {
        bg.AddChild( new VBorderSpacingControl( 16 ) );
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Caption = Items_Store_Dialog.Connected_Win_Name_SecondConstructor;
        DynamicControl bg = AddChild(new BackgroundControl());

        AddTopBorder( bg );

        _scroll = bg.AddChild<Scroll>();
        bg.AddChild(new VBottomBorderSpacingControl(12));

        FillList();
    }

    private void FillList()
    {
        // While a buyable item use is pending, the list is left as it is rather than rebuilt.
        if (BuyableItem.WaitingForUse)
            return;

        _scroll.CleanChilds();

        foreach (var item in CoreBase.Game.Dictionary.Items)
        {
			if ( item.Value.Type == ItemType.RepairPoints )
			{
                // Items open to everyone always appear. OnlyOwnedProducts items appear only if
                // their Id is in the user's item collection.
                if (item.Value.AccessType == ItemAccessTypes.OnlyOwnedProducts && !CoreBase.Game.User.Items.ContainsKey(item.Value.Id))
                    continue;

                var skin = new ResourceItem("GameItem");
                skin.SetItem(item.Value);
                skin.UseClick += UseClickHandler;
                _scroll.AddChild(skin);
			}
        }

        _scroll.Update();
    }

    private void UseClickHandler(BaseItem.UseItemData data)
    {
        if (data.Money) return;

        SoundManager.Instance.PlaySoundByName("apply_subject", string.Empty);
        CoreBase.Server.Item.UseItem(Data.CityId, data.Item.Id, data.Count);

        // Result is set true only on the non-money path; a money click returns before this.
        data.Result = true;

        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        if (command == CommandWaitingType.Wait) return;

        // The handler ignores Wait events and detaches on the first other event, so it runs once
        // per request. Only End closes the panel; any other final state leaves it open.
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;

        if (command != CommandWaitingType.End) return;

        PanelManager.Back();
    }
}
