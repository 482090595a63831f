/// <summary>
/// The progress an event asks for, wins or shields, numbered from 1 so a default 0 matches neither.
/// </summary>
public enum EventGameRequireType
{
    win = 1,
    shield = 2
}
