/// <summary>
/// Gives the base heights of a mail input background and field.
/// </summary>
public interface IMailInputFieldControlHelper
{
    int BackgroundBaseHeight();
    int InputFieldBaseHeight();
}
