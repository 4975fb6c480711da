/// <summary>
/// Three values under several names: 0 (Start and aliases), 1 (End, Success), 2 (Error).
/// </summary>
public enum CommandWaitingType
{
    Start = 0,
    None = Start,
    Nothing = Start,
    Started = Start,
    Wait = Start,
    Create = Start,
    Begin = Start,
    End = 1,
    Success = End,
    Error = 2
}
