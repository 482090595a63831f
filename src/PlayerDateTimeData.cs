using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;
using Newtonsoft.Json;

[Serializable]
public class PlayerDateTimeData
{
    /// <summary>
    /// At most one entry per chest id; the first match wins.
    /// </summary>
    public List<ChestTimeData> listChestTimeData = new List<ChestTimeData>();

    public PlayerDateTimeData()
    {
    }

    public void SetTimeGetGachaFree(int chestID) {
        ChestTimeData chestTimeData = listChestTimeData.Find(data => data.idChest == chestID);

        ConfigGachaRecord configGacha = ConfigManager.configGacha.GetRecord(chestID);

        if (chestTimeData != null)
        {
            // The time when the chest can next be opened free is the current server time plus
            // time_get_free minutes, stored as a string in the invariant culture.
            chestTimeData.timeCanOpenFree = (SingletonMono<GameTimestampManager>.instance.GetCurrentTime() + TimeSpan.FromMinutes(configGacha.time_get_free)).ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            chestTimeData = new ChestTimeData
            {
                idChest = chestID,
                timeCanOpenFree = (SingletonMono<GameTimestampManager>.instance.GetCurrentTime() + TimeSpan.FromMinutes(configGacha.time_get_free)).ToString(CultureInfo.InvariantCulture),
            };

            listChestTimeData.Add(chestTimeData);
        }

        // The ads flag is refreshed from config on every call, including for existing entries.
        chestTimeData.isWatchAdsGacha = configGacha.watchAds;
    }

    public DateTime GetNextTimeFreeChest(int chestID) {
        ChestTimeData chestTimeData = listChestTimeData.Find(data => data.idChest == chestID);

        if (chestTimeData != null)
        {
            // Parsed in the invariant culture it was written in, whatever the device culture is now.
            return DateTime.Parse(chestTimeData.timeCanOpenFree, CultureInfo.InvariantCulture);
        }
        else {
            // A chest that has never been opened is free right now.
            return SingletonMono<GameTimestampManager>.instance.GetCurrentTime();
        }
    }
}

[Serializable]
public class ChestTimeData {
    public int idChest;
    public string timeCanOpenFree;
    public bool isWatchAdsGacha;
}
