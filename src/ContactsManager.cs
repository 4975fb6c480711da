/*
 * Mirrors the server's contact list into User.Contacts and re-raises each batch as ContactsChanged
 * with the ids it touched. It also answers single player lookups: GetUserInfo stores a callback
 * under the user id, and ContactInfoHandler runs it when a reply with that Id arrives.
 */
using System;
using System.Collections.Generic;
using Data;

public class ContactsManager : BaseManager
{
	public event UpdateHandler<List<int>> ContactsChanged;

	/// <summary>
	/// Holds one pending callback per user id, so a second request for the same id before the reply
	/// replaces the first, and only the later caller is answered.
	/// </summary>
	private readonly Dictionary<int, Action<UserData>> _callbacks = new Dictionary<int, Action<UserData>>();

	public ContactsManager()
	{
		CoreBase.Server.Contacts.ContactsChanged += ContactsChangedHandler;
		CoreBase.Server.Contacts.ContactInfo += ContactInfoHandler;
	}

	/// <summary>
	/// Asks the server for a player's card (act.cnl); the callback gets it when cnt.nfo comes.
	/// </summary>
	public void GetUserInfo(int userId, Action<UserData> callback)
	{
		_callbacks[userId] = callback;
		CoreBase.Server.Contacts.LoadContact(userId);
	}

	private void ContactInfoHandler(UserData data)
	{
		Action<UserData> callback;
		if (!_callbacks.TryGetValue(data.Id, out callback))
			return;
		// The entry is removed before the call, so a later reply for the same id with no new
		// request is ignored.
		_callbacks.Remove(data.Id);
		if (callback != null)
			callback(data);
	}

	private void ContactsChangedHandler(UpdateTypes type, ContactEventData data)
	{
		var ids = new List<int>();
		foreach (ContactData contact in data.List)
		{
			switch (type)
			{
				case UpdateTypes.Add:
					User.Contacts[contact.Id] = contact;
					break;
				case UpdateTypes.Update:
					if (User.Contacts.ContainsKey(contact.Id))
						User.Contacts[contact.Id].Update(contact);
					break;
				case UpdateTypes.Remove:
					User.Contacts.Remove(contact.Id);
					break;
			}
			// Every id in the batch is reported, even when an Update or Remove found no stored
			// contact and so changed nothing.
			ids.Add(contact.Id);
		}

		if (ContactsChanged != null)
			ContactsChanged(type, ids);
	}
}
