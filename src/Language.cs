/// <summary>
/// The game's display languages, numbered from 1 for English.
/// </summary>
public enum Language
{
    English = 1,
    Vietnamese = 2
}
