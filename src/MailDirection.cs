/// <summary>
/// Mail direction Undefined, Out or In, numbered from zero.
/// </summary>
public enum MailDirection
{
    Undefined,
    Out,
    In
}
