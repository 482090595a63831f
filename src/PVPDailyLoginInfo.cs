using System;
using System.Globalization;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The PvP view's daily part: the wins made today and whether today's reward was taken. A new day
/// starts again from no wins.
/// </summary>
public class PVPDailyLoginInfo : MonoBehaviour
{
    [SerializeField]
    private Text txtNumberWin;

    [SerializeField]
    private GameObject goReceived;

    public void Setup()
    {
        DailyLoginMultiPlayData data = SingletonMono<DataManager>.instance.PlayerData.playerMultiPlayerData.dailyLoginMultiPlayData;
        DateTime today = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().Date;
        DateTime lastDay;
        if (!DateTime.TryParse(data.lastDayLogin, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDay) || lastDay.Date != today)
        {
            data.lastDayLogin = today.ToString(CultureInfo.InvariantCulture);
            data.numberWin = 0;
            data.isReceiveReward = false;
            SingletonMono<DataManager>.instance.SaveMultiPlayerDailyLoginData();
        }
        txtNumberWin.text = ScriptLocalization.Get("KEY_UI_PVP_WINS_TODAY") + data.numberWin;
        goReceived.SetActive(data.isReceiveReward);
    }
}
