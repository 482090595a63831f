/// <summary>
/// Whether NetworkManager starts a match offline or online.
/// </summary>
public enum NetworkMode
{
    Offline = 0,
    Online = 1
}
