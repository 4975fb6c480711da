/// <summary>
/// Wraps one contact as a flexible-width list row. Its id, name, description and photo come
/// straight from the contact, and the more button opens that contact's user info dialog.
/// </summary>
public class ContactsItem : BlackListItemControl {
    public ContactsItem(Data.ContactData contact)  : base(null) {
        IsFlexibleWidth = true;
        Contact = contact;
    }

    public Data.ContactData Contact {
        get; private set;
    }

    public override void MoreBtnClick() {
        PanelManager.OpenUserInfoDialog(Contact);
    }

    public override int UserId {
        get { return Contact.Id; }
    }

    protected override string DataUserName {
        get { return Contact.Name; }
    }

    protected override string DataUserDescription {
        get { return Contact.Description; }
    }

    protected override string DataUserPhoto {
        get { return Contact.PhotoUrl; }
    }
}
