/*
 * Panel that lists city skin boosts in a scroll inside a background. The list shows the active
 * skin first, if the current city has one, and then one buyable entry per item from
 * ResourcesHalper. Using an entry sends a UseItem request for the current city. The panel then
 * listens on BasePlugin.Waiting until the server reports a command state other than None.
 */
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using System.Collections.Generic;

using Braredex.Vikings.Server.API;

public class CityBoostShopPanel : CaptionPanel
{
	private Scroll	_scroll;

	// Use this for initialization
	protected override void CreateControls()
	{
		base.CreateControls();
		
		this.Caption				= Language.Common.CitySkinCaption; 
		
		
		var back = this.AddChild(new BackgroundControl());
		back.AddChild(new VBorderSpacingControl(16));
		this._scroll				= back.AddChild<Scroll>();
		back.AddChild(new VBottomBorderSpacingControl(12));
		
		this.FillList();
	}

	private void FillList()
	{
		// While BuyableItem.WaitingForUse is set, the list is left unchanged.
		if (BuyableItem.WaitingForUse)
		{
			return;
		}
		
				List<DictionaryInfo.Item> l = ResourcesHalper.GetResourceItems(
			ItemType.BoostSkin, ResourcesHalper.CitySkinsComparison);

		// The scroll offset is saved before clearing and restored after the refill, so the view
		// keeps its place.
		Vector2 position	= _scroll.DragAmount;
		
		this._scroll.CleanChilds();
		this._scroll.ResetPosition(Vector2.zero);
		
		if(CoreBase.Game.User.CurrentCity.BoostSkin != null)
		{
			this._scroll.AddChild(new ActiveSkinBoostItem());
		}
		
		for(int i=0; i<l.Count; ++i)
		{
			BuyableBoostItem bi = new BuyableBoostItem();
			
			bi.SetItem(l[i]);
			bi.UseClick	+= this.UseClickHandler;
			
			this._scroll.AddChild(bi);
		}
		
		this._scroll.Update();
		this._scroll.ResetPosition(position);
	}

	private void UseClickHandler(BaseItem.UseItemData data)
	{
		// Money purchases return here without a request; only a non-money use reaches the server
		// call below.
		if (data.Money)
			return;
		
		SoundManager.Instance.PlaySoundByName("apply_subject");
		CoreBase.Server.Item.UseItem(CoreBase.Game.User.CurrentCityId, data.Item.Id, data.Count);
		
		// Result is set to true to report the use as handled back to the caller's data object.
		data.Result = true;
		
		Server.BasePlugin.Waiting += this.WaitUseCommandHandler;
	}
	
	private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
	{
		// None states are ignored; the first other state detaches the handler.
		if (command == CommandWaitingType.None)
			return;

		Server.BasePlugin.Waiting -= this.WaitUseCommandHandler;
		
		if (command != CommandWaitingType.End)
			return;
	}
}
