/*
 * Shows a mail with an item picture and name. After the base class has run its own switch,
 * CreateControls always overwrites Info. For AllianceRoleChange it shows the new role's localized
 * title in upper case with the matching icon. Every other subtype is treated as a gift from the
 * sender and shows the item with id 120. Images go into ItemImageProperty through SetImage.
 */
using System;
using UnityEngine;
using EZData;
using SystemMailType = Braredex.Vikings.Server.API.SystemMailType;

public class ItemRecieveSystemMailControl : InfoSystemMailControl 
{
	private readonly Property<string> _privateItemNameProperty = new Property<string>();
	private readonly Property<Texture2D> _privateItemImageProperty = new Property<Texture2D>();

	public ItemRecieveSystemMailControl() : base("ItemRecieveBlock")
	{
	}

    public Property<string> ItemNameProperty
	{
	    get { return _privateItemNameProperty; }
	}
	
	public string ItemName
	{
		get
		{
			return ItemNameProperty.GetValue();
		}
		set
		{
			ItemNameProperty.SetValue((value));
		}
	}

    public Property<Texture2D> ItemImageProperty
    {
        get { return _privateItemImageProperty; }
    }
	
	public Texture2D ItemImage
	{
		get
		{
			return ItemImageProperty.GetValue();
		}
		set
		{
			ItemImageProperty.SetValue((value));
		}
	}
	
	public override Point PreferableSize
	{
		get
		{
			return new Point(768, 525);
		}
	}

	/// <summary>
	/// Picks the message by casting the subtype to an index, so the localized table needs an entry
	/// at that position. It reads the alliance from System.Alliance directly, not from the Alliance
	/// fallback.
	/// </summary>
	protected virtual string FormatAllianceChangeRole()
	{
		return " [dca563]" + string.Format(
			Language.Types_Of_System_Messages.Message[(int)Mail.System.SubType],
			"\n[ffe49c][" + System.Alliance.Tag + "] " + System.Alliance.Name + "[-]\n"
			) + "[-] ";
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		if (System.SubType == SystemMailType.AllianceRoleChange)
		{
			Info = FormatAllianceChangeRole();

			// MemberRole, cast to int, indexes both the position names and AlliancePositinsIcons,
			// so both lists must follow the same role order.
			ItemName = Language.Alliance_PlayerIn_Dialog.Positions[(int)System.Alliance.MemberRole];
			ItemName = ItemName.ToUpper();
			SetImage(ItemImageProperty, Game.Dictionary.AlliancePositinsIcons[(int)System.Alliance.MemberRole]);
		}
		else
		{
			Info = string.Format(Language.MailMoreDetailed_Dialogs.PlayerSentYouGift, DataHelper.GetUserName(System.User));

			DictionaryInfo.Item item = DataHelper.GetItemInfo(120);
			ItemName = item.Name;
			SetImage(ItemImageProperty, item.IconURL);
		}
	}
}
