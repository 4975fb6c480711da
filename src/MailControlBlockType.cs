/// <summary>
/// Mail control block kinds Undefined, Mail and Contact.
/// </summary>
public enum MailControlBlockType
{
    Undefined,
    Mail,
    Contact
}
