/// <summary>
/// Whether a user info dialog is for a contact or for the blacklist.
/// </summary>
public enum UserInfoDialogType
{
    Contact,
    Blacklist
}
