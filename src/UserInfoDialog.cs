/*
 * Abstract shaded compact dialog that shows one user either from the blacklist or from saved
 * contacts, chosen by the "type" data entry. CreateControls builds a caption, a background holding
 * the info control and a comment control, and calls two spacing hooks: subclasses must supply the
 * middle spacing and may override the bottom one. It then asks the manager matching the type for
 * the user's info, and the callback refreshes the info control.
 */
using UnityEngine;

using Braredex.Vikings.Server.API;

public abstract class UserInfoDialog : CompactDialog
{
	private UserInfoControl _infoControl;
	private UserInfoDialogType _type;
	
	public UserInfoDialog()
		:base("EmptyDialogWithShading")
	{
	}

	protected virtual void AddBottomSpacing(DynamicControl bg)
	{
		AddCompactControl(bg.AddChild(new VBottomBorderSpacingControl(25)));
	}

    protected abstract void AddSpacing(DynamicControl layout);
	
	protected override void CreateControls()
	{
		base.CreateControls();
		
		_type = Data.Get<UserInfoDialogType>("type");
		// With type Blacklist the "user" entry is read as BlacklistUserData, otherwise as
		// ContactData; the same choice is repeated for name and description.
		int userId = _type == UserInfoDialogType.Blacklist ? Data.Get<Data.BlacklistUserData>("user").Id : Data.Get<Data.ContactData>("user").Id;
		string userName = _type == UserInfoDialogType.Blacklist ? Data.Get<Data.BlacklistUserData>("user").Name : Data.Get<Data.ContactData>("user").Name;
		string userDescription = _type == UserInfoDialogType.Blacklist
			? Data.Get<Data.BlacklistUserData>("user").Description
			: Data.Get<Data.ContactData>("user").Description;
		
		AddCompactControl(AddChild(new DialogCaptionControl(_type == UserInfoDialogType.Blacklist
			? Language.Blacklist_Dialog.PlayerIsBlocked
			: Language.Mail_Dialog.SavedContact)));
		
		DynamicControl bg = AddChild(new ModalBackground());

		AddCompactControl(bg.AddChild(new VBorderSpacingControl(11)));
		
		// Kept in a field so UserInfoRecieved can update it later.
		_infoControl = IoCSetup.Resolve<UserInfoControl>(userId, userName);
		AddCompactControl(bg.AddChild(_infoControl));
		
		AddSpacing(bg);
		
		AddCompactControl(bg.AddChild(new BlacklistUserCommentControl(userId, userDescription)));

		AddBottomSpacing(bg);
		
		// The manager is picked by the same type check, and its result goes to UserInfoRecieved.
		if (_type == UserInfoDialogType.Blacklist)
		{
			CoreBase.Game.BlacklistManager.GetUserInfo(userId, UserInfoRecieved);
		}
		else
		{
			CoreBase.Game.ContactsManager.GetUserInfo(userId, UserInfoRecieved);
		}
	}

	private void UserInfoRecieved(Data.UserData user)
	{
		_infoControl.UpdateData(user);
	}
}
