using System;
using System.Globalization;
using System.Collections;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The first start: shows the loading view while the config tables and the player's data load,
/// then opens the menu scene on home, and keeps the daily-login track.
/// </summary>
public class BootLoaderManager : SingletonMono<BootLoaderManager>
{
    /// <summary>
    /// Whether today's daily-login reward was already given: on a later start of the same day,
    /// or once the dialog's OK has credited it.
    /// </summary>
    public bool isReceiveReward;

    public event Action reloadGameEvent;

    private IEnumerator Start()
    {
        // The language chosen in the settings (1-based Language value) is restored first.
        if (PlayerPrefs.HasKey("currLanguage"))
            LocalizationManager.CurrentLanguage = ((Language)PlayerPrefs.GetInt("currLanguage")).ToString();
        SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.LoadingView);
        yield return null;
        ConfigManager.Load();
        SingletonMono<ViewManager>.instance.CurrentView.ActionWithParam(0.3f);
        yield return null;
        bool isDataLoaded = false;
        SingletonMono<DataManager>.instance.InitData(() => isDataLoaded = true, true);
        yield return new WaitUntil(() => isDataLoaded);
        SingletonMono<EventGameManager>.instance.LoadEvent();
        SingletonMono<MainQuestController>.instance.CheckMainQuest();
        SingletonMono<DailyQuestController>.instance.CheckDailyQuest();
        SingletonMono<ViewManager>.instance.CurrentView.ActionWithParam(0.6f);
        yield return null;
        // The menu opens on home; a player past the tutorial is then given the day's login reward,
        // a new player starts the tutorial (which gives it in its own step).
        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView);
            if (SingletonMono<DataManager>.instance.PlayerData.playerTutorialData.isEndTutorial)
                CheckDailyLogin();
            else
                Instantiate(Resources.Load("Tutorial/TutorialManager", typeof(GameObject)), SingletonMono<DialogManager>.instance.transform.parent);
        });
    }

    /// <summary>
    /// On the first start of a day (by the game clock) the login track moves on one day, whatever
    /// days were skipped, is saved, and the dialog shows that day's reward. After the last day the
    /// track is done and the dialog no longer opens by itself.
    /// </summary>
    public void CheckDailyLogin()
    {
        PlayerDailyLoginData dailyLogin = SingletonMono<DataManager>.instance.PlayerData.playerDailyLoginData;
        DateTime today = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().Date;
        DateTime lastDay;
        if (DateTime.TryParse(dailyLogin.lastDayLogin, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDay) && lastDay.Date >= today)
        {
            isReceiveReward = true;
            return;
        }
        isReceiveReward = false;
        dailyLogin.lastDayLogin = today.ToString(CultureInfo.InvariantCulture);
        if (dailyLogin.numberDayLogin >= ConfigManager.configDailyLogin.records.Count)
            dailyLogin.isDoneDailyLogin = true;
        else
            dailyLogin.numberDayLogin++;
        SingletonMono<DataManager>.instance.SaveDailyLogin();
        if (dailyLogin.isDoneDailyLogin)
            return;
        SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.DailyLoginDialog, new DailyLoginDialogParam
        {
            configDailyLogin = ConfigManager.configDailyLogin.GetRecord(dailyLogin.numberDayLogin)
        });
    }
}
