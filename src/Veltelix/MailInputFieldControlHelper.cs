/*
 * Gives fixed base heights for the mail input field: 107 for its background and 62 for the input
 * field itself.
 */
namespace Veltelix
{
    public class MailInputFieldControlHelper : IMailInputFieldControlHelper
    {
        public int BackgroundBaseHeight()
        {
            return 107;
        }

        public int InputFieldBaseHeight()
        {
            return 62;
        }
    }
}
