/// <summary>
/// Keyboard kinds, where NumberPad is an alias with the same value as Numbers.
/// </summary>
public enum KeyboardType
{
    Text,
    Numbers,
    TextPassword,
    NumbersPassword,
    NumberPad = Numbers,
    NumberPadDisableSuggestion,
    TextDisableSuggestion
}
