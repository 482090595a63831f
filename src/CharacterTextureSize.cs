/// <summary>
/// Numbered from 0 as the options of the home view dropdown.
/// </summary>
public enum CharacterTextureSize
{
    High = 0,
    Medium = 1,
    Low = 2
}
