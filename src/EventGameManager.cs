using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The event the game knows of; it is active until the game clock passes its end, counting down
/// to its start before that. With no event known, none is active. The event is read from its data
/// file once the player's data is loaded; a player whose progress is of another event starts this
/// one afresh.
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
            return now <= end;
        }
    }

    public void LoadEvent()
    {
        eventGameInfo = JsonConvert.DeserializeObject<EventGameInfo>(Resources.Load<TextAsset>("DataTable/EventGameInfo").text);
        if (SingletonMono<DataManager>.instance.PlayerData.playerEventData.event_id != eventGameInfo.event_id)
            SingletonMono<DataManager>.instance.CreateNewPlayerEventData(eventGameInfo.event_id);
        if (IsEventActived)
            SingletonMono<FirebaseStorageManager>.instance.InitImage();
    }
}
