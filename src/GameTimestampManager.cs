using System;

/// <summary>
/// The clock every timer of the game reads (free chests, market reset, daily login, events): the
/// machine's local time.
/// </summary>
public class GameTimestampManager : SingletonMono<GameTimestampManager>
{
    public DateTime GetCurrentTime()
    {
        return DateTime.Now;
    }
}
