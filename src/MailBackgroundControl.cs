/*
 * The back of a mail conversation: stretches both ways and takes its children (the message list)
 * into its "content" widget.
 */
public class MailBackgroundControl : BackgroundControl
{
    public MailBackgroundControl()
        : base(0, "Mail/Common/MailBackgroundControl")
    {
    }
}
