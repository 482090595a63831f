using System;

/// <summary>
/// The event the game knows of; it is running while the game clock is inside its window. With no
/// event known, none is running.
/// </summary>
public class EventGameManager : SingletonMono<EventGameManager>
{
    public EventGameInfo eventGameInfo = new EventGameInfo();

    public bool IsEventActived
    {
        get
        {
            DateTime start, end;
            if (string.IsNullOrEmpty(eventGameInfo.event_id) || !DateTime.TryParse(eventGameInfo.event_time_start, out start) || !DateTime.TryParse(eventGameInfo.event_time_end, out end))
                return false;
            DateTime now = SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
            return now >= start && now <= end;
        }
    }
}
