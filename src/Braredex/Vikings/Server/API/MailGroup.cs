/*
 * Mail folder kind: none, dialogs (also Private), battle reports or system mail.
 */
namespace Braredex.Vikings.Server.API
{
    public enum MailGroup
    {
        None = 0,
        Dialog = 1,
        Private = Dialog,
        Dialogs = Dialog,
        Battle = 2,
        Battles = Battle,
        System = 3
    }
}
