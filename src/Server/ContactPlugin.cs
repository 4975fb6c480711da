/*
 * Manages the user's contact list. Four request methods add, delete, load and update contacts, and
 * four push codes become events. The add, delete and update pushes all raise ContactsChanged with
 * the matching UpdateTypes. The info push raises ContactInfo with a UserData built from the
 * payload's usr node.
 */
using System.Collections.Generic;
using Data;

namespace Server
{
	public class ContactPlugin : BasePlugin
	{
		#region Events
		
		/// <summary>
		/// Raised for cnt.add, cnt.del and cnt.upd; the UpdateTypes argument is the only thing that
		/// tells them apart.
		/// </summary>
		public event UpdateHandler<ContactEventData> ContactsChanged;
        public event ParameterHandler<UserData> ContactInfo;

		#endregion
		#region Constants

		public const string CONTACT_ADDED = "cnt.add";
        public const string CONTACT_DELETED = "cnt.del";
        public const string CONTACT_INFO = "cnt.nfo";
        public const string CONTACT_UPDATED = "cnt.upd";

        /// <summary>
        /// Request codes; none of these is registered as an incoming push.
        /// </summary>
        public const string ADD_CONTACT = "act.cna";
        public const string DELETE_CONTACT = "act.cnd";
        public const string LOAD_CONTACT = "act.cnl";
        public const string UPDATE_CONTACT = "act.cnu";
		#endregion
		#region Constructors
		
		public ContactPlugin( ServerController server ) 
		{
            server.AddServerEventListener(CONTACT_ADDED, ContactAddedHandler);
            server.AddServerEventListener(CONTACT_DELETED, ContactDeletedHandler);
            server.AddServerEventListener(CONTACT_UPDATED, ContactUpdatedHandler);
            server.AddServerEventListener(CONTACT_INFO, ContactInfoHandler);
		}
		
		#endregion
		#region Methods

        private void ContactAddedHandler(SocketEventData data)
        {
            if (ContactsChanged != null)
                ContactsChanged(UpdateTypes.Add, new ContactEventData(data));
        }

        private void ContactDeletedHandler(SocketEventData data)
        {
            if (this.ContactsChanged != null)
                ContactsChanged(UpdateTypes.Remove, new ContactEventData(data));
        }

        private void ContactUpdatedHandler(SocketEventData data)
        {
            if (this.ContactsChanged != null) 
                ContactsChanged(UpdateTypes.Update, new ContactEventData(data));
        }

        private void ContactInfoHandler(SocketEventData data)
        {
            if (this.ContactInfo != null)
                this.ContactInfo(new UserData(data.Data["usr"]));
        }

        /// <summary>
        /// All four contact fields go in one request: uid, n, d, and the photo URL as p.
        /// </summary>
        public void AddContact( int userId, string name, string description, string photoUrl )
        {
            SendAndWait(RequestBuilder.Build(ContactPlugin.ADD_CONTACT)
                    .AddParam("uid", userId)
		            .AddParam("n", name)
		            .AddParam("d", description)
		            .AddParam("p", photoUrl));
        }

        /// <summary>
        /// Wraps the single id in a one-element list, so single and bulk deletes share one request
        /// path.
        /// </summary>
        public void DeleteContact(int userIds)
        {
            DeleteContacts(new List<int> { userIds });
        }

        /// <summary>
        /// The ids pass through GetKeysArray and are sent under ckk in one request, however many
        /// there are.
        /// </summary>
        public void DeleteContacts(List<int> userIds)
        {
            SendAndWait(RequestBuilder.Build(DELETE_CONTACT)
                .AddParam("ckk", GetKeysArray(userIds)));
        }

        public void LoadContact(int userId)
        {
            SendAndWait(RequestBuilder.Build(LOAD_CONTACT).AddParam("uid", userId));
        }

        /// <summary>
        /// Only the description (d) is sent for change; the contact is named by uid.
        /// </summary>
        public void UpdateContact( int userId, string description )
        {
            SendAndWait(RequestBuilder.Build(ContactPlugin.UPDATE_CONTACT)
                .AddParam("uid", userId)
                .AddParam("d", description));
        }

        #endregion

	}
}
