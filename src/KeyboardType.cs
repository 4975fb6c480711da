public enum KeyboardType
{
    Text,
    Numbers,
    TextPassword,
    NumbersPassword
}
