/*
 * Message control that explains a castle relocation item, chosen by the "itemType" entry in its
 * Data. CreateControls builds the colored text, and PreferableSize reports the height of the
 * "Text" widget so the dialog can fit it.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

using UnityEngine;

public class WorldItemInfoControl : DynamicControl
{
	#region TextProperty

	private readonly Property<string> _privateTextProperty = new Property<string>();

	public Property<string> TextProperty
	{
		get { return _privateTextProperty; }
	}

	public string Text
	{
		get { return TextProperty.GetValue(); }
		set { TextProperty.SetValue(value); }
	}

	#endregion
	
	public WorldItemInfoControl()
		: base("World/WorldItemInfoControl")
	{
	}

	public void CloseBtnClick()
	{
		PanelManager.Back();
	}

    public override Point PreferableSize
	{
		get
		{
			Transform messageTransform = Instance.transform.Find("Text");
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(messageTransform);
			// The cast drops the fraction, so a height of 95.8 counts as 95.
			var bodyHeight = (int)bounds.size.y;
			_preferableSizeController.SetParameter("messageHeight", bodyHeight);
            return base.PreferableSize;
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		// NGUI color tags; each "[-]" below ends the most recent color.
		const string textColor = "[553615]";
		const string itemColor = "[8E0802]";

		var itemType = Data.Get<ItemType>("itemType");

		DictionaryInfo.Item item = DataHelper.GetItemInfo(itemType);

		// Each case fills the localized format's placeholders with the colored item name. The
		// immunity text also names the slow relocation item as {1}. Any other item type leaves
		// Text unchanged.
		switch (itemType)
		{
			case ItemType.MoveCastleItemSlowly:
				Text = String.Format(textColor + Language.KingdomsWar.ItemUsedRelocateYourTownToAnEnemyKingdom_Text + "[-]", itemColor + Language.Items.Name[item.Id] + "[-]");
				break;
			case ItemType.ImmunityOfMoveItem:
				DictionaryInfo.Item resetItem = DataHelper.GetItemInfo(ItemType.MoveCastleItemSlowly);
				Text = String.Format(textColor + Language.KingdomsWar.ItemAllowsReturnYourTownInYourKingdom + "[-]", itemColor + Language.Items.Name[item.Id] + "[-]", itemColor + Language.Items.Name[resetItem.Id] + "[-]");
				break;
			case ItemType.MoveCastleItemUnprotected:
				Text = String.Format(textColor + Language.KingdomsWar.ItemMovingBeginner_Text + "[-]", itemColor + Language.Items.Name[item.Id] + "[-]");
				break;
		}
	}
}
